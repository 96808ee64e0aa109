// Stand-in for SharePoint (a host that can't be had): the site's lists, fields, items, event receiver
// registrations, users and library files, kept on disk in $SHAREPOINTSCAN_DATA/site so that the web
// server and the admin command see the same site.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// Holds the whole site as one SiteState serialized to state.json under Folder. State reloads
    /// the file whenever its write time differs from the last load or save, so the server and admin
    /// processes share changes. The write methods call Save, which rewrites the whole file.
    /// SaveItem handles new and changed items and library files: it stamps Author, Editor, Created
    /// and Modified, writes any content under files/&lt;list id&gt;/&lt;item id&gt;, then runs the
    /// matching item receivers.
    /// </summary>
    public class SiteState
    {
        public List<ListData> Lists = new List<ListData>();
        public Dictionary<string, int> Users = new Dictionary<string, int>();
    }

    public class ListData
    {
        public Guid Id;
        public string Title;
        public string Url;
        public string Description;
        public bool IsLibrary;
        public int LastItemId;
        public List<FieldData> Fields = new List<FieldData>();
        public List<ReceiverData> Receivers = new List<ReceiverData>();
        public List<Dictionary<string, string>> Items = new List<Dictionary<string, string>>();
    }

    public class FieldData
    {
        public string InternalName;
        public string Title;
        public SPFieldType Type;
        public List<string> Choices = new List<string>();
        public string DefaultValue;
        public bool ShowInEditForm = true, ShowInDisplayForm = true, ShowInNewForm = true;
    }

    public class ReceiverData
    {
        public Guid Id;
        public SPEventReceiverType Type;
        public string Assembly;
        public string Class;
    }

    public static class SiteStore
    {
        public const string SystemAccount = "SHAREPOINT\\system";
        [ThreadStatic] private static string currentUser;
        private static SiteState state;
        private static DateTime loaded;

        /// <summary>The site's absolute URL, e.g. http://127.0.0.1:8090/sites/scan.</summary>
        public static string Url { get; set; }

        public static string ServerRelativeUrl { get { return new Uri(Url).AbsolutePath.TrimEnd('/'); } }

        public static string Folder
        {
            get
            {
                string data = Environment.GetEnvironmentVariable("SHAREPOINTSCAN_DATA")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SharePointScan");
                return Path.Combine(data, "site");
            }
        }

        private static string StateFile { get { return Path.Combine(Folder, "state.json"); } }

        /// <summary>The user of this request or command ("DOMAIN\user"); the server's own account by default.</summary>
        public static string CurrentUser
        {
            get { return currentUser ?? SystemAccount; }
            set { currentUser = value; }
        }

        public static int UserId(string login)
        {
            int id;
            if (!State.Users.TryGetValue(login, out id))
            {
                State.Users[login] = id = login == SystemAccount ? 1073741823 : State.Users.Count + 1;
                Save();
            }
            return id;
        }

        /// <summary>The state, read again when another process has written it.</summary>
        public static SiteState State
        {
            get
            {
                DateTime written = File.Exists(StateFile) ? File.GetLastWriteTimeUtc(StateFile) : DateTime.MinValue;
                if (state == null || written != loaded)
                {
                    state = written == DateTime.MinValue ? NewSite() : new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Deserialize<SiteState>(File.ReadAllText(StateFile));
                    loaded = written;
                }
                return state;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(StateFile, new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(state));
            loaded = File.GetLastWriteTimeUtc(StateFile);
        }

        /// <summary>A new site has one document library, as a new team site does.</summary>
        private static SiteState NewSite()
        {
            state = new SiteState();
            AddList("Documents", "", true);
            return state;
        }

        public static ListData AddList(string title, string description, bool library)
        {
            if (State.Lists.Any(l => l.Title == title))
                throw new SPException("A list, survey, discussion board, or document library with the specified title already exists in this Web site.");
            var list = new ListData { Id = Guid.NewGuid(), Title = title, Description = description, IsLibrary = library, Url = library ? title : "Lists/" + title };
            list.Fields.Add(new FieldData { InternalName = "Title", Title = "Title", Type = SPFieldType.Text });
            state.Lists.Add(list);
            Save();
            return list;
        }

        /// <summary>SharePoint's internal field name: non-ASCII characters and spaces become _xhhhh_.</summary>
        public static string EncodeFieldName(string name)
        {
            var builder = new StringBuilder();
            foreach (char c in name)
            {
                if (c < 128 && char.IsLetterOrDigit(c) || c == '_') builder.Append(c);
                else builder.AppendFormat("_x{0:x4}_", (int)c);
            }
            return builder.ToString();
        }

        /// <summary>A field looked up by internal or display name, or null.</summary>
        public static FieldData FindField(ListData list, string name)
        {
            return list.Fields.FirstOrDefault(f => f.InternalName == name) ?? list.Fields.FirstOrDefault(f => f.Title == name);
        }

        /// <summary>A field's internal name, looked up by internal or display name (the name itself when unknown).</summary>
        public static string InternalName(ListData list, string name)
        {
            FieldData field = FindField(list, name);
            return field == null ? name : field.InternalName;
        }

        public static string RootFolderUrl(ListData list)
        {
            return ServerRelativeUrl + "/" + list.Url;
        }

        public static string FilePath(ListData list, string itemId)
        {
            return Path.Combine(Folder, "files", list.Id.ToString(), itemId);
        }

        /// <summary>The library item whose FileRef is this server-relative URL, or null.</summary>
        public static Dictionary<string, string> FindFile(string fileRef, out ListData list)
        {
            foreach (ListData l in State.Lists.Where(l => l.IsLibrary))
            {
                var item = l.Items.FirstOrDefault(i => string.Equals(i["FileRef"], fileRef, StringComparison.OrdinalIgnoreCase));
                if (item != null) { list = l; return item; }
            }
            list = null;
            return null;
        }

        /// <summary>Stores a file into the library whose root holds it (new item or overwrite); null when no library does.</summary>
        public static Dictionary<string, string> PutFile(string fileRef, byte[] content, bool overwrite = true)
        {
            ListData list;
            var item = FindFile(fileRef, out list);
            if (item != null && !overwrite)
                throw new SPException("A file with the name " + fileRef + " already exists.");
            list = list ?? State.Lists.FirstOrDefault(l => l.IsLibrary && fileRef.StartsWith(RootFolderUrl(l) + "/", StringComparison.OrdinalIgnoreCase));
            if (list == null) return null;
            var values = new Dictionary<string, string> { { "FileRef", fileRef }, { "FileLeafRef", fileRef.Substring(fileRef.LastIndexOf('/') + 1) } };
            item = SaveItem(list, item == null ? 0 : int.Parse(item["ID"]), values, content);
            return item;
        }

        /// <summary>Adds (id 0) or updates an item, then fires the item event receivers of its list.</summary>
        public static Dictionary<string, string> SaveItem(ListData list, int id, IDictionary<string, string> values, byte[] content = null)
        {
            var item = list.Items.FirstOrDefault(i => i["ID"] == id.ToString());
            if (id != 0 && item == null)
                throw new ArgumentException("Item does not exist. It may have been deleted by another user.");
            bool added = item == null;
            if (added)
            {
                id = ++list.LastItemId;
                // Author and Editor hold only the numeric user id, while the real fields hold a
                // lookup value that also carries the user's name.
                item = new Dictionary<string, string> { { "ID", id.ToString() }, { "Author", UserId(CurrentUser).ToString() }, { "Created", DateTime.Now.ToString("s") } };
                foreach (FieldData field in list.Fields.Where(f => f.DefaultValue != null))
                    item[field.InternalName] = field.DefaultValue;
                list.Items.Add(item);
            }
            foreach (var value in values) item[value.Key] = value.Value;
            item["Modified"] = DateTime.Now.ToString("s");
            item["Editor"] = UserId(CurrentUser).ToString();
            if (content != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath(list, item["ID"])));
                File.WriteAllBytes(FilePath(list, item["ID"]), content);
            }
            Save();
            // Receivers run synchronously on the saving thread after Save, with the written values
            // as AfterProperties, while the real after-events run asynchronously by default.
            FireReceivers(list, item, values, added ? SPEventReceiverType.ItemAdded : SPEventReceiverType.ItemUpdated);
            return item;
        }

        private static void FireReceivers(ListData list, Dictionary<string, string> item, IDictionary<string, string> values, SPEventReceiverType type)
        {
            foreach (ReceiverData receiver in list.Receivers.Where(r => r.Type == type).ToArray())
            {
                var instance = (SPItemEventReceiver)Activator.CreateInstance(Type.GetType(receiver.Class + ", " + receiver.Assembly, true));
                var web = new SPWeb();
                var properties = new SPItemEventProperties(web, new SPList(web, list.Id).GetItemById(int.Parse(item["ID"])), values);
                if (type == SPEventReceiverType.ItemAdded) instance.ItemAdded(properties);
                else instance.ItemUpdated(properties);
            }
        }
    }
}
