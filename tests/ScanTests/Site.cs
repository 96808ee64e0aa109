/*
 * Builds one site for all tests. It creates the database, points SiteStore at Url, and activates
 * the feature in-process through the admin entry point. It then starts the host under mono and
 * polls until the host answers HTTP. The helpers reach the site three ways: HTTP (Get, Put,
 * PostBack), SQLite on the file in DataFolder (Sql), and the in-process object model (List,
 * NewLibrary). Parallel tests are turned off because DataFolder is static and the server holds one
 * fixed port.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SharePoint;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScanTests
{
    /// <summary>
    /// xUnit builds a single Site for every class in the "site" collection and disposes it after
    /// the last one.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }

    /// <summary>A fresh database and site, with the feature active, served by the stand-in server as its README starts it.</summary>
    public class Site : IDisposable
    {
        public const string Url = "http://127.0.0.1:18090/sites/scan";
        public const string Feature = "SharePointScan.Features.SharePointScanFeature.SharePointScanFeatureEventReceiver, SharePointScan";
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Resolved four levels up from the test output folder.
        /// </summary>
        public static readonly string SiteDir = Path.GetFullPath(Path.Combine(Bin, "../../../../002_SharePointScan/bin/site"));
        /// <summary>
        /// Set by the constructor; Sql reads it, so it is only usable after the fixture has been
        /// built.
        /// </summary>
        public static string DataFolder;
        private readonly Process server;

        public Site()
        {
            DataFolder = Database.Create();
            SiteStore.Url = Url;
            // Activation runs in-process before the server process is started.
            Admin("activate", Feature);
            server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2} serve", Path.Combine(Bin, "SharePointHost.exe"), SiteDir, Url)) { UseShellExecute = false });
            // This allows up to 61 tries at 500 ms apart. Once i reaches 60, the filter fails and
            // the WebException escapes, failing the fixture.
            for (int i = 0; ; i++)
            {
                try { Get("/_layouts/listedit.aspx"); break; }
                catch (WebException) when (i < 60) { System.Threading.Thread.Sleep(500); }
            }
        }

        public void Dispose()
        {
            // The process is killed without waiting for it to exit.
            server.Kill();
        }

        /// <summary>The admin command (stand-in for stsadm).</summary>
        public static void Admin(params string[] args)
        {
            // SiteDir and Url come first: Admin("activate", Feature) runs Server.Run with
            // [SiteDir, Url, "activate", Feature].
            Microsoft.SharePoint.Hosting.Server.Run(new[] { SiteDir, Url }.Concat(args).ToArray());
        }

        /// <summary>
        /// The title indexer throws ArgumentException for a missing list, which the feature test
        /// relies on.
        /// </summary>
        public static SPList List(string title) { return new SPWeb().Lists[title]; }

        public static SPList NewLibrary()
        {
            // The name is "Lib" plus eight hex digits of a new Guid, so libraries in the shared
            // site get distinct titles; Add returns the ID used to fetch the list.
            return new SPWeb().Lists[new SPWeb().Lists.Add("Lib" + Guid.NewGuid().ToString("N").Substring(0, 8), "", SPListTemplateType.DocumentLibrary)];
        }

        public static string Get(string path)
        {
            // UTF-8 is set so that Cyrillic page text decodes correctly.
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return client.DownloadString(Url + path);
        }

        public static void Put(string serverRelativeUrl, byte[] content)
        {
            // A server-relative path such as "/sites/scan/Lib.../a b.png" is resolved against
            // Url's host and port.
            using (var client = new WebClient())
                client.UploadData(new Uri(new Uri(Url), serverRelativeUrl), "PUT", content);
        }

        /// <summary>Posts a page back with its hidden fields, as a browser does; returns the answer and where it went.</summary>
        public static string PostBack(string path, string html, NameValueCollection fields, out string location)
        {
            var form = new NameValueCollection();
            // Only hidden inputs written in the order type, name, id, value are matched; values
            // are HTML-decoded because they arrive attribute-encoded.
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // If a field already came from a hidden input, NameValueCollection keeps both, and
            // form[k] then joins them with a comma.
            form.Add(fields);
            var request = (HttpWebRequest)WebRequest.Create(Url + path);
            request.Method = "POST";
            // Redirects are left unfollowed so Location can be returned; a non-redirect answer
            // leaves it null.
            request.AllowAutoRedirect = false;
            request.ContentType = "application/x-www-form-urlencoded";
            // Only values are percent-escaped; keys are sent as they stand.
            byte[] body = Encoding.UTF8.GetBytes(string.Join("&", form.AllKeys.Select(k => k + "=" + Uri.EscapeDataString(form[k]))));
            using (var stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                location = response.Headers["Location"];
                return new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
            }
        }

        public static object Sql(string sql, params object[] values)
        {
            // A new connection per call means no state is kept between queries.
            using (var connection = new SQLiteConnection("data source=" + Path.Combine(DataFolder, "SharePointScan.db")))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                // Values bind to @p0, @p1 and so on in order.
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                // This returns the first column of the first row: DBNull for a SQL null, and a
                // long for count(*).
                return command.ExecuteScalar();
            }
        }

        /// <summary>An image with Russian and English words.</summary>
        public static byte[] WordsImage()
        {
            // This draws a 900×220 white PNG with one Russian and one English line in black at y
            // 40 and y 120.
            using (var bitmap = new System.Drawing.Bitmap(900, 220))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (var font = new System.Drawing.Font("DejaVu Sans", 32))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(System.Drawing.Color.White);
                graphics.DrawString("Договор поставки", font, System.Drawing.Brushes.Black, 30, 40);
                graphics.DrawString("Invoice number", font, System.Drawing.Brushes.Black, 30, 120);
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
