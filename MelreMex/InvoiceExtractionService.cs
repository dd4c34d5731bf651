/*
 * A Windows service that periodically extracts invoice data from each detected invoicing-software
 * install and uploads it. A lock file beside the executable can block these runs. OnStart starts
 * the timer and checks errlock.dat through Util.UpdateLocks, either deleting it or recording that
 * it stays, then runs ExtractOperation once. Each later timer tick runs ExtractOperation only
 * while the lock file is absent. ExtractOperation extracts directly when the stored login matches
 * AppData.UserName; otherwise it logs on, and its LoginCompleted handler reports the lock outcome,
 * may send a first-install notice and calls ExtractOperation again. AppData flags carry state
 * between OnStart, the handler and later runs.
 */
using MelreMex.Model;
using MelreMex.NetworkService;
using MelreMex.Sqlite;
using DalmeVel.Services;
using DalmeVel.Utilities;
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Timers;
using AppData = MelreMex.NetworkService.AppData;
using ServicesAppData = DalmeVel.Services.AppData;

namespace MelreMex
{
    public class InvoiceExtractionService : ServiceBase
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// System.Timers.Timer with AutoReset left at its default of true, so Elapsed keeps firing
        /// on thread-pool threads for as long as the timer is enabled.
        /// </summary>
        private Timer extractionTimer = new Timer();        //计时器
        /// <summary>
        /// While this file exists, timer ticks and the post-login rerun skip extraction.
        /// </summary>
        private String lockFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\errlock.dat";

        public InvoiceExtractionService()
        {
            InitializeComponent();
            //计时器自动执行条件控制 谁先到谁先执行　取消１小时限制
            extractionTimer.Elapsed += new System.Timers.ElapsedEventHandler(ExtractionTimer_Elapsed);
            // Interval is in milliseconds; the timer stays idle until OnStart enables it.
            extractionTimer.Interval = AppData.ExtractionInterval;
        }

        /// <summary>
        /// 计时器自动执行条件控制什么时候可以自动执行 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExtractionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Timer-driven runs are gated only by the lock file, and OnStart is the only place
            // here that may delete it.
            if (!File.Exists(lockFilePath))
            {
                ExtractOperation();
            }
        }

        /// <summary>
        /// 服务启动执行服务执行相关操作。
        /// Timer和Action对象的创建。
        /// 期间要进行连接税控盘操作。
        /// </summary>
        protected override void OnStart(string[] args)
        {
            Util.WriteLog("服务启动。");

            //启动服务时，先启动计时器。防止过期时间较长。延迟时间设置在计时器。
            extractionTimer.Enabled = true;
            extractionTimer.Start();
            //这里面说明服务已启动。进行判断是否要自动提数和操作。
            AppData.IsFirstUploadedByToday = true;          //开机时需要上报服务状态码　一天一次
            
            // When a lock file is found, the outcome of Util.UpdateLocks sets
            // IsDeleteLockedFileSuccess or IsLockedMoreThan3, and the LoginCompleted handler later
            // uses these to choose which error log to upload. IsLocked is set to false just below
            // in either case.
            if (File.Exists(lockFilePath))                      //判断文件路径是否存在,
            {
                //存在后判断文件是否已到过期时间。不允许不清除
                //删除后继续执行下面的代码，更新相关信息。
                //删除失败，记录日志。
                if (Util.UpdateLocks())                      //3个小时过后，需要清除该文件然后提数操作
                {
                    Util.DeleteFile(lockFilePath);
                    Util.WriteLog("删除errlock.dat成功！");
                    AppData.IsLocked = false;
                    AppData.IsDeleteLockedFileSuccess = true;
                }
                else
                {
                    Util.WriteLog("无法删除errlock.dat");
                    AppData.IsLocked = true;
                    AppData.IsLockedMoreThan3 = true;
                }
            }
            AppData.IsExtractedByToday = false;  //每天是否提数是否成功
            AppData.IsLocked = false;                      //标志位服务启动时是否要提数 
            // Runs one extraction at once instead of waiting a full interval. It is called even if
            // the lock file was kept, because ExtractOperation itself checks only AppData.IsLocked
            // and not the file.
            ExtractOperation();
        }

        protected override void OnStop()
        {
            Util.WriteLog("服务停止.");
            // Stopping prevents further ticks, but an extraction already running on a timer thread
            // is not interrupted.
            extractionTimer.Enabled = false;
            extractionTimer.Stop();
        }

        protected override void OnShutdown()
        {
            // Same timer shutdown as OnStop, done after the base handler.
            base.OnShutdown();
            Util.WriteLog("计算机关闭.");
            extractionTimer.Enabled = false;
            extractionTimer.Stop();
        }

        /// <summary>
        /// 提取操作时，连接税控盘，解密，提数，上传
        /// </summary>
        private void ExtractOperation()
        {
            // 从SQLite数据库中读取最后一次用户信息
            UserInfo user = DALSQLiteFactory.Instance.CreateUserStorageInstance().GetLastUser();
            // With no stored login name or password there is nothing to log on with, so the run
            // ends after logging a prompt to sign in.
            if (String.IsNullOrEmpty(user.LoginName) || String.IsNullOrEmpty(user.Password))
            {
                Util.WriteLog("请登录财税助手。");
                return;
            }

            // A non-empty AppData.UserName equal to the stored login name means this process
            // already holds a session for that user; any other case logs on first.
            if (!String.IsNullOrEmpty(AppData.UserName) && AppData.UserName == user.LoginName)
            {
                // 直接判断是否是已加锁，是否已经有开票软件以外的后台服务提数
                if (AppData.IsLocked)
                {
                    return;
                }

                // 看看开票软件安装路径是否存在，不存在则不提数
                if (!Util.IsExistedInvoiceSoftwarePath())
                {
                    Util.WriteLog("未检测到开票软件安装路径。");
                    return;
                }

                // A single upload follows the loop if at least one install reported success. For
                // example, three paths returning false, true, false give one UploadInvoice call.
                bool anyExtracted = false;
                // 开始提数
                foreach (SoftwarePathInfo item in Util.SoftwarePaths)
                {
                    // The constructor performs the extraction; Result, Code, ResultXML and
                    // IsConnectedDisk are read from it afterwards.
                    Common.Extract extract = new Common.Extract(item, true, false);
                    if (extract.Result)
                    {
                        anyExtracted = true;
                    }
                    //授权失败，则打印相关日志
                    if (extract.Code == "-999")
                    {
                        Util.WriteLog("该税号未授权，请联系财税顾问进行授权。返回报文："+extract.ResultXML);
                        continue;
                    }
                    // Only reached when the code is not "-999", so unauthorized installs do not
                    // also log a disk message.
                    if (!extract.IsConnectedDisk)
                    {
                        Util.WriteLog("未检测到连接税控盘。");
                    }
                }

                // 上传
                if (anyExtracted)
                {
                    (new UploadService()).UploadInvoice();
                }
            }
            else
            {
                // The handler is attached before Logon so that completion is observed; the stored
                // password is decrypted before it is sent.
                LogonService logon = new LogonService();
                logon.LoginCompleted += ((object sender, MelreMex.NetworkService.ServiceEventArgs<string> e) =>
                {
                    Util.WriteLog("登录成功。");

                    // Only true when OnStart found a lock file. Session values are copied into the
                    // DalmeVel AppData before the LogUtil calls. Any exception is ignored so that
                    // the install notice and extraction below still run.
                    if (AppData.IsLockedMoreThan3 || AppData.IsDeleteLockedFileSuccess)    //该接口是在启动windows计算机启动时可以提数和删除文件 
                    {
                        try
                        {
                            ServicesAppData.UserName = AppData.UserName;
                            ServicesAppData.Token = AppData.Token;
                            ServicesAppData.BaseUrl = AppData.BaseUrl;
                            SystemInfoManager.systemInfo = new Common.SystemInfo { ProductType = ProductType.Windows };
                            Util.WriteLog(SystemInfoManager.systemInfo.ProductType.ToString());

                            if (AppData.IsDeleteLockedFileSuccess)    //删除文件成功提示应上传日志到远程服务器
                            {
                                //调用日志接口　调用时增加系统信息__UA__，终端销售方编码
                                Common.Utilities.LogUtil.WriteLog(LogLevel.Error, "发票数据更新失败，请重新启动计算机后再进行更新", true, LogRecordTypeCode.InvoiveExtractionErrorCode, GetExtractionErrorInfo(Common.Model.ExtractionErrorType.LOCKFAIL, null));
                                Util.WriteLog("删除文件日志上传");
                            }
                            if (AppData.IsLockedMoreThan3)    //删除文件不成功时上传日志到服务端
                            {
                                Common.Utilities.LogUtil.WriteLog(LogLevel.Error, "发票数据更新失败，请联系您的财税顾问进行技术处理", true, LogRecordTypeCode.InvoiveExtractionErrorCode, GetExtractionErrorInfo(Common.Model.ExtractionErrorType.LOCKMORETHAN3, null));
                                Util.WriteLog("无法删除文件日志上传");
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    //登录成功时更新第一次通知web服务器提数对接成功
                    if (user.IsInstalledInvoiceExtraction == "0")
                    {
                        // First-time notice: sends an empty extraction time together with the
                        // product version of ObnelixWindowsClient.exe from the base directory,
                        // then updates the installation flag for this login in the SQLite user
                        // store.
                        UploadService uploadService = new UploadService();
                        String version = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "\\ObnelixWindowsClient.exe").ProductVersion;
                        uploadService.UploadLastExtractionTime(String.Empty, version, "0");
                        Util.WriteLog("版本：" + version);
                        DALSQLiteFactory.Instance.CreateUserStorageInstance().UpdateInstallationFlag(user.LoginName);
                    }
                    // Re-enters ExtractOperation with the new session, unless a lock file is
                    // present.
                    if (!File.Exists(lockFilePath))
                    {
                        ExtractOperation();
                    }

                });

                logon.Logon(user.LoginName, Util.Decrypt(user.Password));
            }
        }

        /// <summary>
        /// Builds the error report. The app version is read from System.ini beside the executable
        /// with INIGetStringValue, and errortype is the enum's integer as a string. When nsrsbh is
        /// null, as in every call here, the three tax-number fields become empty strings.
        /// </summary>
        private Common.Model.ExtractionInvoiceErrorInfo GetExtractionErrorInfo(Common.Model.ExtractionErrorType errorType, String nsrsbh)
        {
            return new Common.Model.ExtractionInvoiceErrorInfo
            {
                appversion = SafeNativeMethods.INIGetStringValue(AppDomain.CurrentDomain.BaseDirectory + "\\System.ini", "LocalVersion", "Version", "0"),
                errortype = ((int)errorType).ToString(),
                systemversion = "",
                sapnsrsbh = nsrsbh == null ? "" : nsrsbh,
                saptyshdm = nsrsbh == null ? "" : nsrsbh,
                softwareVersion = "",
                softwarensrsbh = nsrsbh == null ? "" : nsrsbh,
            };
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, then defers to
            // ServiceBase.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "InvoiceExtractionService";
        }

        #endregion
    }
}
