/*
 * Carries a crash text and an app version as two plain string properties with no logic.
 */
namespace SelbeVan.Models
{
    public class CrashInfo
    {
        public string crash { get; set; }
        public string appversion { get; set; }
    }
}
