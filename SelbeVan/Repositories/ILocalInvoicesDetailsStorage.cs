/*
 * Storage contract with a single method that returns invoice detail statistics as a list.
 */
using SelbeVan.Models;
using System.Collections.Generic;

namespace SelbeVan.Repositories
{
    public interface ILocalInvoicesDetailsStorage
    {
        List<InvoicesClassStatisticxx> GetAllInvoicesDetailsxx();
    }
}
