/*
 * Defines a fixed set of log type values, each of which ToString maps to the code string sent as
 * logType. Because the constructor is private, the seven static fields are the only instances.
 */
namespace DalmeVel.Services
{
    /// <summary>
    /// 日志记录类型编码
    /// </summary>
    public class LogRecordTypeCode
    {
        private static readonly string LOGIN_CODE = "01010001";
        private static readonly string IMPORT_SOFTWARE_CODE = "01010002";

        private static readonly string NETWORK_CODE = "02010001";
        private static readonly string APPLICATION_CRASH_CODE = "03010000";
        private static readonly string SERVICE_EXCEPTION_CODE = "03020000";

        private static readonly string INNER_ERROR_CODE = "03030000";
        private static readonly string INVOICE_EXTRACTION_ERROR_CODE = "03030001";

        /// <summary>
        /// The index assigned by the static fields does not follow the declaration order of the
        /// code constants; ImportSoftwareCode, for example, is 5 but maps to IMPORT_SOFTWARE_CODE,
        /// which is declared second.
        /// </summary>
        private int type;
        private LogRecordTypeCode(int type)
        {
            this.type = type;
        }

        public static readonly LogRecordTypeCode LoginCode = new LogRecordTypeCode(0);
        public static readonly LogRecordTypeCode NetworkCode = new LogRecordTypeCode(1);
        public static readonly LogRecordTypeCode ApplicationCrashCode = new LogRecordTypeCode(2);
        public static readonly LogRecordTypeCode ServiceExceptionCode = new LogRecordTypeCode(3);
        public static readonly LogRecordTypeCode InnerErrorCode = new LogRecordTypeCode(4);
        public static readonly LogRecordTypeCode ImportSoftwareCode = new LogRecordTypeCode(5);
        public static readonly LogRecordTypeCode InvoiveExtractionErrorCode = new LogRecordTypeCode(6);


        public override string ToString()
        {
            // Maps the index to its code; for example, NetworkCode has type 1 and returns
            // "02010001". With only the seven instances above, the empty-string default is never
            // reached.
            switch (type)
            {
                case 0:
                    return LOGIN_CODE;
                case 1:
                    return NETWORK_CODE;
                case 2:
                    return APPLICATION_CRASH_CODE;
                case 3:
                    return SERVICE_EXCEPTION_CODE;
                case 4:
                    return INNER_ERROR_CODE;
                case 5:
                    return IMPORT_SOFTWARE_CODE;
                case 6:
                    return INVOICE_EXTRACTION_ERROR_CODE;
                default:
                    return string.Empty;
            }
        }
    }
}
