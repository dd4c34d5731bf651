/*
 * Server reply whose data describes one user. Every field, including loginCount, birthday and
 * status, is a string, so numeric or date values must be parsed by the caller.
 */
namespace DalmeVel.Services.Models
{
    public class UserInfoResponse : ResponseBase
    {
        public UserInfo data { get; set; }

        public class UserInfo
        {
            public string id { get; set; }

            public string userName { get; set; }

            public string userNo { get; set; }

            public string mtNo { get; set; }

            public string email { get; set; }

            public string mobilePhone { get; set; }

            public string weixinNo { get; set; }

            public string qq { get; set; }

            public string birthday { get; set; }

            public string gender { get; set; }

            public string status { get; set; }

            public string loginCount { get; set; }

            public string createDate { get; set; }

            public string avatar { get; set; }
        }
    }
}
