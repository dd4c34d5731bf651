/*
 * Reply whose data is one Ztinfo object, not a list.
 */
using DalmeVel.Models;

namespace DalmeVel.Services.Models
{
    public class ZtInfoResponse : ResponseBase
    {
        public Ztinfo data { get; set; }
    }
}
