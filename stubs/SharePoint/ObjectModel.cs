// Stand-in for SharePoint's server object model (Microsoft.SharePoint): the members that the server
// solution calls, over the site kept by SiteStore.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// Object-model handles over the one site held by SiteStore. SPSite, SPWeb, list collections
    /// and lists are fresh lightweight objects. SPList looks its data up by Guid in SiteStore.State
    /// on every access, so handles see writes made by another process. Writes reach disk through
    /// SiteStore.Save or SaveItem, which persist the whole state. SPListItem buffers indexer writes
    /// until Update, which hands them to SaveItem and so fires the list's item receivers.
    /// </summary>
    public class SPException : Exception
    {
        public SPException(string message) : base(message) { }
    }

    public enum SPListTemplateType { GenericList = 100, DocumentLibrary = 101 }
    public enum SPFieldType { Text = 2, Note = 3, Choice = 6 }
    public enum SPEventReceiverType { ItemAdded = 10001, ItemUpdated = 10002 }

    public class SPSite : IDisposable
    {
        public SPWeb OpenWeb() { return new SPWeb(); }
        public SPWeb RootWeb { get { return new SPWeb(); } }
        public string Url { get { return SiteStore.Url; } }

        /// <summary>An absolute URL for a server-relative one.</summary>
        public string MakeFullUrl(string strUrl)
        {
            return new Uri(new Uri(SiteStore.Url), strUrl).GetLeftPart(UriPartial.Authority) + strUrl;
        }

        /// <summary>
        /// Dispose does nothing in this stub, while the real SPSite holds unmanaged resources that
        /// Dispose releases.
        /// </summary>
        public void Dispose() { }
    }

    public class SPWeb : IDisposable
    {
        public string Url { get { return SiteStore.Url; } }
        public string ServerRelativeUrl { get { return SiteStore.ServerRelativeUrl; } }
        public SPListCollection Lists { get { return new SPListCollection(this); } }

        /// <summary>The list at this absolute or server-relative URL.</summary>
        public SPList GetList(string strUrl)
        {
            string path = strUrl.StartsWith("/") ? strUrl : new Uri(strUrl).AbsolutePath;
            ListData list = SiteStore.State.Lists.FirstOrDefault(l => string.Equals(SiteStore.RootFolderUrl(l), Uri.UnescapeDataString(path).TrimEnd('/'), StringComparison.OrdinalIgnoreCase));
            if (list == null) throw new FileNotFoundException("List does not exist: " + strUrl);
            return SPList.Open(this, list);
        }

        public void Dispose() { }
    }

    public class SPListCollection
    {
        private readonly SPWeb web;
        internal SPListCollection(SPWeb web) { this.web = web; }

        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            return SiteStore.AddList(title, description, templateType == SPListTemplateType.DocumentLibrary).Id;
        }

        public SPList this[Guid uniqueID]
        {
            get
            {
                ListData list = SiteStore.State.Lists.FirstOrDefault(l => l.Id == uniqueID);
                if (list == null) throw new SPException("List does not exist.");
                return SPList.Open(web, list);
            }
        }

        public SPList this[string title]
        {
            get
            {
                ListData list = SiteStore.State.Lists.FirstOrDefault(l => l.Title == title);
                if (list == null) throw new ArgumentException("List '" + title + "' does not exist at site with URL '" + web.Url + "'.");
                return SPList.Open(web, list);
            }
        }
    }

    public class SPList
    {
        private readonly Guid id;
        internal SPList(SPWeb web, Guid id) { ParentWeb = web; this.id = id; }

        internal static SPList Open(SPWeb web, ListData list)
        {
            return list.IsLibrary ? new SPDocumentLibrary(web, list.Id) : new SPList(web, list.Id);
        }

        internal ListData Data
        {
            get
            {
                ListData list = SiteStore.State.Lists.FirstOrDefault(l => l.Id == id);
                if (list == null) throw new SPException("List does not exist.");
                return list;
            }
        }

        public Guid ID { get { return id; } }
        public string Title { get { return Data.Title; } }
        public SPWeb ParentWeb { get; private set; }
        public SPFolder RootFolder { get { return new SPFolder(SiteStore.RootFolderUrl(Data)); } }
        public SPFieldCollection Fields { get { return new SPFieldCollection(this); } }
        public SPEventReceiverDefinitionCollection EventReceivers { get { return new SPEventReceiverDefinitionCollection(this); } }

        public SPListItem GetItemById(int id)
        {
            if (!Data.Items.Any(i => i["ID"] == id.ToString())) throw new ArgumentException("Item does not exist. It may have been deleted by another user.");
            return new SPListItem(this, id);
        }

        public void Update() { SiteStore.Save(); }

        public void Delete()
        {
            SiteStore.State.Lists.Remove(Data);
            SiteStore.Save();
        }
    }

    public class SPDocumentLibrary : SPList
    {
        internal SPDocumentLibrary(SPWeb web, Guid id) : base(web, id) { }
    }

    public class SPFolder
    {
        internal SPFolder(string url) { ServerRelativeUrl = url; }
        public string ServerRelativeUrl { get; private set; }
    }

    public class SPListItem
    {
        private readonly SPList list;
        private readonly Dictionary<string, string> changes = new Dictionary<string, string>();
        internal SPListItem(SPList list, int id) { this.list = list; ID = id; }

        public int ID { get; private set; }
        public SPList ParentList { get { return list; } }
        private Dictionary<string, string> Values { get { return list.Data.Items.First(i => i["ID"] == ID.ToString()); } }

        /// <summary>The item's URL relative to its web, e.g. "Documents/a.png".</summary>
        public string Url
        {
            get
            {
                string fileRef;
                return Values.TryGetValue("FileRef", out fileRef) ? fileRef.Substring(SiteStore.ServerRelativeUrl.Length + 1) : list.Data.Url + "/" + ID + "_.000";
            }
        }

        public object this[string fieldName]
        {
            // Every value comes back as a string or null in this stub, while the real indexer
            // returns typed values, such as an int for ID and a DateTime for Created.
            get
            {
                string value;
                string name = SiteStore.InternalName(list.Data, fieldName);
                return changes.TryGetValue(name, out value) || Values.TryGetValue(name, out value) ? value : null;
            }
            set { changes[SiteStore.InternalName(list.Data, fieldName)] = value == null ? null : Convert.ToString(value); }
        }

        public void Update()
        {
            SiteStore.SaveItem(list.Data, ID, new Dictionary<string, string>(changes));
            changes.Clear();
        }
    }

    public class SPFieldCollection
    {
        private readonly SPList list;
        internal SPFieldCollection(SPList list) { this.list = list; }

        /// <summary>Adds a field and returns its internal name.</summary>
        public string Add(string strDisplayName, SPFieldType type, bool bRequired)
        {
            if (ContainsField(strDisplayName)) throw new SPException("A duplicate field name \"" + strDisplayName + "\" was found.");
            var field = new FieldData { Title = strDisplayName, InternalName = SiteStore.EncodeFieldName(strDisplayName), Type = type };
            list.Data.Fields.Add(field);
            SiteStore.Save();
            return field.InternalName;
        }

        public SPField this[string strDisplayName]
        {
            get
            {
                FieldData field = SiteStore.FindField(list.Data, strDisplayName);
                if (field == null) throw new ArgumentException("Value does not fall within the expected range.");
                return field.Type == SPFieldType.Choice ? new SPFieldChoice(list, field) : new SPField(list, field);
            }
        }

        public bool ContainsField(string fieldName) { return SiteStore.FindField(list.Data, fieldName) != null; }

    }

    public class SPField
    {
        private readonly SPList list;
        protected readonly FieldData data;
        internal SPField(SPList list, FieldData data) { this.list = list; this.data = data; }

        public string InternalName { get { return data.InternalName; } }
        public string Title { get { return data.Title; } }
        public bool ShowInEditForm { get { return data.ShowInEditForm; } set { data.ShowInEditForm = value; } }
        public bool ShowInDisplayForm { get { return data.ShowInDisplayForm; } set { data.ShowInDisplayForm = value; } }
        public bool ShowInNewForm { get { return data.ShowInNewForm; } set { data.ShowInNewForm = value; } }
        public string DefaultValue { get { return data.DefaultValue; } set { data.DefaultValue = value; } }

        public void Update()
        {
            List<FieldData> fields = list.Data.Fields;
            fields[fields.FindIndex(f => f.InternalName == data.InternalName)] = data;
            SiteStore.Save();
        }
    }

    public class SPFieldChoice : SPField
    {
        internal SPFieldChoice(SPList list, FieldData data) : base(list, data)
        {
            Choices = new StringCollection();
            Choices.AddRange(data.Choices.ToArray());
        }

        public StringCollection Choices { get; private set; }

        public new void Update()
        {
            data.Choices = Choices.Cast<string>().ToList();
            base.Update();
        }
    }

    public class SPEventReceiverDefinitionCollection
    {
        private readonly SPList list;
        internal SPEventReceiverDefinitionCollection(SPList list) { this.list = list; }

        public int Count { get { return list.Data.Receivers.Count; } }

        public SPEventReceiverDefinition this[int index] { get { return new SPEventReceiverDefinition(list, list.Data.Receivers[index]); } }

        public void Add(SPEventReceiverType receiverType, string assembly, string className)
        {
            list.Data.Receivers.Add(new ReceiverData { Id = Guid.NewGuid(), Type = receiverType, Assembly = assembly, Class = className });
            SiteStore.Save();
        }
    }

    public class SPEventReceiverDefinition
    {
        private readonly SPList list;
        private readonly ReceiverData data;
        internal SPEventReceiverDefinition(SPList list, ReceiverData data) { this.list = list; this.data = data; }

        public string Class { get { return data.Class; } }
        public string Assembly { get { return data.Assembly; } }
        public SPEventReceiverType Type { get { return data.Type; } }

        public void Delete()
        {
            list.Data.Receivers.RemoveAll(r => r.Id == data.Id);
            SiteStore.Save();
        }
    }

    public abstract class SPItemEventReceiver
    {
        public virtual void ItemAdded(SPItemEventProperties properties) { }
        public virtual void ItemUpdated(SPItemEventProperties properties) { }
    }

    public class SPItemEventProperties
    {
        internal SPItemEventProperties(SPWeb web, SPListItem item, IDictionary<string, string> afterProperties)
        {
            Web = web;
            ListItem = item;
            AfterProperties = new SPItemEventDataCollection(afterProperties);
        }

        public SPWeb Web { get; private set; }
        public SPListItem ListItem { get; private set; }
        public SPList List { get { return ListItem.ParentList; } }
        public string ListTitle { get { return List.Title; } }
        public string WebUrl { get { return Web.Url; } }

        /// <summary>The fields that the change wrote, by internal name.</summary>
        public SPItemEventDataCollection AfterProperties { get; private set; }
    }

    public class SPItemEventDataCollection
    {
        private readonly IDictionary<string, string> values;
        internal SPItemEventDataCollection(IDictionary<string, string> values) { this.values = values; }

        public object this[string fieldName]
        {
            get { string value; return values.TryGetValue(fieldName, out value) ? value : null; }
        }
    }

    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties) { }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeatureReceiverProperties(SPFeature feature) { Feature = feature; }
        public SPFeature Feature { get; private set; }
    }

    public class SPFeature
    {
        public SPFeature(object parent) { Parent = parent; }
        public object Parent { get; private set; }
    }
}

namespace Microsoft.SharePoint.Utilities
{
    using System.Web;

    public enum SPRedirectFlags { Default = 0 }

    public static class SPUtility
    {
        public static string ConcatUrls(string firstPart, string secondPart)
        {
            return firstPart.TrimEnd('/') + "/" + secondPart.TrimStart('/');
        }

        public static bool Redirect(string url, SPRedirectFlags flags, HttpContext context)
        {
            // The flags argument is ignored and the method always returns true, while the real
            // method uses the flags to decide how the URL is handled.
            context.Response.Redirect(url, false);
            return true;
        }
    }

    public static class SPHttpUtility
    {
        /// <summary>Escapes a string for use between the quotes of a script string literal.</summary>
        public static string EcmaScriptStringLiteralEncode(string scriptLiteralToEncode)
        {
            return HttpUtility.JavaScriptStringEncode(scriptLiteralToEncode);
        }
    }
}

namespace Microsoft.SharePoint.Administration
{
    public enum TraceSeverity { None = 0, Unexpected = 10, Monitorable = 15, High = 20, Medium = 50, Verbose = 100 }
    public enum EventSeverity { None = 0, Error = 40, Warning = 50, Information = 80, Verbose = 100 }

    public class SPDiagnosticsCategory
    {
        /// <summary>
        /// Only the name is kept; the default trace and event severities are ignored, while the
        /// real category keeps them.
        /// </summary>
        public SPDiagnosticsCategory(string name, TraceSeverity traceDefault, EventSeverity eventDefault) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>The server's trace log is its standard error.</summary>
    public class SPDiagnosticsService
    {
        public static SPDiagnosticsService Local { get { return new SPDiagnosticsService(); } }

        /// <summary>
        /// The id is ignored, and lines go to standard error rather than to SharePoint's trace log.
        /// </summary>
        public void WriteTrace(uint id, SPDiagnosticsCategory category, TraceSeverity severity, string output, params object[] data)
        {
            Console.Error.WriteLine(category.Name + " [" + severity + "] " + string.Format(output, data));
        }
    }
}
