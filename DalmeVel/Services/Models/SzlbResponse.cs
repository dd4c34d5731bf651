/*
 * Server reply that carries a list of Szlb records, which QcyeService caches statically.
 */
using System.Collections.Generic;
using DalmeVel.Models;

namespace DalmeVel.Services.Models
{
    public class SzlbResponse : ResponseBase
    {
        public List<Szlb> data { get; set; }
    }
}
