/*
 * Server reply whose data carries the server date string and a user name.
 */
namespace DalmeVel.Services.Models
{
    public class ServerDateResponse:ResponseBase
    {
        public Data data { get; set; }

        public class Data
        {
            public string date { get; set; }
            public string userName { get; set; }
        }
    }
}
