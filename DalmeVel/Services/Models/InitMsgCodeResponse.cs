/*
 * Server reply whose data holds only the vcodeId of a message code.
 */
namespace DalmeVel.Services.Models
{
    public class InitMsgCodeResponse : ResponseBase
    {
        public MessageCode data { get; set; }
    }

    public class MessageCode
    {
        public string vcodeId { get; set; }
    }
}
