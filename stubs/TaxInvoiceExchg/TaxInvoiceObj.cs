// STAND-IN, not the real thing: replaces the invoicing program's COM object
// TaxInvoiceExchg.TaxInvoiceObj (a device-backed host that this machine does not have).
// TaxInvoiceExchg(xml) reads the request's KPRJ_MAIN_PATH, NSRSBH, Date_Start, Date_End and
// HAVE_DET, reads the invoice data file invoices.xml in that install folder, keeps the invoices
// whose seller number (xfsh) is NSRSBH and whose date (kprq) is in the range, and answers in the
// layout that Common.Extract parses:
//   <response><result><code/><message/></result><invoices><invoice>24 fields, then details</invoice>...</invoices></response>
// Codes: 0 invoices returned, 1 no invoice in the range, -5 the install folder does not exist.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace TaxInvoiceExchg
{
    /// <summary>
    /// 开票软件发票接口的替身
    /// </summary>
    public class TaxInvoiceObj
    {
        /// <summary>
        /// 安装目录下的发票数据文件：&lt;invoices&gt;&lt;invoice&gt;各字段…&lt;details&gt;&lt;detail&gt;各字段…&lt;/detail&gt;&lt;/details&gt;&lt;/invoice&gt;&lt;/invoices&gt;
        /// </summary>
        public const string DataFile = "invoices.xml";

        /// <summary>
        /// 返回报文中发票字段的顺序
        /// </summary>
        private static readonly string[] InvoiceFields =
        {
            "billCode", "fpdm", "fphm", "fplx", "gfmc", "gfsh", "gfdz", "gfyh", "kpje", "kpsl", "kpse", "kprq",
            "skr", "fhr", "kpr", "mw", "xfmc", "xfsh", "xfdz", "xfyh", "kpjh", "bz", "zfbz", "qdbz",
        };

        /// <summary>
        /// 返回报文中明细字段的顺序
        /// </summary>
        private static readonly string[] DetailFields =
        {
            "spbm", "spmc", "spgg", "spdw", "spsm", "spsl", "spslv", "spje", "spse", "spdj", "hsjbj", "zkhbj", "flbm",
        };

        public string TaxInvoiceExchg(string xml)
        {
            XmlDocument request = new XmlDocument();
            request.LoadXml(xml);
            XmlNode param = request.SelectSingleNode("params");
            string path = param.SelectSingleNode("KPRJ_MAIN_PATH").InnerText;
            string nsrsbh = param.SelectSingleNode("NSRSBH").InnerText;
            DateTime start = DateTime.ParseExact(param.SelectSingleNode("Date_Start").InnerText, "yyyyMMdd", CultureInfo.InvariantCulture);
            DateTime end = DateTime.ParseExact(param.SelectSingleNode("Date_End").InnerText, "yyyyMMdd", CultureInfo.InvariantCulture);
            bool withDetails = param.SelectSingleNode("HAVE_DET").InnerText == "1";

            if (!Directory.Exists(path))
            {
                return Reply("-5", "软件初始化失败", string.Empty);
            }

            StringBuilder invoices = new StringBuilder();
            int count = 0;
            string dataFile = Path.Combine(path, DataFile);
            if (File.Exists(dataFile))
            {
                XmlDocument data = new XmlDocument();
                data.Load(dataFile);
                foreach (XmlNode invoice in data.SelectNodes("invoices/invoice"))
                {
                    DateTime kprq = DateTime.Parse(Field(invoice, "kprq"), CultureInfo.InvariantCulture).Date;
                    if (Field(invoice, "xfsh") != nsrsbh || kprq < start || kprq > end)
                    {
                        continue;
                    }
                    invoices.Append("<invoice>");
                    foreach (string field in InvoiceFields)
                    {
                        invoices.Append(Element(field, Field(invoice, field)));
                    }
                    invoices.Append("<details>");
                    if (withDetails)
                    {
                        foreach (XmlNode detail in invoice.SelectNodes("details/detail"))
                        {
                            invoices.Append("<detail>");
                            foreach (string field in DetailFields)
                            {
                                invoices.Append(Element(field, Field(detail, field)));
                            }
                            invoices.Append("</detail>");
                        }
                    }
                    invoices.Append("</details>");
                    invoices.Append("</invoice>");
                    count++;
                }
            }

            return count > 0 ? Reply("0", "正常返回", invoices.ToString()) : Reply("1", "没有发票数据返回", string.Empty);
        }

        private static string Field(XmlNode node, string name)
        {
            XmlNode child = node.SelectSingleNode(name);
            return child == null ? string.Empty : child.InnerText;
        }

        private static string Element(string name, string value)
        {
            return "<" + name + ">" + System.Security.SecurityElement.Escape(value) + "</" + name + ">";
        }

        private static string Reply(string code, string message, string invoices)
        {
            return "<?xml version=\"1.0\" encoding=\"gbk\"?>" +
                "<response>" +
                    "<result><code>" + code + "</code><message>" + message + "</message></result>" +
                    "<invoices>" + invoices + "</invoices>" +
                "</response>";
        }
    }
}
