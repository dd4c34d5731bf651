/*
 * Server reply that carries a list of Xxfp records in its data field.
 */
using System.Collections.Generic;
using DalmeVel.Models;

namespace DalmeVel.Services.Models
{
    public class XxfpResponse : ResponseBase
    {
        public List<Xxfp> data { get; set; }
    }
}
