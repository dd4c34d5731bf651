/*
 * Server reply whose data field nests a Customer list next to a separate integer total, both read
 * from one JSON object.
 */
using System.Collections.Generic;
using DalmeVel.Models;

namespace DalmeVel.Services.Models
{
    public class SyncCustomerResponse : ResponseBase
    {
        public Data data { get; set; }
        
        public class Data
        {
            public List<Customer> list { get; set; }
            public int total { get; set; }
        }
    }
}
