// Stand-in for SharePoint's client object model endpoint: runs the operations that the client stand-in
// (Microsoft.SharePoint.Client) queued until ExecuteQuery, in order, against the server object model, so
// that item event receivers fire on the server. Wire format (JSON, this stand-in's own):
//   request  [{"op":"user"}, {"op":"items","list":L,"caml":"<View>…"}, {"op":"add","list":L,"url":U,"content":base64,"overwrite":b},
//             {"op":"update","list":L,"id":n | "ref":k,"values":{…}}]   with L = {"title":…} or {"id":guid}
//   response {"results":[…]}  or, on error, HTTP 500 with {"error":message}
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Hosting
{
    public static class ClientService
    {
        public static bool Process(string request, out string answer)
        {
            var json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            var results = new List<object>();
            try
            {
                foreach (Dictionary<string, object> op in json.Deserialize<ArrayList>(request))
                    results.Add(Run(op, results));
                answer = json.Serialize(new Dictionary<string, object> { { "results", results } });
                return true;
            }
            catch (Exception e)
            {
                answer = json.Serialize(new Dictionary<string, object> { { "error", e.Message } });
                return false;
            }
        }

        private static object Run(Dictionary<string, object> op, List<object> results)
        {
            switch ((string)op["op"])
            {
                case "user":
                    return new Dictionary<string, object> { { "Id", SiteStore.UserId(SiteStore.CurrentUser) }, { "LoginName", SiteStore.CurrentUser } };
                case "items":
                    return Query(List(op).Data, (string)op["caml"]);
                case "add":
                    {
                        ListData list = List(op).Data;
                        string url = (string)op["url"];
                        string fileRef = url.StartsWith("/") ? url : SiteStore.RootFolderUrl(list) + "/" + url;
                        if (!fileRef.StartsWith(SiteStore.RootFolderUrl(list) + "/", StringComparison.OrdinalIgnoreCase))
                            throw new ArgumentException("The file " + fileRef + " is not in the library " + list.Title + ".");
                        return SiteStore.PutFile(fileRef, Convert.FromBase64String((string)op["content"]), (bool)op["overwrite"]);
                    }
                case "update":
                    {
                        SPList list = List(op);
                        int id = op.ContainsKey("ref") ? int.Parse(((Dictionary<string, string>)results[(int)op["ref"]])["ID"]) : (int)op["id"];
                        SPListItem item = list.GetItemById(id);
                        foreach (var value in (Dictionary<string, object>)op["values"]) item[value.Key] = value.Value;
                        item.Update();
                        return null;
                    }
                default:
                    throw new NotSupportedException((string)op["op"]);
            }
        }

        private static SPList List(Dictionary<string, object> op)
        {
            var list = (Dictionary<string, object>)op["list"];
            var web = new SPWeb();
            return list.ContainsKey("id") ? web.Lists[new Guid((string)list["id"])] : web.Lists[(string)list["title"]];
        }

        /// <summary>CAML: Where/Eq on a field (LookupId for users), OrderBy, RowLimit; every folder is searched.</summary>
        private static List<Dictionary<string, string>> Query(ListData list, string viewXml)
        {
            XElement view = XElement.Parse(viewXml);
            IEnumerable<Dictionary<string, string>> items = list.Items;
            // Every Eq narrows the items, whatever And or Or encloses it, and other comparison
            // elements are ignored. In SharePoint, Or matches either branch, and Neq, Lt and the
            // others filter as well.
            foreach (XElement eq in view.Descendants("Eq"))
            {
                XElement fieldRef = eq.Element("FieldRef");
                string field = SiteStore.InternalName(list, (string)fieldRef.Attribute("Name"));
                string value = eq.Element("Value").Value;
                items = items.Where(i => i.ContainsKey(field) && i[field] == value);
            }
            // Only the first OrderBy field counts, unlike SharePoint, which sorts by each listed
            // field in turn.
            XElement orderBy = view.Descendants("OrderBy").Elements("FieldRef").FirstOrDefault();
            if (orderBy != null)
            {
                string field = (string)orderBy.Attribute("Name");
                Func<Dictionary<string, string>, IComparable> key = i =>
                {
                    string v;
                    double number;
                    i.TryGetValue(field, out v);
                    return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (IComparable)number : v ?? "";
                };
                items = string.Equals((string)orderBy.Attribute("Ascending"), "False", StringComparison.OrdinalIgnoreCase) ? items.OrderByDescending(key) : items.OrderBy(key);
            }
            XElement rowLimit = view.Descendants("RowLimit").FirstOrDefault();
            if (rowLimit != null) items = items.Take(int.Parse(rowLimit.Value.Trim()));
            return items.ToList();
        }
    }
}
