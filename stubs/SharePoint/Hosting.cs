// Stand-in for SharePoint's web front end (IIS can't be had): hosts Mono's ASP.NET in its own domain,
// with a module that signs users in, serves library files (GET, and PUT to upload) and the client
// object model's endpoint (_vti_bin/client.svc/ProcessQuery).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Microsoft.SharePoint.Hosting
{
    [Serializable]
    public class HttpExchange
    {
        public string Method, Path, Query, RemoteAddress;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];
        public int Status = 200;
        public List<KeyValuePair<string, string>> ResponseHeaders = new List<KeyValuePair<string, string>>();
        public byte[] ResponseBody;
    }

    /// <summary>Lives in the ASP.NET domain; the web server hands each request to it.</summary>
    public class AspNetHost : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public void Init(string siteUrl) { SiteStore.Url = siteUrl; }

        public HttpExchange Process(HttpExchange exchange)
        {
            var request = new WorkerRequest(exchange);
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne();
            exchange.ResponseBody = request.Output.ToArray();
            return exchange;
        }
    }

    internal class WorkerRequest : HttpWorkerRequest
    {
        private readonly HttpExchange x;
        private readonly string path, pathInfo;
        internal readonly MemoryStream Output = new MemoryStream();
        internal readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(HttpExchange exchange)
        {
            x = exchange;
            path = x.Path;
            foreach (string ext in new[] { ".aspx/", ".ashx/", ".svc/" })
            {
                int i = path.IndexOf(ext, StringComparison.OrdinalIgnoreCase);
                if (i < 0) continue;
                pathInfo = path.Substring(i + ext.Length - 1);
                path = path.Substring(0, i + ext.Length - 1);
                break;
            }
        }

        public override string GetUriPath() { return x.Path; }
        public override string GetFilePath() { return path; }
        public override string GetPathInfo() { return pathInfo ?? ""; }
        public override string GetQueryString() { return x.Query ?? ""; }
        public override string GetRawUrl() { return x.Path + (string.IsNullOrEmpty(x.Query) ? "" : "?" + x.Query); }
        public override string GetHttpVerbName() { return x.Method; }
        public override string GetHttpVersion() { return "HTTP/1.0"; }
        public override string GetRemoteAddress() { return x.RemoteAddress; }
        public override int GetRemotePort() { return 0; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        public override int GetLocalPort() { return new Uri(SiteStore.Url).Port; }
        public override string GetServerName() { return new Uri(SiteStore.Url).Host; }
        public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
        public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
        public override string GetFilePathTranslated() { return MapPath(path); }

        public override string MapPath(string virtualPath)
        {
            string app = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/');
            string relative = virtualPath.StartsWith(app, StringComparison.OrdinalIgnoreCase) ? virtualPath.Substring(app.Length) : virtualPath;
            return Path.Combine(HttpRuntime.AppDomainAppPath, relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public override string GetKnownRequestHeader(int index)
        {
            string value;
            return x.Headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
        }

        public override string GetUnknownRequestHeader(string name)
        {
            string value;
            return x.Headers.TryGetValue(name, out value) ? value : null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            return x.Headers.Where(h => GetKnownRequestHeaderIndex(h.Key) < 0).Select(h => new[] { h.Key, h.Value }).ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return x.Body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription) { x.Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value) { x.ResponseHeaders.Add(new KeyValuePair<string, string>(GetKnownResponseHeaderName(index), value)); }
        public override void SendUnknownResponseHeader(string name, string value) { x.ResponseHeaders.Add(new KeyValuePair<string, string>(name, value)); }
        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename)) SendResponseFromFile(file.SafeFileHandle.DangerousGetHandle(), offset, length);
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            using (var file = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(buffer, 0, buffer.Length);
                Output.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Nothing is sent early: output collects in Output, and AspNetHost.Process returns it only
        /// after EndOfRequest. So unlike IIS, a response is never streamed in parts.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { Done.Set(); }
    }

    /// <summary>Sign-in, library files and the client endpoint, ahead of the pages.</summary>
    public class SPModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.BeginRequest += (sender, e) => OnBeginRequest(((HttpApplication)sender).Context);
        }

        public void Dispose() { }

        private static void OnBeginRequest(HttpContext context)
        {
            // No credentials: the server's own account. A user name and password: DOMAIN\user.
            // Credentials without a user name (no Windows logon here): 401.
            string authorization = context.Request.Headers["Authorization"];
            string user = null;
            // The password after the colon is never checked, unlike SharePoint, which rejects
            // wrong credentials; any Basic user name signs in as that user.
            if (authorization != null && authorization.StartsWith("Basic "))
                user = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(':')[0];
            if (authorization != null && string.IsNullOrEmpty(user))
            {
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "NTLM");
                context.ApplicationInstance.CompleteRequest();
                return;
            }
            SiteStore.CurrentUser = user;

            string path = Uri.UnescapeDataString(context.Request.Path);
            if (path.EndsWith("/_vti_bin/client.svc/ProcessQuery", StringComparison.OrdinalIgnoreCase))
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string answer;
                context.Response.StatusCode = ClientService.Process(body, out answer) ? 200 : 500;
                context.Response.ContentType = "application/json";
                context.Response.Write(answer);
                context.ApplicationInstance.CompleteRequest();
                return;
            }

            ListData list;
            if (context.Request.HttpMethod == "PUT")
            {
                var content = new MemoryStream();
                context.Request.InputStream.CopyTo(content);
                bool stored = SiteStore.PutFile(path, content.ToArray()) != null;
                context.Response.StatusCode = stored ? 201 : 409;
                context.ApplicationInstance.CompleteRequest();
            }
            else if (SiteStore.FindFile(path, out list) is Dictionary<string, string> file)
            {
                context.Response.ContentType = MimeMapping.GetMimeMapping(path);
                context.Response.BinaryWrite(File.ReadAllBytes(SiteStore.FilePath(list, file["ID"])));
                context.ApplicationInstance.CompleteRequest();
            }
        }
    }
}
