// STAND-IN, not the real thing: a small working replacement for the REST server, for the paths
// that the invoice extraction service (MelreMex.exe, MelreMex.Common) calls:
//   sdp/yhxx/yhgl/userauthentication  form ciphertext, channel: checks the ciphertext against the
//                                     users of the data file and hands out a token
//   sap/fpxx/xxfp/importfpxxfromexcel form fpxxVOList: keeps and prints the invoices when every
//                                     seller number belongs to the token's user, else refuses
//   sap/djxx/qdtz/savekhfpcj          form khFpcj: keeps and prints the extraction report
// The last two accept only a token it handed out (header "token"); any other gets the
// expired-token errCode 00020000005 that the service's HttpClientManager checks.
// Replies are JSON {success, errCode, message, operateCode, data}. Listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using DalmeVel.Utilities;
using MelreMex.Model;
using MelreMex.NetworkService;

namespace RestServer
{
    /// <summary>
    /// 服务端替身
    /// </summary>
    public class Server
    {
        public const string TokenExpiredErrCode = "00020000005";

        private readonly HttpListener listener = new HttpListener();
        private readonly string usersFile;
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private readonly object lockHelper = new object();
        private Thread thread;

        /// <summary>
        /// 收到并接受的发票
        /// </summary>
        public List<InvoiceRequest> ReceivedInvoices { get; private set; }

        /// <summary>
        /// 收到的客户端提取状态
        /// </summary>
        public List<LastExtractionRequest> ReceivedExtractions { get; private set; }

        /// <summary>
        /// 成功登录的次数
        /// </summary>
        public int Logons { get; private set; }

        public Server(int port, string usersFile)
        {
            this.usersFile = usersFile;
            ReceivedInvoices = new List<InvoiceRequest>();
            ReceivedExtractions = new List<LastExtractionRequest>();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string reply;
                lock (lockHelper)
                {
                    reply = Handle(context.Request);
                }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Handle(HttpListenerRequest request)
        {
            NameValueCollection form;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                form = HttpUtility.ParseQueryString(reader.ReadToEnd(), Encoding.UTF8);
            }
            string path = request.Url.AbsolutePath;

            if (path.EndsWith("/sdp/yhxx/yhgl/userauthentication"))
            {
                return Logon(form["ciphertext"]);
            }

            string token = request.Headers["token"];
            if (string.IsNullOrEmpty(token) || !tokens.ContainsKey(token))
            {
                Console.WriteLine("{0} 令牌无效：{1}", path, token);
                return Reply(false, TokenExpiredErrCode, "令牌已失效，请重新登录", null);
            }
            string loginName = tokens[token];

            if (path.EndsWith("/sap/fpxx/xxfp/importfpxxfromexcel"))
            {
                return ImportInvoices(loginName, form["fpxxVOList"]);
            }
            if (path.EndsWith("/sap/djxx/qdtz/savekhfpcj"))
            {
                LastExtractionRequest extraction = JsonSerializer.Deserialize<LastExtractionRequest>(form["khFpcj"]);
                if (extraction == null)
                {
                    return Reply(false, "000002", "参数错误", null);
                }
                ReceivedExtractions.Add(extraction);
                Console.WriteLine("客户端提取状态（{0}）：税号 {1}，所属期 {2}，版本 {3}，开票软件类型 {4}", loginName, extraction.nsrsbh, extraction.kjQj, extraction.locaVersion, extraction.kprjLx);
                return Reply(true, string.Empty, string.Empty, null);
            }
            return Reply(false, "000404", "没有这个接口：" + path, null);
        }

        private string Logon(string ciphertext)
        {
            foreach (string line in File.ReadAllLines(usersFile))
            {
                string[] user = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (user.Length < 2 || user[0].StartsWith("#"))
                {
                    continue;
                }
                if (LogonService.GetCiphertext(user[0], user[1]) == ciphertext)
                {
                    string token = Guid.NewGuid().ToString("N");
                    tokens[token] = user[0];
                    Logons++;
                    Console.WriteLine("登录：{0}，令牌 {1}", user[0], token);
                    return Reply(true, string.Empty, string.Empty, new { token = token, mtNo = string.Empty, userId = user[0] });
                }
            }
            Console.WriteLine("登录失败：没有与密文相符的用户");
            return Reply(false, "000003", "用户名或密码错误", null);
        }

        private string ImportInvoices(string loginName, string fpxxVOList)
        {
            List<InvoiceRequest> invoices = JsonSerializer.Deserialize<List<InvoiceRequest>>(fpxxVOList);
            if (invoices == null)
            {
                return Reply(false, "000002", "参数错误", null);
            }
            List<string> taxpayers = TaxpayersOf(loginName);
            InvoiceRequest foreign = invoices.FirstOrDefault(i => !taxpayers.Contains(i.xfSbh));
            if (foreign != null)
            {
                Console.WriteLine("拒绝导入（{0}）：销方税号 {1} 不属于该用户", loginName, foreign.xfSbh);
                return Reply(false, "000005", "销方税号未授权：" + foreign.xfSbh, null);
            }
            ReceivedInvoices.AddRange(invoices);
            Console.WriteLine("导入发票（{0}）：{1} 张", loginName, invoices.Count);
            foreach (InvoiceRequest i in invoices)
            {
                Console.WriteLine("  {0} {1} {2} 销方 {3} 购方 {4} 金额 {5} 税额 {6} 作废 {7} 所属期 {8} 明细 {9} 行",
                    i.fpDm, i.fpHm, i.fplxCode, i.xfSbh, i.gfMc, i.jeHj, i.seHj, i.zfZt, i.ssQj, i.mxList == null ? 0 : i.mxList.Count);
            }
            return Reply(true, string.Empty, string.Empty, null);
        }

        private List<string> TaxpayersOf(string loginName)
        {
            foreach (string line in File.ReadAllLines(usersFile))
            {
                string[] user = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (user.Length >= 3 && user[0] == loginName)
                {
                    return user[2].Split(',').ToList();
                }
            }
            return new List<string>();
        }

        private static string Reply(bool success, string errCode, string message, object data)
        {
            return JsonSerializer.Serialize(new { success = success, errCode = errCode, message = message, operateCode = string.Empty, data = data });
        }
    }
}
