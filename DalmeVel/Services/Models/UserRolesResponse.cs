/*
 * Role list reply that does not derive from ResponseBase, so it has no success flag, message or
 * errCode to check.
 */
using System;
using System.Collections.Generic;

namespace DalmeVel.Services.Models
{
    public class UserRolesResponse
    {
        public List<Data> data { get; set; }

        /// <summary>
        /// One role with five string fields, all null when absent from the reply.
        /// </summary>
        public class Data
        {
            public String id { get; set; }
            public String name { get; set; }
            public String code { get; set; }
            public String type { get; set; }
            public String remark { get; set; }
        }
    }
}
