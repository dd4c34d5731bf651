/*
 * Server reply whose data is a single Customer from DalmeVel.Models.
 */
using DalmeVel.Models;

namespace DalmeVel.Services.Models
{
    public class CustomerResponse : ResponseBase
    {
        public Customer data { get; set; }
    }
}
