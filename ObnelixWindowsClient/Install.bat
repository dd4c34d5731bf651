@echo off
rem Installs the invoice extraction service (MelreMex.exe, beside this file) as InvoiceExtractionService and starts it.
rem App.StartInvoiceExtractionService runs this with the argument 10, which is not needed here.
sc create InvoiceExtractionService binPath= "\"%~dp0MelreMex.exe\"" start= auto
sc start InvoiceExtractionService
