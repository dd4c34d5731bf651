/*
 * Groups the fields of an invoice extraction error report, from error type to message, as plain
 * settable strings that are neither checked nor converted here.
 */
namespace SelbeVan.Models
{
    public class InvoiceExtractionErrorInfo
    {
        public string errortype { get; set; }

        public string appversion { get; set; }

        public string systemversion { get; set; }

        public string sapnsrsbh { get; set; }

        public string saptyshdm { get; set; }

        public string softwarensrsbh { get; set; }

        public string message { get; set; }
    }
}
