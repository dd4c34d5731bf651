/*
 * Holds eleven settable string fields for an invoice record. No property parses or checks its
 * value, so any counts or amounts stay as text until a caller converts them.
 */
namespace SelbeVan.Models
{
    public class InvoicesClassStatisticxx
    {
        public string Fplx { get; set; }

        public string Spmc { get; set; }

        public string Ghdw { get; set; }

        public string Sl { get; set; }

        public string Zfs { get; set; }

        public string Hzfs { get; set; }

        public string Lzfs { get; set; }

        public string Zffs { get; set; }

        public string Hzje { get; set; }

        public string Hzse { get; set; }

        public string Jjhj { get; set; }
    }
}
