/*
 * Two-member enum in which 借 maps to 0 and 贷 maps to 1.
 */
namespace SelbeVan.Ui.Converter
{
    public enum Yefxlx
    {
        借 = 0,
        贷 = 1
    }
}
