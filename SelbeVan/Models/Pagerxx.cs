/*
 * Carries two integer paging values, Rownum and Pagenum, without validation.
 */
namespace SelbeVan.Models
{
    public class Pagerxx
    {
        public int Rownum { get; set; }

        public int Pagenum { get; set; }
    }
}
