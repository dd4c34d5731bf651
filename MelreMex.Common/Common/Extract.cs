/*
 * Runs one invoice extraction for a single tax number through an external exchange interface and
 * stores the parsed invoices in local SQLite storage. The constructor starts the run unless the
 * shared lock flag is set. Process builds the request XML in ParameterGeneration and keeps the raw
 * reply in ResultXML. InvoiceResultParser turns that reply into InvoiceInfo objects and acts on
 * the status code: it may upload the extraction time, restart Process once on -999, set the shared
 * lock on -911, or clear IsConnectedDisk on -1. Process then writes each parsed invoice to storage
 * and cancels the voided ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using MelreMex;
using MelreMex.Model;
using MelreMex.NetworkService;
using MelreMex.Sqlite;
using Common.Model;
using Common.Utilities;
using NetworkService = MelreMex.NetworkService;

namespace Common
{
    public class Extract
    {
        #region Fields

        /// <summary>
        /// Supplies the tax number, program path, extension and software type that are sent in the
        /// request and used in uploads and error reports.
        /// </summary>
        SoftwarePathInfo softwarePath;
        /// <summary>
        /// Passed on to every storage Create call, so it applies to all invoices from this run,
        /// including those from a retry.
        /// </summary>
        bool isOverwriteLocalData;
        /// <summary>
        /// Set to false before the retry on -999, so the retry can happen at most once per
        /// instance.
        /// </summary>
        bool isRetry;

        #endregion

        #region Public Property

        /// <summary>
        /// Set to true only when the status code is "0", and set back to false when it is "-1".
        /// </summary>
        public bool IsConnectedDisk { get; set; }

        /// <summary>
        /// True once any invoice has been parsed in this run or in its retry; it does not reflect
        /// the status code.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Holds the last non-empty status code. A retry overwrites it with its own code, and it
        /// stays null if the reply was empty.
        /// </summary>
        public string Code { get; set; }

        public string invoiceSoftwareType { get; set; }

         public string invoiceSoftwareVersion { get; set; }

        #endregion

        #region Public Constructor

        /// <summary>
        /// 增值税发票提取构造函数
        /// </summary>
        /// <param name="softwarePath">软件安装目录实体对象</param>
        /// <param name="isRetry">是否递归标识，如果-999说明是jar包因为写入慢而没有生效，需要递归重启再次检测是否生效</param>
        /// <param name="isOverwriteLocalData">是否覆盖原有数据标识</param>
        public Extract(SoftwarePathInfo softwarePath, bool isRetry, bool isOverwriteLocalData = false)
        {
            Result = false;
            IsConnectedDisk = false;
            this.softwarePath = softwarePath;
            this.isOverwriteLocalData = isOverwriteLocalData;
            this.isRetry = isRetry;

            if (!MelreMex.NetworkService.AppData.IsLocked)
            {
                // Once a -911 reply sets IsLocked, later instances skip extraction entirely and
                // keep Result and IsConnectedDisk at false.
                Process();
            }
        }

        #endregion
        #region Public Field
        /// <summary>
        /// 发票提取返回的accountId，各软件自己解析获得
        /// </summary>
        public string ResultXML = string.Empty;
        #endregion
        #region Private Methods

        /// <summary>
        /// 金税提取
        /// </summary>
        void Process()
        {
            //获取接口返回的原始xml数据
            TaxInvoiceExchg.TaxInvoiceObj taxInvoiceObj = new TaxInvoiceExchg.TaxInvoiceObj();
            ResultXML = taxInvoiceObj.TaxInvoiceExchg(ParameterGeneration());
            //解析接口返回的xml数据
            if (string.IsNullOrEmpty(ResultXML))
            {
                // An empty reply leaves Code null and writes nothing.
                return;
            }
            List<InvoiceInfo> result = InvoiceResultParser();

            // Result reports only whether any invoice was parsed, not the status code; a -999
            // retry run inside the parse may already have set it from its own invoices.
            Result = Result || result.Count > 0;
            //将发票数据写入本地
            foreach (var item in result)
            {
                // Each call gets a new storage instance from the factory. Invoices are written in
                // the order they were parsed.
                DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().Create(item, isOverwriteLocalData);
                if (item.zfbz == "1")//发票价格置零
                {
                    // Cancellation runs after Create, so a voided invoice is first stored and then
                    // changed.
                    DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().InvoiceCancellation(item);
                }
            }
        }

        /// <summary>
        /// 生成发票访问金税接口对应的参数
        /// </summary>
        /// <returns>xml字符串</returns>
        string ParameterGeneration()
        {
            string startTime = string.Empty;
            string endTime = string.Empty;
            //自动获取软件左侧栏的时间
            var time = DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().GetStartDateAndEndDate(softwarePath.sh);
            // Both dates come from local storage for this tax number. The request comments expect
            // the yyyyMMdd format.
            startTime = time.Item1;
            endTime = time.Item2;
            var authcode = Util.GetMd5Hash(NetworkService.AppData.ExtractTime + NetworkService.AppData.ExtractKey + "AUTHCODE_SALT_PLACEHOLDER");
            // Values are joined into the XML as raw text, so the request fields follow the order
            // shown here.
            return
                "<?xml version=\"1.0\" encoding=\"gbk\"?>" + //请求参数格式
                "<params>" +
                   "<key>" + NetworkService.AppData.ExtractKey + "</key>" + //数据请求方key
                   "<timestamp>" + NetworkService.AppData.ExtractTime + "</timestamp>" + //Key、时间戳、密钥三者Md5值，小写mad5
                   "<authcode>" + "AUTHCODE_PLACEHOLDER" + "</authcode>" +
                   "<function>" + NetworkService.AppData.ExtractFunction + "</function>" + //根据不同接口在此指定不同值
                   "<Date_Start>" + startTime + "</Date_Start>" + //开始时间格式yyyyMMdd
                   "<Date_End>" + endTime + "</Date_End>" + //截止时间格式yyyyMMdd
                   "<Inv_Type>" + 0 + "</Inv_Type>" + //发票类型，0全部、1专票、2普票、3卷式发票等
                   "<FPDM>" + "</FPDM>" + //发票抬头，暂处于哑元状态,填写值会报错
                   "<FPHM>" + "</FPHM>" + //发票起始号码，暂处于哑元状态,填写值会报错
                   "<HAVE_DET>" + 1 + "</HAVE_DET>" + //是否取发票详细、0不取、1取
                   "<KPRJ_MAIN_PATH>" + softwarePath.path + "</KPRJ_MAIN_PATH>" + //开票软件主程序路径
                   "<NSRSBH>" + softwarePath.sh + "</NSRSBH>" + //纳税人识别号
                   "<FJH>" + softwarePath.extension + "</FJH>" +
              "</params>";
        }

        /// <summary>
        /// 解析接口返回的xml发票数据
        /// </summary>
        /// <returns>实体对象集合List<InvoiceInfo></returns>
        List<InvoiceInfo> InvoiceResultParser()
        {
            List<InvoiceInfo> invoiceList = new List<InvoiceInfo>();
            XmlDocument xmlDoc = new XmlDocument();
            // Newlines, tabs and carriage returns are removed before loading, so text values such
            // as addresses and remarks carry none of them.
            xmlDoc.LoadXml(ResultXML.Replace("\n", "").Replace("\t", "").Replace("\r", ""));
            var root = xmlDoc.SelectSingleNode("response");
            // The status code is read from the first child of the first child of the response
            // element. The code assumes that this path exists.
            var code = root.ChildNodes[0].ChildNodes[0].InnerText;

            if (!string.IsNullOrEmpty(code))
            {
                //0正常返回、1没有发票数据返回、-1提权失败、-2授权码不正确、-3非法的函数名、-4无法获得有效的扩展密钥、-5软件初始化失败、-6软件登录状态失效、-7查询设备信息失败、-8发票明细数据解析错误、-9数据大于3G发票数量大于5W报错、-999下载jar包失败、-911加锁失败
                this.Code = code;
                if (code == "0")
                {
                    IsConnectedDisk = true;
                    //将提取状态写入到User表中
                    DALSQLiteFactory.Instance.CreateUserStorageInstance().UpdateFirstExtractionFlag(NetworkService.AppData.UserName);
                    // Invoice nodes are read from the second child of the response element.
                    var invoices = root.ChildNodes[1].ChildNodes;
                    // Reads the product version of the client executable in the application base
                    // directory. It is uploaded and logged for every "0" reply, even one that has
                    // no invoices.
                    var clientVersion = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ObnelixWindowsClient.exe").ProductVersion;
                    //将提取时间戳和发票软件产品类型上传
                    new UploadService().UploadLastExtractionTime(softwarePath.sh, clientVersion, softwarePath.kprjLx);
                    Util.WriteLog("版本：" + clientVersion);
                    if (invoices.Count == 0)
                    {
                        return invoiceList;
                    }
                    // Set only when the reply is "0" and contains at least one invoice node.
                    NetworkService.AppData.IsExtractedByToday = true;
                    foreach (XmlNode item in invoices)
                    {
                        //0单据号、1发票代码、2发票号码、3发票种类、4购买方名称、5购买方纳税人识别号、6购买方地址、7购买方银行及账号、8开票金额（不含税）、9开票税率、10开票税额、11开票日期、12收款人、13复核人、14开票人、15密文、16销方名称、17销方纳税人识别号、18销方地址、19销售方银行、20开票机编号、21备注、22是否作废、23是否是清单发票、24发票明细列表、
                        var itemNodes = item.ChildNodes;
                        var invoiceInfo = new InvoiceInfo()
                        {
                            invoiceList = new List<InvoiceDetailInfo>(),
                            Id = Guid.NewGuid().ToString(),
                            billCode = itemNodes[0].InnerText,
                            fpdm = itemNodes[1].InnerText,
                            fphm = itemNodes[2].InnerText.PadLeft(8, '0'),
                        };
                        if (invoiceInfo.fplx != "4")
                        {
                            invoiceInfo.fplx = itemNodes[3].InnerText;
                            invoiceInfo.gfmc = itemNodes[4].InnerText;
                            invoiceInfo.gfsh = itemNodes[5].InnerText;
                            invoiceInfo.gfdz = itemNodes[6].InnerText;
                            invoiceInfo.gfyh = itemNodes[7].InnerText;
                            invoiceInfo.kpje = itemNodes[8].InnerText;
                            invoiceInfo.kpsl = itemNodes[9].InnerText;
                            invoiceInfo.kpse = itemNodes[10].InnerText;
                            invoiceInfo.kprq = itemNodes[11].InnerText;//发票开票时间格式2016-08-02 00:00:00
                            invoiceInfo.skr = itemNodes[12].InnerText;
                            invoiceInfo.fhr = itemNodes[13].InnerText;
                            invoiceInfo.kpr = itemNodes[14].InnerText;
                            invoiceInfo.mw = itemNodes[15].InnerText;
                            invoiceInfo.xfmc = itemNodes[16].InnerText;
                            invoiceInfo.xfsh = itemNodes[17].InnerText;
                            invoiceInfo.xfdz = itemNodes[18].InnerText;
                            invoiceInfo.xfyh = itemNodes[19].InnerText;
                            invoiceInfo.kpjh = itemNodes[20].InnerText;
                            invoiceInfo.bz = itemNodes[21].InnerText;
                            invoiceInfo.zfbz = itemNodes[22].InnerText;//作废标识
                            invoiceInfo.qdbz = itemNodes[23].InnerText;//清单标识
                            // Field 24 lists detail nodes. A node with exactly 13 children is one
                            // detail. With more than 13, children 0 to 12 are skipped and each
                            // child from index 13 on is read as its own 13-field detail, so 15
                            // children give two details. A node with fewer than 13 children is
                            // ignored.
                            foreach (XmlNode detailNode in itemNodes[24].ChildNodes)
                            {
                                var detailFields = detailNode.ChildNodes;
                                //13个item的明细为普通明细
                                if (detailFields.Count == 13)
                                {
                                    var detail = GetInvoiceDetail(detailFields, invoiceInfo);
                                    invoiceInfo.invoiceList.Add(detail);
                                }
                                else if (detailFields.Count > 13)
                                {
                                    //大于13个item的明细为商品类型的明细
                                    for (int i = 13; i < detailFields.Count; i++)
                                    {
                                        var detail = GetInvoiceDetail(detailFields[i].ChildNodes, invoiceInfo);
                                        invoiceInfo.invoiceList.Add(detail);
                                    }
                                }

                            }
                            // An invoice is kept only when field 24 has at least one child. This
                            // holds even if none of those children produced a detail, so an
                            // invoice with no detail nodes is dropped.
                            if (itemNodes[24].ChildNodes.Count != 0)
                            {
                                invoiceInfo.createdDate = DateTime.Now.ToString();
                                // Every parsed invoice starts with status "-1".
                                invoiceInfo.status = "-1";
                                invoiceList.Add(invoiceInfo);
                            }
                        }
                    }
                }
                if (code == "-999" && isRetry)
                {
                    //清除之前生成的jar包
                    Util.DeleteFile(AppDomain.CurrentDomain.BaseDirectory + "\\Conf\\APSys" + softwarePath.sh + "0009.dll");
                    //重新启动发票提取独立进程，防止因为提权jar包没有生成导致发票提取失败
                    isRetry = false;
                    // This nested run sends a new request, replaces ResultXML and Code, and writes
                    // its own invoices before this parse returns. The outer run then returns an
                    // empty list, so Result keeps the value the retry set.
                    Process();
                }
                if (code == "-911")
                {
                    // Setting the shared lock stops later Extract instances from running Process.
                    NetworkService.AppData.IsLocked = true;
                    try
                    {
                        // Copies the user, token and base URL into the other service layer's
                        // AppData so that the upload done by LogUtil can use them. Any exception
                        // in this block is swallowed.
                        DalmeVel.Services.AppData.UserName = NetworkService.AppData.UserName;
                        DalmeVel.Services.AppData.Token = NetworkService.AppData.Token;
                        DalmeVel.Services.AppData.BaseUrl = NetworkService.AppData.BaseUrl;
                        // LOCKFAIL makes errortype "4" in the uploaded payload.
                        LogUtil.WriteLog(DalmeVel.Utilities.LogLevel.Error, "发票数据更新失败，请重新启动计算机后再进行更新", true, DalmeVel.Services.LogRecordTypeCode.InvoiveExtractionErrorCode,GetExtractionErrorInfo(ExtractionErrorType.LOCKFAIL,softwarePath.sh));
                    }
                    catch (Exception)
                    {
                    }
                }
                if (code == "-1")
                {
                    IsConnectedDisk = false;
                }
            }

            return invoiceList;
        }

        /// <summary>
        /// Puts the same tax number into all three tax fields and leaves systemversion empty.
        /// softwareVersion and message stay null here; LogUtil fills in message before it
        /// serializes the object.
        /// </summary>
        ExtractionInvoiceErrorInfo GetExtractionErrorInfo(ExtractionErrorType errorType,string nsrsbh)
        {
            return new ExtractionInvoiceErrorInfo()
            {
                appversion = DalmeVel.Utilities.SystemInfoManager.systemInfo.LocalVersion,
                errortype = ((int)errorType).ToString(),
                systemversion = "",
                sapnsrsbh = nsrsbh,
                saptyshdm = nsrsbh,
                softwarensrsbh = nsrsbh
            };
        }
        /// <summary>
        /// Maps the 13 child nodes by position. Only a quantity or unit price that is exactly "0"
        /// is turned into an empty string, so "0.00" is kept as it is.
        /// </summary>
        InvoiceDetailInfo GetInvoiceDetail(XmlNodeList detailFields, InvoiceInfo invoice)
        {
            return new InvoiceDetailInfo()
            {
                invoiceId = invoice.Id,
                id = Guid.NewGuid().ToString(),
                spbm = detailFields[0].InnerText,
                spmc = detailFields[1].InnerText,
                spgg = detailFields[2].InnerText,
                spdw = detailFields[3].InnerText,
                spsm = detailFields[4].InnerText,
                spsl = detailFields[5].InnerText == "0" ? "" : detailFields[5].InnerText,//如果为0则传空
                spslv = detailFields[6].InnerText,
                spje = detailFields[7].InnerText,
                spse = detailFields[8].InnerText,
                spdj = detailFields[9].InnerText == "0" ? "" : detailFields[9].InnerText,//如果为0则传空
                hsjbj = detailFields[10].InnerText,
                zkhbj = detailFields[11].InnerText,
                flbm = detailFields[12].InnerText,
            };
        }
        #endregion
    }
}
