/*
 * Log row whose four string properties each carry a DataField tag naming the column it maps to.
 */
namespace DalmeVel.Models
{
    public class LogRecord
    {
        [DataField("seq")]
        public string seq { get; set; }
        [DataField("logType")]
        public string logType { get; set; }
        [DataField("logTime")]
        public string logTime { get; set; }
        [DataField("content")]
        public string content { get; set; }
    }
}
