/*
 * Handles user sign-in against a remote service, plus the follow-up calls for roles, server date,
 * user info and password change, and reports results through events. Each async method creates an
 * HttpClientManager with this object as its delegate and a tag. ReceiveResponse switches on that
 * tag to deserialize the JSON reply, update the shared AppData state and the local SQLite user
 * record, and raise the matching event; unusable replies go to FailureResponse and surface as
 * WebErrorOccurred. The login methods store the credentials in instance fields that
 * ReceiveResponse reads later, so one instance should carry one login at a time. The init and
 * fiscal logins chain further requests before LoginCompleted fires, while the plain login
 * completes directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using DalmeVel.Communication;
using DalmeVel.Utilities;
using DalmeVel.Services.Models;
using DalmeVel.Models;
using System.Security.Cryptography;
using System.IO;
using Repositories;

namespace DalmeVel.Services
{
    /// <summary>
    /// Acts as the IHttpClientDelegate of each HttpClientManager it creates; replies come back into
    /// ReceiveResponse carrying the TagId that was set on the request.
    /// </summary>
    public class LoginService : IHttpClientDelegate
    {
        /// <summary>
        /// Prefix for every log line; one of the method tags below is appended to it, followed by
        /// the raw reply, error code or message.
        /// </summary>
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,LoginService,";
        private const string LOG_LOGIN_ASYNC_TAG = " LoginAsync + sdp/yhxx/yhgl/userauthentication ";
        private const string LOG_LOGIN_FISCAL_ASYNC_TAG = " LoginFiscalAsync + sdp/yhxx/yhgl/userauthentication ";
        private const string LOG_GET_USER_ROLE_TAG = " GetUserRoleAsync + /sdp/yhxx/yhgl/getuserrole ";
        private const string LOG_GET_SYSTEMTIME_TAG = " GetSystemDateAsync + /sdp/stxx/jcxx/getsystemtime ";
        private const string LOG_GET_USER_NAME_TAG = " GetUserNameAsync + sdp/yhxx/yhgl/findbaseuserinfo ";
        private const string LOG_GET_USER_INFO_TAG = " GetUserInfoAsync + sdp/yhxx/yhgl/findbaseuserinfo ";
        private const string LOG_CHANGE_PASSWORD_TAG = " ChangePasswordAsync + sdp/jcgl/yhgl/resetpwd ";


        /// <summary>
        /// Tags that route a reply inside ReceiveResponse. They are separate from the API paths:
        /// the init and fiscal logins post to the same path as the plain login, and the name and
        /// full-info lookups share one path, so only the tag tells their replies apart.
        /// </summary>
        private const string LOGIN_ASYNC_TAG = "userauthentication";
        private const string LOGIN_INIT_ASYNC_TAG = "userauthentication_init";
        private const string LOGIN_FISCAL_ASYNC_TAG = "userauthentication_fiscal";
        private const string GET_USER_ROLE_TAG = "getuserrole";
        private const string GET_SYSTEMTIME_TAG = "getsystemtime";
        private const string GET_USER_NAME_TAG = "findbaseuserinfo";
        private const string GET_USER_INFO_TAG = "findbaseuserinfo_full";
        private const string CHANGE_PASSWORD_TAG = "resetpwd";
        /// <summary>
        /// Fallback text used when a reply has neither a usable message nor a known error code.
        /// </summary>
        private const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";

        /// <summary>
        /// Relative paths appended to AppData.BaseUrl to form each request Uri.
        /// </summary>
        private const string API_LOGIN_ASYNC_TAG = "sdp/yhxx/yhgl/userauthentication";
        private const string API_LOGIN_INIT_ASYNC_TAG = "sdp/yhxx/yhgl/userauthentication";
        private const string API_GET_USER_ROLE_TAG = "sdp/yhxx/yhgl/getuserrole";
        private const string API_GET_SYSTEMTIME_TAG = "sdp/stxx/jcxx/getsystemtime";
        private const string API_GET_USER_NAME_TAG = "sdp/yhxx/yhgl/findbaseuserinfo";
        private const string API_CHANGE_PASSWORD_TAG = "sdp/jcgl/yhgl/resetpwd";

        private const string LOGIN_RESPONSE_ERRCODE_1 = "000003";
        private const string LOGIN_RESPONSE_ERRCODE_2 = "000004";
        private const string LOGIN_RESPONSE_ERRINFO_1 = "用户名或密码错误";
        private const string LOGIN_RESPONSE_ERRINFO_2 = "服务器繁忙，请稍候重试";
        private const string LOGIN_RESPONSE_ERRINFO_3 = "该用户没有导入数据的权限";
        /// <summary>
        /// Role names compared with each role's name in the GET_USER_ROLE_TAG branch; string ==
        /// compares them exactly and case-sensitively.
        /// </summary>
        private const string USER_ROLE_RESPONSE_NAME_1 = "营销人员";
        private const string USER_ROLE_RESPONSE_NAME_2 = "财务人员";
        private const string USER_ROLE_RESPONSE_NAME_3 = "系统管理员";
        private const string USER_ROLE_RESPONSE_NAME_4 = "企业主";

        /// <summary>
        /// Passphrase and IV shared by Encrypt and Decrypt; both must stay the same or passwords
        /// stored earlier can no longer be read back. The IV's ASCII bytes must be 16 long to match
        /// the 128-bit block.
        /// </summary>
        private static readonly string PasswordHash = "[PASSWORD_HASH]";
        private static readonly string VIKey = "YOUR_16_BYTE_IV_";


        /// <summary>
        /// Set to true whenever ReceiveResponse creates a new local User record and reset to false
        /// at the start of each async login, so after a login it tells whether the name was new to
        /// the local store. Being static, it is shared by all LoginService instances.
        /// </summary>
        public static bool Debut { get; set; }

        /// <summary>
        /// 网络错误的事件
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred;

        /// <summary>
        /// 登录的事件
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> LoginCompleted;

        /// <summary>
        /// 获取日期的事件
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> GetDateCompleted;

        /// <summary>
        /// 获取用户名称的事件
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> GetUserNameCompleted;

        /// <summary>
        /// 获取用户全名称的事件
        /// </summary>
        public event EventHandler<ServiceEventArgs<UserInfoResponse.UserInfo>> GetUseInfoCompleted;

        /// <summary>
        /// 修改密码的事件
        /// </summary>
        public event EventHandler<ServiceEventArgs<ResponseBase>> ChangePasswordCompleted;

        /// <summary>
        /// Credentials of the most recent login call. ReceiveResponse reads them later to find and
        /// update the local User, so starting a second login before the first reply arrives makes
        /// the first reply use the second call's values.
        /// </summary>
        private string loginName;
        private string password;
        private bool isRememberPassword;
        /// <summary>
        /// The handler that a fiscal login attached to GetUseInfoCompleted, kept so it can be
        /// removed before a new one is attached and repeated fiscal logins don't stack handlers.
        /// </summary>
        private EventHandler<ServiceEventArgs<UserInfoResponse.UserInfo>> fiscalUserInfoHandler;


        /// <summary>
        /// Dispatches a reply by the tag its request carried. The local User for loginName is
        /// looked up once for all tags, so it reflects the last login call even for date, name and
        /// password replies. A tag matching no case leaves the switch with no effect.
        /// </summary>
        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            string errinfo = string.Empty;
            User user = DALSQLiteFactory.Instance.CreateUserStorageInstance().GetUserByLoginName(loginName);
            switch (tagId)
            {
                // Plain login: the local record is written and LoginCompleted is raised in this
                // branch, with no role check.
                case LOGIN_ASYNC_TAG:
                    {
                        LoginResponse res = JsonSerializer.Deserialize<LoginResponse>(receivedData);
                        // A reply is only processed when it parses, carries data and
                        // LoginCompleted has a subscriber; every other case, including a valid
                        // reply with no subscriber, goes to FailureResponse.
                        if (res != null && res.data != null && LoginCompleted != null)
                        {
                            // AppData is filled from data before success is checked, so a failed
                            // reply that still carries data overwrites the token and IDs.
                            AppData.Token = res.data.token;
                            AppData.UserName = loginName;
                            AppData.PassWord = password;
                            AppData.MtNo = res.data.mtNo;
                            AppData.UserID = res.data.curuserId;

                            // First successful login for this name in the local store: create the
                            // record and set Debut.
                            if (user == null&&res.success)
                            {
                                Debut = true;
                                // The stored IsRememberPassword flag uses "1" for not remembered
                                // and "0" for remembered; the password stays empty unless
                                // remembering was chosen.
                                User newUser = new User
                                {
                                    ID = string.Empty,
                                    LoginName = loginName,
                                    Password = string.Empty,
                                    LastDate = DateTime.Now,
                                    IsRememberPassword = "1",
                                    IsFirstExtraction = "1",
                                    IsInstalledInvoiceExtraction = "0",
                                };
                                if (isRememberPassword)
                                {
                                    newUser.Password = Encrypt(AppData.PassWord);
                                    newUser.IsRememberPassword = "0";
                                }

                                DALSQLiteFactory.Instance.CreateUserStorageInstance().Create(newUser);
                            }

                            // Known user: the password and flag are rewritten on every successful
                            // login, so turning remember off clears a previously saved password.
                            if (user != null && res.success)
                            {
                                if (isRememberPassword)
                                {
                                    user.Password = Encrypt(AppData.PassWord);
                                    user.IsRememberPassword = "0";
                                }
                                else
                                {
                                    user.Password = string.Empty;

                                    user.IsRememberPassword = "1";
                                }
                                DALSQLiteFactory.Instance.CreateUserStorageInstance().Update(user);
                            }

                            // On failure the server's message is preferred; the error code is only
                            // logged when that message is empty.
                            if (!res.success)
                            {
                                if (!string.IsNullOrEmpty(res.message))
                                {
                                    errinfo = res.message;
                                }
                                else
                                {
                                    errinfo = WEB_ERROR_INFO_TAG;
                                    Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_LOGIN_ASYNC_TAG + res.errCode);
                                }
                            }

                            else
                            {
                                // On success the login and network records are sent through
                                // LogRecordService and DeleteLogRecord is called on local storage.
                                // errinfo stays empty, so an empty string in LoginCompleted means
                                // success.
                                LogRecordService logRecordService = new LogRecordService();
                                logRecordService.InsertLogRecordRequest(LogRecordTypeCode.LoginCode, "");
                                logRecordService.InsertNetworkRecordRequest();
                                DALSQLiteFactory.Instance.CreateLogRecordStorageInstance().DeleteLogRecord();
                            }

                            LoginCompleted(this, new ServiceEventArgs<string>(errinfo));
                        }
                        else
                        {
                            Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_LOGIN_ASYNC_TAG + receivedData);
                            FailureResponse(res, tagId);
                        }

                    }
                    break;
                // Init login: it doesn't touch the local User here. On failure LoginCompleted
                // fires at once; on success it requests the user's roles, and LoginCompleted fires
                // later from the GET_USER_ROLE_TAG branch.
                case LOGIN_INIT_ASYNC_TAG:
                    {
                        LoginResponse res = JsonSerializer.Deserialize<LoginResponse>(receivedData);
                        if (res != null && res.data != null && LoginCompleted != null)
                        {
                            AppData.Token = res.data.token;
                            AppData.UserName = loginName;
                            AppData.PassWord = password;
                            AppData.MtNo = res.data.mtNo;
                            AppData.UserID = res.data.curuserId;

                            if (!res.success)
                            {
                                if (!string.IsNullOrEmpty(res.message))
                                {
                                    errinfo = res.message;
                                }
                                else
                                {
                                    errinfo = WEB_ERROR_INFO_TAG;
                                    Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_LOGIN_ASYNC_TAG + res.errCode);
                                }
                                LoginCompleted(this, new ServiceEventArgs<string>(errinfo));
                            }

                            else
                            {
                                // The role request uses this object as its delegate, so its reply
                                // comes back into ReceiveResponse under GET_USER_ROLE_TAG.
                                var httpRequest=new HttpClientManager(); 
                                httpRequest.HttpClientDelegate = this;
                                httpRequest.TagId = GET_USER_ROLE_TAG;
                                var apiPath = new Uri(AppData.BaseUrl + API_GET_USER_ROLE_TAG);
                                httpRequest.CreateHttpClientForResponse(apiPath, 
                                    HttpClientOperation.DownloadStringAsync,
                                    null, null, null, true);

                                LogRecordService logRecordService = new LogRecordService();
                                logRecordService.InsertLogRecordRequest(LogRecordTypeCode.LoginCode, "");
                                // Errors from the log service are re-raised as this service's
                                // WebErrorOccurred, so the caller needs only one error
                                // subscription.
                                logRecordService.WebErrorOccurred += (sender2, e2) =>
                                {
                                    if (WebErrorOccurred != null)
                                    {
                                        WebErrorOccurred(this, new ServiceEventArgs<string>(e2.Result));
                                    }
                                };

                                logRecordService.InsertNetworkRecordRequest();
                                DALSQLiteFactory.Instance.CreateLogRecordStorageInstance().DeleteLogRecord();
                            }
                            
                        }
                        else
                        {
                            Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_LOGIN_ASYNC_TAG + receivedData);
                            FailureResponse(res, tagId);
                        }

                    }
                    break;
                // Fiscal login: on success it first fetches the full user info, and only after
                // that reply requests the roles.
                case LOGIN_FISCAL_ASYNC_TAG:
                    {
                        LoginResponse res = JsonSerializer.Deserialize<LoginResponse>(receivedData);
                        if (res != null && res.data != null && LoginCompleted != null)
                        {
                            AppData.Token = res.data.token;
                            AppData.UserName = loginName;
                            AppData.PassWord = password;
                            AppData.MtNo = res.data.mtNo;
                            AppData.UserID = res.data.curuserId;

                            if (res.success)
                            {
                                // Detach the previous fiscal handler before building a new one;
                                // removing a null handler from an event has no effect, so the
                                // first fiscal login passes through unchanged.
                                GetUseInfoCompleted -= fiscalUserInfoHandler;
                                // Runs when the GET_USER_INFO_TAG reply arrives. It stores the
                                // full name and phone when info is present. A loginCount of "0"
                                // ends the login here with a fixed message in LoginCompleted and
                                // skips the role check. Otherwise it sends the role request and
                                // records the login, as the init branch does.
                                fiscalUserInfoHandler = (sender, e) =>
                                {
                                    if (e.Result != null)
                                    {
                                        AppData.UserFullName = e.Result.userName;
                                        AppData.MobilePhone = e.Result.mobilePhone;
                                    }
                                    if (e.Result != null && e.Result.loginCount == "0")
                                    {
                                        LoginCompleted(this, new ServiceEventArgs<string>("初次登录，请先修改密码。"));
                                        return;

                                    }
                                    var httpRequest = new HttpClientManager();
                                    httpRequest.HttpClientDelegate = this;
                                    httpRequest.TagId = GET_USER_ROLE_TAG;
                                    var apiPath = new Uri(AppData.BaseUrl + API_GET_USER_ROLE_TAG);
                                    httpRequest.CreateHttpClientForResponse(apiPath,
                                        HttpClientOperation.DownloadStringAsync, null, null, null, true);

                                    LogRecordService logRecordService = new LogRecordService();
                                    logRecordService.InsertLogRecordRequest(LogRecordTypeCode.LoginCode, "");
                                    logRecordService.WebErrorOccurred += (sender2, e2) =>
                                    {
                                        if (WebErrorOccurred != null)
                                        {
                                            WebErrorOccurred(this, new ServiceEventArgs<string>(e2.Result));
                                        }
                                    };

                                    logRecordService.InsertNetworkRecordRequest();
                                    DALSQLiteFactory.Instance.CreateLogRecordStorageInstance().DeleteLogRecord();

                                };
                                GetUseInfoCompleted += fiscalUserInfoHandler;

                                

                                // Uses the mtNo from this reply; AppData.MtNo was just set to the
                                // same value.
                                GetUserInfoAsync(res.data.mtNo);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(res.message))
                                {
                                    errinfo = res.message;
                                }
                                else
                                {
                                    errinfo = WEB_ERROR_INFO_TAG;
                                    Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_LOGIN_FISCAL_ASYNC_TAG + res.errCode);
                                }
                                LoginCompleted(this, new ServiceEventArgs<string>(errinfo));
                            }
                        }
                        else
                        {
                            Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_LOGIN_FISCAL_ASYNC_TAG + receivedData);
                            FailureResponse(res, tagId);
                        }
                    }
                    break;
                // Role check reached from the init and fiscal logins. For the Ent product only the
                // role named by USER_ROLE_RESPONSE_NAME_4 qualifies; for other products any of the
                // four names does. The loop stops at the first match, and an empty role list
                // leaves result false.
                case GET_USER_ROLE_TAG:
                    {
                        UserRolesResponse res = JsonSerializer.Deserialize<UserRolesResponse>(receivedData);
                        if (res != null && res.data != null)
                        {
                            bool result = false;
                            foreach (var role in res.data)
                            {
                                
                                if (SystemInfoManager.systemInfo.ProductType == ProductType.Ent)
                                {
                                    if (role.name == USER_ROLE_RESPONSE_NAME_4)
                                    {
                                        result = true;
                                        break;
                                    }

                                }
                                else
                                {
                                    if (role.name == USER_ROLE_RESPONSE_NAME_1||
                                        role.name == USER_ROLE_RESPONSE_NAME_2||
                                        role.name == USER_ROLE_RESPONSE_NAME_3||
                                        role.name == USER_ROLE_RESPONSE_NAME_4)
                                    {
                                        result = true;
                                        break;
                                    }
                                }
                            }
                            // Only a user with a qualifying role gets a local record created or
                            // updated. errinfo stays empty in that case, so LoginCompleted reports
                            // success.
                            if (result)
                            {
                                if (user==null)
                                {
                                    User newUser = new User
                                    {
                                        ID = string.Empty,
                                        LoginName = loginName,
                                        Password = string.Empty,
                                        LastDate = DateTime.Now,
                                        IsRememberPassword = "1",
                                        IsFirstExtraction = "1",
                                        IsInstalledInvoiceExtraction = "0",
                                    };

                                    Debut = true;

                                    if (isRememberPassword)
                                    {
                                        newUser.Password = Encrypt(AppData.PassWord);
                                        newUser.IsRememberPassword = "0";
                                    }
                                    else if (SystemInfoManager.systemInfo.ProductType == ProductType.Ent)
                                    {
                                        newUser.Password = Encrypt(AppData.PassWord);
                                        newUser.IsRememberPassword = "1";
                                    }

                                    DALSQLiteFactory.Instance.CreateUserStorageInstance().Create(newUser);
                                }
                                else
                                {
                                    if (isRememberPassword)
                                    {
                                        user.Password = Encrypt(AppData.PassWord);
                                        user.IsRememberPassword = "0";
                                    }
                                    else
                                    {
                                        // Same product rule for an existing record: Ent keeps an
                                        // encrypted password without remember, and other products
                                        // clear it.
                                        if (SystemInfoManager.systemInfo.ProductType == ProductType.Ent)
                                        {
                                            user.Password = Encrypt(AppData.PassWord);
                                        }
                                        else
                                        {
                                            user.Password = string.Empty;
                                        }

                                        user.IsRememberPassword = "1";
                                    }
                                    DALSQLiteFactory.Instance.CreateUserStorageInstance().Update(user);
                                }
                                
                            }
                            else
                            {
                                // Without a qualifying role no local record is written, and the
                                // message depends on the product type.
                                if (SystemInfoManager.systemInfo.ProductType == ProductType.Ent)
                                {
                                    errinfo = "当前用户不存在，请重新输入！";
                                }
                                else
                                {
                                    errinfo = LOGIN_RESPONSE_ERRINFO_3;
                                }
                                
                            }
                            // The init and fiscal branches reach the role request only when
                            // LoginCompleted had a subscriber, and this call, made without a null
                            // check, relies on that.
                            LoginCompleted(this, new ServiceEventArgs<string>(errinfo));
                        }
                        else
                        {
                            Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_GET_USER_ROLE_TAG + receivedData);
                            // Passes null, so FailureResponse falls back to the generic message.
                            FailureResponse(null, tagId);
                        }
                    }
                    break;
                // Server date reply: the first six characters of data.date are taken as year and
                // month and shifted back one month by ConvertDate; without a date, the local clock
                // supplies them. The result goes into AppData.TaxDate and to GetDateCompleted.
                case GET_SYSTEMTIME_TAG:
                    {
                        ServerDateResponse res = JsonSerializer.Deserialize<ServerDateResponse>(receivedData);
                        if (GetDateCompleted != null && res != null)
                        {
                            if (res.data == null || string.IsNullOrEmpty(res.data.date))
                            {
                                AppData.TaxDate = ConvertDate(DateTime.Now.ToString("yyyyMM"));
                                GetDateCompleted(this, new ServiceEventArgs<string>(AppData.TaxDate));
                            }
                            else
                            {
                                // data.date must hold at least six characters, or Substring
                                // throws.
                                AppData.TaxDate = ConvertDate(res.data.date.Substring(0, 6));
                                GetDateCompleted(this, new ServiceEventArgs<string>(ConvertDate(res.data.date.Substring(0, 6))));
                            }
                        }
                        else
                        {
                            Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_GET_SYSTEMTIME_TAG + receivedData);
                            FailureResponse(res, tagId);
                        }
                    }
                    break;
                // Short name lookup: only userName is passed on, and it is also kept as
                // AppData.CustomerName.
                case GET_USER_NAME_TAG:
                    {
                        UserInfoResponse res = JsonSerializer.Deserialize<UserInfoResponse>(receivedData);
                        if (GetUserNameCompleted != null && res != null && res.data != null)
                        {
                            GetUserNameCompleted(this, new ServiceEventArgs<string>(res.data.userName));
                            AppData.CustomerName = res.data.userName;
                        }
                        else
                        {
                            Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_GET_USER_NAME_TAG + receivedData);
                            FailureResponse(res, tagId);
                        }
                    }
                    break;
                // Full user info reply; data is passed on even when null, and the fiscal handler
                // checks for null before using it.
                case GET_USER_INFO_TAG:
                    {
                        UserInfoResponse res = JsonSerializer.Deserialize<UserInfoResponse>(receivedData);
                        if (GetUseInfoCompleted != null && res != null)
                        {
                            GetUseInfoCompleted(this, new ServiceEventArgs<UserInfoResponse.UserInfo>(res.data));
                        }
                        else
                        {
                            Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_GET_USER_NAME_TAG + receivedData);
                            FailureResponse(res, tagId);
                        }
                    }
                    break;
                // The whole reply is passed on, so subscribers read success and message
                // themselves.
                case CHANGE_PASSWORD_TAG:
                    {
                        ResponseBase res = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                        if (ChangePasswordCompleted != null && res != null)
                        {
                            ChangePasswordCompleted(this, new ServiceEventArgs<ResponseBase>(res));
                        }
                        else
                        {
                            Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + LOG_CHANGE_PASSWORD_TAG + receivedData);
                            FailureResponse(res, tagId);
                        }
                    }
                break;
            }
        }


        /// <summary>
        /// Builds the WebErrorOccurred message in order of precedence: the generic text, then the
        /// AppData.ErrorCodes entry for errCode if one exists, then the server's message when
        /// non-empty. A reply with both a mapped code and a message reports the message. Nothing is
        /// logged or raised when WebErrorOccurred has no subscriber.
        /// </summary>
        private void FailureResponse(ResponseBase res, string tagId)
        {
            if (WebErrorOccurred != null)
            {
                string errinfo = WEB_ERROR_INFO_TAG;
                if ((res != null && !string.IsNullOrEmpty(res.errCode)) && AppData.ErrorCodes.ContainsKey(res.errCode))
                {
                    errinfo = AppData.ErrorCodes[res.errCode];
                }
                if (res != null && !string.IsNullOrEmpty(res.message))
                {
                    errinfo = res.message;
                }

                Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + tagId + errinfo);
                WebErrorOccurred(this, new ServiceEventArgs<string>(errinfo));
            }
        }

        /// <summary>
        /// Failure path for exceptions: the exception text is only logged, and subscribers get the
        /// generic message.
        /// </summary>
        public void HandleFailureResponse(Exception error, string tagId)
        {
            Logger.WriteLog(LogLevel.Info, LOG_FORMAT_TAG + tagId + error.Message);

            if (WebErrorOccurred != null)
            {
                WebErrorOccurred(this, new ServiceEventArgs<string>(WEB_ERROR_INFO_TAG));
            }
        }

        /// <summary>
        /// Turns a yyyyMM string into the previous month in the same form. Month "01" of year Y
        /// becomes month "12" of year Y-1. Other months drop by one and are re-padded, so "10"
        /// becomes 9 and then "09". Characters after the sixth are ignored; fewer than six, or
        /// non-digits, throw.
        /// </summary>
        private string ConvertDate(string date)
        {
            string year = date.Substring(0, 4);
            string month = date.Substring(4, 2);
            //查询采集当月为上年12月
            if (month == "01")
            {
                int y = int.Parse(year) - 1;
                year = y.ToString();
                month = "12";
            }
            else
            {
                month = (int.Parse(month) - 1).ToString();
            }

            // int.ToString drops the leading zero, so months below 10 are padded back to two
            // digits.
            if (month.Length == 1)
            {
                month = "0" + month;
            }


            return year + month;
        }



        /// <summary>
        /// Starts the plain login. The password is hashed as MD5(salt + password), and that hash is
        /// combined with the login name as MD5(loginName + salt + hash), so only this digest and
        /// the channel are sent. The raw body string and the form collection carry the same two
        /// fields. The reply is handled under LOGIN_ASYNC_TAG.
        /// </summary>
        public void LoginAsync(string loginName, string password, bool isRememberPassword = false)
        {
            Debut = false;
            this.loginName = loginName;
            this.password = password;
            this.isRememberPassword = isRememberPassword;

            HttpClientManager httpRequest = new HttpClientManager();
            httpRequest.HttpClientDelegate = this;
            httpRequest.TagId = LOGIN_ASYNC_TAG;

            string sPassword = GetMd5Hash("[LOGIN_SALT]" + this.password);
            string paramValue = "ciphertext=" + GetMd5Hash(this.loginName + "[LOGIN_SALT]" + sPassword) + "&channel=CHANNEL_SAP_WINDOWS_INIT";
            NameValueCollection postParam = new NameValueCollection();
            postParam.Add("ciphertext", GetMd5Hash(this.loginName + "[LOGIN_SALT]" + sPassword));
            postParam.Add("channel", "CHANNEL_SAP_WINDOWS_INIT");

            var apiPath = new Uri(AppData.BaseUrl + API_LOGIN_ASYNC_TAG);
            httpRequest.CreateHttpClientForResponse(
                apiPath,
                HttpClientOperation.UploadValueAsync,
                paramValue, postParam, null, false);
        }

        /// <summary>
        /// Same request as LoginAsync, but tagged LOGIN_INIT_ASYNC_TAG so the reply goes on to the
        /// role check instead of completing directly.
        /// </summary>
        public void LoginInitAsync(string loginName, string password, bool isRememberPassword = false)
        {
            Debut = false;
            this.loginName = loginName;
            this.password = password;
            this.isRememberPassword = isRememberPassword;

            HttpClientManager httpRequest = new HttpClientManager();
            httpRequest.HttpClientDelegate = this;
            httpRequest.TagId = LOGIN_INIT_ASYNC_TAG;

            string sPassword = GetMd5Hash("[LOGIN_SALT]" + this.password);
            string paramValue = "ciphertext=" + GetMd5Hash(this.loginName + "[LOGIN_SALT]" + sPassword) + "&channel=CHANNEL_SAP_WINDOWS_INIT";
            NameValueCollection postParam = new NameValueCollection();
            postParam.Add("ciphertext", GetMd5Hash(this.loginName + "[LOGIN_SALT]" + sPassword));
            postParam.Add("channel", "CHANNEL_SAP_WINDOWS_INIT");

            var apiPath = new Uri(AppData.BaseUrl + API_LOGIN_ASYNC_TAG);
            httpRequest.CreateHttpClientForResponse(
                apiPath,
                HttpClientOperation.UploadValueAsync,
                paramValue, postParam, null, false);
        }


        /// <summary>
        /// Same digest as the other logins, but with the enterprise channel value and a tag that
        /// sends the reply through the user-info and role steps.
        /// </summary>
        public void LoginFiscalAsync(string loginName, string password, bool isRememberPassword=false)
        {
            Debut = false;
            this.loginName = loginName;
            this.password = password;
            this.isRememberPassword = isRememberPassword;

            HttpClientManager httpRequest = new HttpClientManager();
            httpRequest.HttpClientDelegate = this;
            httpRequest.TagId = LOGIN_FISCAL_ASYNC_TAG;

            string sPassword = GetMd5Hash("[LOGIN_SALT]" + this.password);
            string paramValue = "ciphertext=" + GetMd5Hash(this.loginName + "[LOGIN_SALT]" + sPassword) + "&channel=CHANNEL_SAP_WINDOWS_ENTERPRISE";
            NameValueCollection postParam = new NameValueCollection();
            postParam.Add("ciphertext", GetMd5Hash(this.loginName + "[LOGIN_SALT]" + sPassword));
            postParam.Add("channel", "CHANNEL_SAP_WINDOWS_ENTERPRISE");

            var apiPath = new Uri(AppData.BaseUrl + API_LOGIN_ASYNC_TAG);
            httpRequest.CreateHttpClientForResponse(
                apiPath, 
                HttpClientOperation.UploadValueAsync, 
                paramValue, postParam, null, false);

        }

        /// <summary>
        /// Blocking variant that only refreshes AppData.Token. It doesn't reset Debut, doesn't
        /// change isRememberPassword and writes no local record. It posts only the raw body string,
        /// and a reply without data raises WebErrorOccurred with the generic message.
        /// </summary>
        public void LoginInitSyn(string loginName, string password)
        {
            this.loginName = loginName;
            this.password = password;

            using (HttpClient request = new HttpClient(HttpClient.HttpClientMode.SAP))
            {
                string sPassword = GetMd5Hash("[LOGIN_SALT]" + this.password);
                string paramValue = "ciphertext=" + GetMd5Hash(this.loginName + "[LOGIN_SALT]" + sPassword) + "&channel=CHANNEL_SAP_WINDOWS_INIT";
                string res = request.UploadString(new Uri(AppData.BaseUrl + API_LOGIN_INIT_ASYNC_TAG), paramValue);

                LoginResponse response = JsonSerializer.Deserialize<LoginResponse>(res);
                if (response != null && response.data != null)
                {
                    AppData.Token = response.data.token;
                }
                else
                {
                    if (WebErrorOccurred != null)
                    {
                        WebErrorOccurred(this, new ServiceEventArgs<string>(WEB_ERROR_INFO_TAG));
                    }
                }
            }
        }

        /// <summary>
        /// The reply arrives under GET_SYSTEMTIME_TAG and ends in GetDateCompleted with the
        /// previous month.
        /// </summary>
        public void GetSystemDateAsync()
        {
            HttpClientManager httpRequest = new HttpClientManager();
            httpRequest.HttpClientDelegate = this;
            httpRequest.TagId = GET_SYSTEMTIME_TAG;

            var apiPath = new Uri(AppData.BaseUrl + API_GET_SYSTEMTIME_TAG);

            httpRequest.CreateHttpClientForResponse(
               apiPath,
               HttpClientOperation.DownloadStringAsync, null, null, null, true);
        }

        /// <summary>
        /// The reply arrives under GET_USER_NAME_TAG, which passes on only userName.
        /// </summary>
        public void GetUserNameAsync()
        {
            HttpClientManager httpRequest = new HttpClientManager();
            httpRequest.HttpClientDelegate = this;
            httpRequest.TagId = GET_USER_NAME_TAG;

            var apiPath = new Uri(AppData.BaseUrl + API_GET_USER_NAME_TAG);

            httpRequest.CreateHttpClientForResponse(
              apiPath,
              HttpClientOperation.DownloadStringAsync, null, null, null, true);
        }

        /// <summary>
        /// Posts to the same path as GetUserNameAsync, but with mtNo in the form and a different
        /// tag, so the reply raises GetUseInfoCompleted with the whole UserInfo.
        /// </summary>
        public void GetUserInfoAsync(string mtNo)
        {
            HttpClientManager httpRequest = new HttpClientManager();
            httpRequest.HttpClientDelegate = this;
            httpRequest.TagId = GET_USER_INFO_TAG;


            var apiPath = new Uri(AppData.BaseUrl + API_GET_USER_NAME_TAG);

            NameValueCollection postParam = new NameValueCollection();
            postParam.Add("mtNo", mtNo);

            httpRequest.CreateHttpClientForResponse(
                apiPath,
                HttpClientOperation.UploadValueAsync, null, postParam, null, true);
        }

        /// <summary>
        /// The passwords are posted exactly as given, without the MD5 digest used at login; the
        /// reply raises ChangePasswordCompleted.
        /// </summary>
        public void ChangePasswordAsync(string mtNo, string curuserId, string oldPwd, string newPwd)
        {
            HttpClientManager httpRequest = new HttpClientManager();
            httpRequest.HttpClientDelegate = this;
            httpRequest.TagId = CHANGE_PASSWORD_TAG;

            var apiPath = new Uri(AppData.BaseUrl + API_CHANGE_PASSWORD_TAG);
            NameValueCollection postParam = new NameValueCollection();
            postParam.Add("mtNo", mtNo);
            postParam.Add("resetpwduserId", curuserId);
            postParam.Add("oldPwd", oldPwd);
            postParam.Add("newPwd", newPwd);

            httpRequest.CreateHttpClientForResponse(
                apiPath,
                HttpClientOperation.UploadValueAsync, null, postParam, null, true);
        }



        /// <summary>
        /// Hashes the input's bytes in the system default encoding and returns them as lowercase
        /// hex, so MD5's 16 bytes give a 32-character string. Non-ASCII input can hash differently
        /// where the default encoding differs.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            var md5Hash = new StringBuilder();
            using (MD5 md5Hasher = MD5.Create())
            {
                byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));
                for (int i = 0; i < data.Length; i++)
                {
                    md5Hash.Append(data[i].ToString("x2"));
                }
            }

            return md5Hash.ToString();
        }

        //加密
        public static string Encrypt(string plainText)
        {
            // Encrypts with a 256-bit key derived by Rfc2898DeriveBytes from PasswordHash and the
            // fixed salt, in CBC mode with VIKey as IV, and returns Base64. Zero padding fills the
            // last block: a 5-byte password gives 16 cipher bytes and 24 Base64 characters, and a
            // 16-byte one gives exactly 16 cipher bytes.
            byte[] original = System.Text.Encoding.UTF8.GetBytes(plainText);

            // Key derivation runs on every call with the default iteration count. The same inputs
            // always give the same key, which is what lets Decrypt read values stored earlier.
            byte[] encryptKey = (new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes("[LOGIN_SALT]"))).GetBytes(32);

            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.Zeros;

            ICryptoTransform crypt = rijndael.CreateEncryptor(encryptKey, Encoding.ASCII.GetBytes(VIKey));
            byte[] cipherText;
            using (MemoryStream cms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(cms, crypt, CryptoStreamMode.Write))
                {
                    cs.Write(original, 0, original.Length);
                    // FlushFinalBlock writes the padded last block, so the array must be taken
                    // after it.
                    cs.FlushFinalBlock();

                    cipherText = cms.ToArray();

                    cs.Close();
                }
                cms.Close();
            }

            return Convert.ToBase64String(cipherText);
        }

        //解密
        public static string Decrypt(string encryptedText)
        {

            // Reverses Encrypt with the same key and IV. Padding is set to None and trailing zero
            // bytes are trimmed afterwards, which undoes the zero padding but also drops any NUL
            // characters the original text ended with.
            byte[] encryptData = Convert.FromBase64String(encryptedText);

            byte[] encryptKey = (new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes("[LOGIN_SALT]"))).GetBytes(32);

            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.None;

            ICryptoTransform ct = rijndael.CreateDecryptor(encryptKey, Encoding.ASCII.GetBytes(VIKey));

            MemoryStream ms = new MemoryStream(encryptData);

            CryptoStream csDecrypt = new CryptoStream(ms, ct, CryptoStreamMode.Read);

            // With no padding removed, the plaintext is as long as the ciphertext, so a buffer of
            // that length holds it all; length marks how much was read.
            byte[] plainBytes = new byte[encryptData.Length];
            int length = csDecrypt.Read(plainBytes, 0, plainBytes.Length);
            ms.Close();
            csDecrypt.Close();

            return Encoding.UTF8.GetString(plainBytes, 0, length).TrimEnd("\0".ToCharArray());
        }

        /// <summary>
        /// Looks up the local record for AppData.UserName, which the login replies set from the
        /// login name.
        /// </summary>
        public User GetCurrentUserByID()
        {
            return DALSQLiteFactory.Instance.CreateUserStorageInstance().GetUserByLoginName(AppData.UserName);
        }
        public List<User> GetUsers()
        {
            return DALSQLiteFactory.Instance.CreateUserStorageInstance().GetAllUsers();
        }

        public User GetUserByName(string name)
        {
            return DALSQLiteFactory.Instance.CreateUserStorageInstance().GetUserByLoginName(name);
        }
    }
}
