/*
 * Server reply that carries a list of Swlbye records in its data field.
 */
using System.Collections.Generic;
using DalmeVel.Models;

namespace DalmeVel.Services.Models
{
    public class SwlbyeResponse : ResponseBase 
    {
        public List<Swlbye> data { get; set; }
    }
}
