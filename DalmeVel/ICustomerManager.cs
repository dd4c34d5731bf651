/*
 * Looks up customer details by taxpayer ID and lists the locally held taxpayer IDs.
 */
using System.Collections.Generic;
using DalmeVel.Communication;
using DalmeVel.Models;

namespace DalmeVel
{
    public interface ICustomerManager
    {
        CustomerDetail GetCustomerDetailByTexpayerID(string taxpayerID);

        List<string> GetLocalTaxpayerIDs();
    }
}
