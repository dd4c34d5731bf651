/*
 * Version check reply. NeedUpgrade is a bool, while the forced-upgrade flag Forcibly arrives as a
 * string.
 */
namespace DalmeVel.Services.Models
{
    public class ResponseVersion
    {
        public string version { get; set; }

        public string content { get; set; }

        public string lastUpdateTime { get; set; }

        public bool NeedUpgrade { get; set; }

        //是否强制升级  0  不强制
        public string Forcibly { get; set; }

        public string apiversion { get; set; }
    }
}
