/*
 * Server reply whose data is a list of SAPWldw entries.
 */
using DalmeVel.Models;
using System.Collections.Generic;

namespace DalmeVel.Services.Models
{
    public class WldwResponse : ResponseBase
    {
        public List<SAPWldw> data { get; set; }
    }
}
