// Stand-in for SharePoint's web server and its admin command (stsadm), started by SharePointHost.exe:
//   <siteDir> <siteUrl> serve                               web server on 127.0.0.1 and localhost
//   <siteDir> <siteUrl> activate|deactivate "<type>, <assembly>"   a feature's receiver, Parent = the site
//   <siteDir> <siteUrl> additem <list title> <DOMAIN\user> [Field=Value ...]   adds an item as that user
// siteDir holds web.config, bin/ (this stand-in and the deployed solution) and _layouts/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Web.Hosting;

namespace Microsoft.SharePoint.Hosting
{
    /// <summary>
    /// Sets the site URL and an assembly resolver for siteDir/bin, then runs one command. serve
    /// hosts the site's ASP.NET application behind an HttpListener, with one thread per request.
    /// activate and deactivate call a feature receiver with the site as Parent. additem stores an
    /// item as the given user and prints its ID.
    /// </summary>
    public static class Server
    {
        public static int Run(string[] args)
        {
            string siteDir = Path.GetFullPath(args[0]);
            SiteStore.Url = args[1].TrimEnd('/');
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string file = Path.Combine(siteDir, "bin", new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            switch (args[2])
            {
                case "serve":
                    Serve(siteDir);
                    return 0;
                case "activate":
                case "deactivate":
                    // Unlike stsadm, nothing records the feature as active, so activating twice
                    // runs FeatureActivated twice.
                    var receiver = (SPFeatureReceiver)Activator.CreateInstance(Type.GetType(args[3], true));
                    var properties = new SPFeatureReceiverProperties(new SPFeature(new SPSite()));
                    if (args[2] == "activate") receiver.FeatureActivated(properties);
                    else receiver.FeatureDeactivating(properties);
                    return 0;
                case "additem":
                    SiteStore.CurrentUser = args[4];
                    ListData list = SiteStore.State.Lists.First(l => l.Title == args[3]);
                    var values = args.Skip(5).Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(
                        a => SiteStore.InternalName(list, a[0]), a => a[1]);
                    Console.WriteLine(SiteStore.SaveItem(list, 0, values)["ID"]);
                    return 0;
            }
            Console.Error.WriteLine("usage: SharePointHost.exe <siteDir> <siteUrl> serve|activate|deactivate|additem ...");
            return 2;
        }

        private static AspNetHost host;

        private static AspNetHost CreateHost(string siteDir)
        {
            var created = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), SiteStore.ServerRelativeUrl, siteDir);
            created.Init(SiteStore.Url);
            return created;
        }

        private static void Serve(string siteDir)
        {
            var uri = new Uri(SiteStore.Url);
            var listener = new HttpListener();
            foreach (string hostName in new[] { "127.0.0.1", "localhost" })
                listener.Prefixes.Add("http://" + hostName + ":" + uri.Port + SiteStore.ServerRelativeUrl + "/");
            host = CreateHost(siteDir);
            listener.Start();
            Console.WriteLine("Serving " + siteDir + " at " + SiteStore.Url);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                new Thread(() => Handle(context, siteDir)).Start();
            }
        }

        private static void Handle(HttpListenerContext context, string siteDir)
        {
            try
            {
                HttpListenerRequest request = context.Request;
                var exchange = new HttpExchange
                {
                    Method = request.HttpMethod,
                    Path = Uri.UnescapeDataString(request.Url.AbsolutePath),
                    Query = request.Url.Query.TrimStart('?'),
                    RemoteAddress = request.RemoteEndPoint.Address.ToString()
                };
                foreach (string name in request.Headers.AllKeys) exchange.Headers[name] = request.Headers[name];
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                exchange.Body = body.ToArray();
                HttpExchange answer;
                try
                {
                    answer = host.Process(exchange);
                }
                catch (AppDomainUnloadedException)
                {
                    // ASP.NET unloads its domain (e.g. after web.config or bin/ changes): start it again.
                    host = CreateHost(siteDir);
                    answer = host.Process(exchange);
                }
                HttpListenerResponse response = context.Response;
                response.StatusCode = answer.Status;
                foreach (var header in answer.ResponseHeaders)
                {
                    // Mono's ASP.NET names no charset; its responses are UTF-8.
                    if (header.Key == "Content-Type") response.ContentType = header.Value.StartsWith("text/") && !header.Value.Contains("charset") ? header.Value + "; charset=utf-8" : header.Value;
                    else if (header.Key != "Content-Length" && header.Key != "Transfer-Encoding" && header.Key != "Connection") response.AddHeader(header.Key, header.Value);
                }
                response.ContentLength64 = answer.ResponseBody.Length;
                response.OutputStream.Write(answer.ResponseBody, 0, answer.ResponseBody.Length);
                response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { context.Response.StatusCode = 500; context.Response.Close(); } catch (Exception) { }
            }
        }
    }
}
