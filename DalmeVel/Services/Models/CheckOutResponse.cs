/*
 * Server reply whose payload is a single string, alongside the base success and error fields.
 */
namespace DalmeVel.Services.Models
{
    public class CheckOutResponse : ResponseBase
    {
        public string data { get; set; }
    }
}
