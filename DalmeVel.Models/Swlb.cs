/*
 * Three string properties, id, parentId and name, with no logic.
 */
namespace DalmeVel.Models
{
    public class Swlb
    {
        public string id { get; set; }
        public string parentId { get; set; }
        public string name { get; set; }
    }
}
