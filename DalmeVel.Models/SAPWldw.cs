/*
 * Four string properties; canDelete is text rather than bool, so callers compare strings.
 */
namespace DalmeVel.Models
{
    public class SAPWldw
    {
        public string dwBh { get; set; }
        public string id { get; set; }
        public string dwMc { get; set; }
        public string canDelete { get; set; }
    }
}
