// Stand-in for SharePoint's client object model (Microsoft.SharePoint.Client): the members that ScanApp
// and the recognizer call. Calls are queued until ExecuteQuery, which sends them over HTTP to the
// SharePoint stand-in's endpoint (_vti_bin/client.svc/ProcessQuery, JSON: see its ClientService) and
// fills the loaded objects; a server error comes back from ExecuteQuery as a ServerException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace Microsoft.SharePoint.Client
{
    public enum ClientAuthenticationMode { Default, FormsAuthentication, Anonymous }

    public class ClientContext : IDisposable
    {
        private readonly List<KeyValuePair<Dictionary<string, object>, Action<object>>> pending = new List<KeyValuePair<Dictionary<string, object>, Action<object>>>();

        public ClientContext(string webFullUrl)
        {
            Url = webFullUrl.TrimEnd('/');
            Web = new Web(this);
            Site = new Site(Web);
        }

        public string Url { get; private set; }
        public Web Web { get; private set; }
        public Site Site { get; private set; }
        public ICredentials Credentials { get; set; }
        /// <summary>
        /// This stub ignores the mode, unlike the real client, which signs in by forms or
        /// anonymously according to it.
        /// </summary>
        public ClientAuthenticationMode AuthenticationMode { get; set; }
        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals)
        {
            var loadable = clientObject as ClientObject;
            if (loadable != null) loadable.Load();
        }

        /// <summary>Queues an operation; its result is handed to onResult by ExecuteQuery. Returns its index.</summary>
        internal int Queue(Dictionary<string, object> operation, Action<object> onResult)
        {
            pending.Add(new KeyValuePair<Dictionary<string, object>, Action<object>>(operation, onResult));
            return pending.Count - 1;
        }

        public void ExecuteQuery()
        {
            var batch = pending.ToArray();
            pending.Clear();
            if (batch.Length == 0) return;
            var json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            var operations = new ArrayList();
            foreach (var op in batch) operations.Add(op.Key);
            HttpWebRequest request = CreateRequest(Url + "/_vti_bin/client.svc/ProcessQuery", "POST");
            byte[] body = Encoding.UTF8.GetBytes(json.Serialize(operations));
            request.ContentType = "application/json";
            using (Stream stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            Dictionary<string, object> answer;
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                    answer = json.Deserialize<Dictionary<string, object>>(new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd());
            }
            catch (WebException e)
            {
                var response = e.Response as HttpWebResponse;
                if (response == null || response.StatusCode != HttpStatusCode.InternalServerError) throw;
                var error = json.Deserialize<Dictionary<string, object>>(new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd());
                // Every server error becomes a plain ServerException here. The real client throws
                // ServerUnauthorizedAccessException when access is denied.
                throw new ServerException((string)error["error"]);
            }
            var results = (ArrayList)answer["results"];
            for (int i = 0; i < batch.Length; i++)
                if (batch[i].Value != null) batch[i].Value(results[i]);
        }

        /// <summary>A request with this context's sign-in, raised through ExecutingWebRequest.</summary>
        internal HttpWebRequest CreateRequest(string url, string method)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            if (Credentials != null)
            {
                // A user name and password sign in as DOMAIN\user; credentials without a user name
                // (Windows logon, which Linux has not) are refused by the server with 401.
                NetworkCredential credential = Credentials.GetCredential(request.RequestUri, "NTLM");
                // The real client authenticates with NTLM or Kerberos and never sends the password
                // as Basic.
                request.Headers["Authorization"] = credential != null && !string.IsNullOrEmpty(credential.UserName)
                    ? "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes((string.IsNullOrEmpty(credential.Domain) ? "" : credential.Domain + "\\") + credential.UserName + ":" + credential.Password))
                    : "NTLM";
            }
            if (ExecutingWebRequest != null) ExecutingWebRequest(this, new WebRequestEventArgs(new WebRequestExecutor(request)));
            return request;
        }

        public void Dispose() { }
    }

    public class WebRequestExecutor
    {
        internal WebRequestExecutor(HttpWebRequest request) { WebRequest = request; }
        public HttpWebRequest WebRequest { get; private set; }
    }

    public class WebRequestEventArgs : EventArgs
    {
        public WebRequestEventArgs(WebRequestExecutor executor) { WebRequestExecutor = executor; }
        public WebRequestExecutor WebRequestExecutor { get; private set; }
    }

    public class ServerException : Exception
    {
        public ServerException(string message) : base(message) { }
    }

    public class ServerUnauthorizedAccessException : ServerException
    {
        public ServerUnauthorizedAccessException(string message) : base(message) { }
    }

    public abstract class ClientObject
    {
        protected ClientObject(ClientContext context) { Context = context; }
        public ClientContext Context { get; private set; }
        internal virtual void Load() { }
    }

    public class Site : ClientObject
    {
        internal Site(Web web) : base(web.Context) { RootWeb = web; }
        public Web RootWeb { get; private set; }
    }

    public class Web : ClientObject
    {
        internal Web(ClientContext context) : base(context)
        {
            Lists = new ListCollection(context);
            CurrentUser = new User(context);
        }

        public ListCollection Lists { get; private set; }
        public User CurrentUser { get; private set; }
    }

    public class User : ClientObject
    {
        internal User(ClientContext context) : base(context) { }
        public int Id { get; private set; }

        internal override void Load()
        {
            Context.Queue(new Dictionary<string, object> { { "op", "user" } }, r => Id = (int)((Dictionary<string, object>)r)["Id"]);
        }
    }

    public class ListCollection : ClientObject
    {
        internal ListCollection(ClientContext context) : base(context) { }
        public List GetByTitle(string title) { return new List(Context, new Dictionary<string, object> { { "title", title } }); }
        public List GetById(Guid id) { return new List(Context, new Dictionary<string, object> { { "id", id.ToString() } }); }
    }

    public class List : ClientObject
    {
        internal readonly Dictionary<string, object> Reference;

        internal List(ClientContext context, Dictionary<string, object> reference) : base(context)
        {
            Reference = reference;
            RootFolder = new Folder(this);
        }

        public Folder RootFolder { get; private set; }

        public ListItemCollection GetItems(CamlQuery query) { return new ListItemCollection(this, query); }

        public ListItem GetItemById(int id) { return new ListItem(this, id); }
    }

    public class CamlQuery
    {
        public string ViewXml { get; set; }
    }

    public class ListItemCollection : ClientObject, IEnumerable<ListItem>
    {
        private readonly List list;
        private readonly CamlQuery query;
        private readonly List<ListItem> items = new List<ListItem>();

        internal ListItemCollection(List list, CamlQuery query) : base(list.Context)
        {
            this.list = list;
            this.query = query;
        }

        /// <summary>
        /// Before ExecuteQuery fills it, the collection reads as empty here, while the real
        /// collection throws because it is not initialized.
        /// </summary>
        public int Count { get { return items.Count; } }
        public ListItem this[int index] { get { return items[index]; } }
        public IEnumerator<ListItem> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void Load()
        {
            Context.Queue(new Dictionary<string, object> { { "op", "items" }, { "list", list.Reference }, { "caml", query.ViewXml } }, r =>
            {
                items.Clear();
                foreach (Dictionary<string, object> values in (ArrayList)r) items.Add(new ListItem(list, values));
            });
        }
    }

    public class ListItem : ClientObject
    {
        private readonly List list;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
        private int addedBy = -1;

        internal ListItem(List list, int id) : base(list.Context)
        {
            this.list = list;
            Id = id;
        }

        internal ListItem(List list, Dictionary<string, object> values) : this(list, int.Parse((string)values["ID"]))
        {
            this.values = values;
        }

        /// <summary>The item of a file that an earlier operation of the same batch adds.</summary>
        internal ListItem(List list, int addOperation, bool added) : this(list, 0) { addedBy = addOperation; }

        public int Id { get; internal set; }

        public object this[string fieldName]
        {
            // A field that was never loaded gives null in this stub, unlike the real client, which
            // throws.
            get { object value; return changes.TryGetValue(fieldName, out value) || values.TryGetValue(fieldName, out value) ? value : null; }
            set { changes[fieldName] = value; }
        }

        public void Update()
        {
            var op = new Dictionary<string, object> { { "op", "update" }, { "list", list.Reference }, { "values", new Dictionary<string, object>(changes) } };
            if (addedBy >= 0 && Id == 0) op["ref"] = addedBy;
            else op["id"] = Id;
            Context.Queue(op, null);
            foreach (var change in changes) values[change.Key] = change.Value;
            changes.Clear();
        }
    }

    public class Folder : ClientObject
    {
        internal Folder(List list) : base(list.Context) { Files = new FileCollection(list); }
        public FileCollection Files { get; private set; }
    }

    public class FileCreationInformation
    {
        public byte[] Content { get; set; }
        public bool Overwrite { get; set; }
        public string Url { get; set; }
    }

    public class FileCollection : ClientObject
    {
        private readonly List list;
        internal FileCollection(List list) : base(list.Context) { this.list = list; }

        /// <summary>Url: a file name (library root), a server-relative or an absolute URL.</summary>
        public File Add(FileCreationInformation parameters)
        {
            string url = parameters.Url;
            Uri absolute;
            if (Uri.TryCreate(url, UriKind.Absolute, out absolute) && absolute.Scheme.StartsWith("http"))
                url = Uri.UnescapeDataString(absolute.AbsolutePath);
            var file = new File();
            int index = Context.Queue(new Dictionary<string, object>
            {
                { "op", "add" }, { "list", list.Reference }, { "url", url },
                { "content", Convert.ToBase64String(parameters.Content) }, { "overwrite", parameters.Overwrite }
            }, r => file.ListItemAllFields.Id = int.Parse((string)((Dictionary<string, object>)r)["ID"]));
            file.ListItemAllFields = new ListItem(list, index, true);
            return file;
        }
    }

    public class File
    {
        public ListItem ListItemAllFields { get; internal set; }

        /// <summary>Downloads a file by its server-relative URL (an HTTP GET of that URL).</summary>
        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl)
        {
            string path = string.Join("/", Array.ConvertAll(serverRelativeUrl.Split('/'), Uri.EscapeDataString));
            HttpWebRequest request = context.CreateRequest(new Uri(context.Url).GetLeftPart(UriPartial.Authority) + path, "GET");
            var content = new MemoryStream();
            using (WebResponse response = request.GetResponse()) response.GetResponseStream().CopyTo(content);
            content.Position = 0;
            return new FileInformation(content);
        }
    }

    public class FileInformation
    {
        internal FileInformation(Stream stream) { Stream = stream; }
        public Stream Stream { get; private set; }
    }
}

namespace Microsoft.SharePoint.Client.Utilities
{
    public static class HttpUtility
    {
        /// <summary>Decodes a value that SharePoint URL-encoded as key=value pairs.</summary>
        public static string UrlKeyValueDecode(string keyOrValueToDecode)
        {
            return keyOrValueToDecode == null ? null : System.Web.HttpUtility.UrlDecode(keyOrValueToDecode);
        }
    }
}
