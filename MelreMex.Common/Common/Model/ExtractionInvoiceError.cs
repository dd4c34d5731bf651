namespace Common.Model
{
    /// <summary>
    /// This is the payload serialized for extraction error uploads, with message filled in by
    /// LogUtil.
    /// </summary>
    public class ExtractionInvoiceErrorInfo
    {
        public string errortype { get; set; }
        public string appversion { get; set; }
        public string systemversion { get; set; }
        public string sapnsrsbh { get; set; }
        public string saptyshdm { get; set; }
        public string softwarensrsbh { get; set; }
        public string softwareVersion { get; set; }
        public string message { get; set; }

    }
    /// <summary>
    /// The numeric values are sent as errortype strings, for example LOCKFAIL gives "4".
    /// </summary>
    public enum ExtractionErrorType
    {
        SOFTWAREOFFLINE =0,
        DISKOFFLINE=1,
        AUTHORIZEDFAILE=2,
        NRSSBHDIFF=3,
        LOCKFAIL=4,
        LOCKMORETHAN3=5
    }
}
