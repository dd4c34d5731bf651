/*
 * Server reply whose data is a list of Jxfp entries.
 */
using DalmeVel.Models;
using System.Collections.Generic;

namespace DalmeVel.Services.Models
{
    public class JxfpResponse : ResponseBase
    {
        public List<Jxfp> data { get; set; }
    }
}
