/*
 * Server reply carrying one page of CksBgd rows together with paging values, all of which arrive
 * as strings rather than numbers.
 */
using System.Collections.Generic;
namespace DalmeVel.Services.Models
{
    public class CksBgdResponse : ResponseBase
    {
        public CksBgdData data { get; set; }

        public class CksBgdData
        {
            public List<CksBgd> list { get; set; }

            public string total { get; set; }

            public string index { get; set; }

            public string pageIndex { get; set; }

            public string pageSize { get; set; }
        }
    }
}
