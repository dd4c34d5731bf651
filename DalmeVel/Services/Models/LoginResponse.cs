namespace DalmeVel.Services.Models
{
    /// <summary>
    /// Login响应
    /// </summary>
    public class LoginResponse : ResponseBase
    {
        /// <summary>
        /// The token returned here is what later requests send in their "token" header.
        /// </summary>
        public Data data { get; set; }

        public class Data
        {
            /// <summary>
            /// token
            /// </summary>
            public string token { get; set; }

            /// <summary>
            /// mtNo
            /// </summary>
            public string mtNo { get; set; }

            /// <summary>
            /// curuserId
            /// </summary>
            public string curuserId { get; set; }
        }
    }
}
