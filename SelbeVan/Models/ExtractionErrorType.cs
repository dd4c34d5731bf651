/*
 * Enumeration of six extraction error kinds with explicit values 0 through 5.
 */
namespace SelbeVan.Models
{
    public enum ExtractionErrorType
    {
        SOFTWAREOFFLINE = 0,

        DISKOFFLINE = 1,

        AUTHORIZEDFAILE = 2, 

        NRSSBHDIFF = 3,

        LOCKFAIL = 4,

        LOCKMORETHAN3 = 5
    }
}
