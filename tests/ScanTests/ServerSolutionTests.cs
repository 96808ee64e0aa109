/*
 * Exercises the deployed scan solution over HTTP, SQL and the object model through the shared
 * "site" fixture. The tests check that the feature's ScanTasks list survives deactivation and
 * reactivation. They check that the settings page attaches the receivers that queue uploads into
 * RecognitionFileSet, and that the recognition, journal, information and ActiveX pages render as
 * expected. All tests share one server and one database, so tests that touch the queue make their
 * own library to keep their rows apart. A null RecognitionResult marks a file as waiting.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.SharePoint;
using Xunit;

namespace ScanTests
{
    /// <summary>002: the feature, the event receiver and the five pages, as the stand-in server runs them.</summary>
    [Collection("site")]
    public class ServerSolutionTests
    {
        /// <summary>
        /// Application page prefix; each test appends a page name and query string to it.
        /// </summary>
        private const string Page = "/_layouts/SharePointScan/";

        [Fact]
        public void FeatureCreatesScanTasksAndDeactivationDeletesIt()
        {
            // The cast to SPFieldChoice gives access to Choices, which is compared in order with
            // the default expected to be the first choice.
            var status = (SPFieldChoice)Site.List("ScanTasks").Fields["TaskStatus"];
            Assert.Equal(new[] { "В очереди", "В работе", "Выполнена", "Ошибка" }, status.Choices.Cast<string>());
            Assert.Equal("В очереди", status.DefaultValue);
            Assert.True(Site.List("ScanTasks").Fields.ContainsField("Body") && Site.List("ScanTasks").Fields.ContainsField("ErrorDescription"));

            // Deactivation deletes the list, so the title lookup throws; reactivating must rebuild
            // the list with the same default.
            Site.Admin("deactivate", Site.Feature);
            Assert.Throws<ArgumentException>(() => Site.List("ScanTasks"));
            Site.Admin("activate", Site.Feature);
            Assert.Equal("В очереди", Site.List("ScanTasks").Fields["TaskStatus"].DefaultValue);
        }

        [Fact]
        public void SettingsSwitchTheReceiverThatQueuesUploadedFiles()
        {
            SPList library = Site.NewLibrary();
            string settings = Page + "Settings.aspx?List=" + library.ID;
            string html = Site.Get(settings);
            // Renderers may emit checked="checked" or bare checked, so both forms are reduced to
            // the bare one before matching.
            Assert.Contains("id=\"radScanNo\" type=\"radio\" name=\"Scan\" value=\"radScanNo\" checked", html.Replace("checked=\"checked\"", "checked"));
            string location;
            // PostBack resends the hidden fields from html along with the chosen radio value and
            // the save button.
            string saved = Site.PostBack(settings, html, new NameValueCollection { { "Scan", "radScanYes" }, { "btnSave", "ОК" } }, out location);
            Assert.Contains("InformationPage.aspx?List=" + library.ID + "&IsRecognized=True", saved.Replace("\\u0026", "&"));
            // Enabling attaches exactly two receivers, ItemAdded then ItemUpdated, read by index
            // in that order.
            Assert.Equal(new[] { SPEventReceiverType.ItemAdded, SPEventReceiverType.ItemUpdated }, Enumerable.Range(0, library.EventReceivers.Count).Select(i => library.EventReceivers[i].Type).ToArray());
            Assert.False(library.Fields["Содержание документа"].ShowInEditForm);
            // A fresh GET shows that the choice was stored, not just echoed from the postback.
            Assert.Contains("value=\"radScanYes\" checked", Site.Get(settings).Replace("checked=\"checked\"", "checked"));

            // An upload queues the file; the recognizer writing its text does not queue it again.
            string fileRef = library.RootFolder.ServerRelativeUrl + "/Скан 1.png";
            // The PUT upload fires ItemAdded, which should insert a waiting row carrying the site
            // URL.
            Site.Put(fileRef, Site.WordsImage());
            Assert.Equal(Site.Url, Site.Sql("select WebUrl from RecognitionFileSet where FileRef = @p0 and RecognitionResult is null", fileRef));
            // The row is marked done so the next step can prove that an item update leaves it
            // alone.
            Site.Sql("update RecognitionFileSet set RecognitionResult = 1 where FileRef = @p0", fileRef);
            using (var context = new Microsoft.SharePoint.Client.ClientContext(Site.Url))
            {
                var item = context.Web.Lists.GetByTitle(library.Title).GetItemById(1);
                // The recognizer's text write is made through the client object model, which fires
                // ItemUpdated.
                item[library.Fields["Содержание документа"].InternalName] = "text";
                item.Update();
                context.ExecuteQuery();
            }
            Assert.Equal(true, Site.Sql("select RecognitionResult from RecognitionFileSet where FileRef = @p0", fileRef));
            Site.Put(fileRef, Site.WordsImage());
            // Uploading the same file again resets its existing row to waiting.
            Assert.Equal(DBNull.Value, Site.Sql("select RecognitionResult from RecognitionFileSet where FileRef = @p0", fileRef));

            html = Site.Get(settings);
            // The same html is reused for both posts, so both carry the hidden fields from that
            // one GET.
            Site.PostBack(settings, html, new NameValueCollection { { "Scan", "radScanNo" }, { "btnSave", "ОК" } }, out location);
            Assert.Equal(0, library.EventReceivers.Count);
            Site.PostBack(settings, html, new NameValueCollection { { "Scan", "radScanNo" }, { "btnCancel", "Отмена" } }, out location);
            // PostBack does not follow redirects, so the Location header shows where Cancel sends
            // the browser.
            Assert.Equal(Site.Url + "/_layouts/listedit.aspx?List=" + library.ID, location);
        }

        [Fact]
        public void RecognitionFilePageQueuesAFileAndResetsAProcessedOne()
        {
            SPList library = Site.NewLibrary();
            // The space in the name checks that FileRef is stored in unescaped form.
            string fileRef = library.RootFolder.ServerRelativeUrl + "/a b.png";
            Site.Put(fileRef, Site.WordsImage());
            string page = Page + "RecognitionFilePage.aspx?ListId=" + library.ID + "&ItemId=1";
            // Only opening the page for item 1 queues the file, since the row is checked right
            // after.
            Site.Get(page);
            Assert.Equal(library.Title, Site.Sql("select LibraryTitle from RecognitionFileSet where FileRef = @p0 and WebUrl = @p1 and RecognitionResult is null", fileRef, Site.Url));

            Site.Sql("update RecognitionFileSet set RecognitionResult = 0, DateRecognition = '2026-01-01 00:00:00', Exception_Id = 1 where FileRef = @p0", fileRef);
            Site.Get(page);
            // A count of exactly 1 shows the processed row was reset in place, with result, date
            // and exception cleared, rather than duplicated.
            Assert.Equal(1L, Site.Sql("select count(*) from RecognitionFileSet where FileRef = @p0 and RecognitionResult is null and DateRecognition is null and Exception_Id is null", fileRef));
        }

        [Fact]
        public void JournalListsRecognizedFilesNewestFirstAndQueuedFiles()
        {
            SPList library = Site.NewLibrary();
            string root = library.RootFolder.ServerRelativeUrl;
            // Three rows are seeded: an older success (1), a newer failure (0, Exception_Id 2) and
            // a queued row with nulls.
            foreach (var row in new[] { new object[] { "/old.png", 1, "2026-01-01 10:00:00", null }, new object[] { "/new.png", 0, "2026-02-01 10:00:00", 2 }, new object[] { "/wait.png", null, null, null } })
                Site.Sql("insert into RecognitionFileSet (WebUrl, FileRef, LibraryTitle, RecognitionResult, DateRecognition, Exception_Id) values (@p0, @p1, @p2, @p3, @p4, @p5)", Site.Url, root + row[0], library.Title, row[1], row[2], row[3]);

            string recognized = Site.Get(Page + "JournalOfRecognition.aspx?List=" + library.ID + "&IsRecognitionFile=true");
            int failed = recognized.IndexOf(root + "/new.png"), succeeded = recognized.IndexOf(root + "/old.png");
            // Failure before success shows newest-first ordering, and failed > 0 shows it was
            // found; the page is passed as the failure message.
            Assert.True(failed > 0 && succeeded > failed, recognized);
            Assert.Contains("Ошибка распознавания:The file is not image one", recognized);
            Assert.Contains("Распознан успешно", recognized);
            Assert.DoesNotContain("wait.png", recognized);

            // With IsRecognitionFile=false, only rows with a null result are listed.
            string queued = Site.Get(Page + "JournalOfRecognition.aspx?List=" + library.ID + "&IsRecognitionFile=false");
            Assert.Contains(root + "/wait.png", queued);
            Assert.DoesNotContain("new.png", queued);
        }

        [Fact]
        public void InformationAndActiveXPages()
        {
            Guid list = Site.List("Documents").ID;
            string information = Page + "InformationPage.aspx?List=" + list + "&IsRecognized=";
            Assert.Contains("Распознавание текста в графических документах включено", Site.Get(information + "True"));
            string html = Site.Get(information + "False");
            Assert.Contains("Распознавание текста в графических документах выключено", html);
            string location;
            // Pressing OK renders a script variable that holds the listedit address for the list.
            Assert.Contains("var urlListEdit = [\"" + Site.Url + "/_layouts/listedit.aspx?List=" + list + "\"][0]", Site.PostBack(information + "False", html, new NameValueCollection { { "BtnOk", "ОК" } }, out location).Replace("\\u0026", "&"));

            // RootFolder is passed as the literal text null, and the IE value picks the page
            // variant.
            string activeX = Page + "ActiveXPage.aspx?SiteUrl=" + Uri.EscapeDataString(Site.Url) + "&ListId=" + list + "&RootFolder=null&IE=";
            // With IE=8, the page calls ActiveXObject directly and offers no install button.
            string run = Site.Get(activeX + "8");
            Assert.Contains("ActiveXObject", run);
            Assert.DoesNotContain("BtnOk", run);
            Assert.Contains("var siteUrl = \"" + Site.Url + "\"", run);
            html = Site.Get(activeX + "7");
            Assert.DoesNotContain("ActiveXObject", html);
            // With IE=7, the install button answers with the setup page, which still has no
            // ActiveXObject call.
            string setup = Site.PostBack(activeX + "7", html, new NameValueCollection { { "BtnOk", "Установить" } }, out location);
            Assert.Contains("ScanAppSetup", setup);
            Assert.Contains("Устанавливается ActiveX компонент", setup);
            Assert.DoesNotContain("ActiveXObject", setup);
        }
    }
}
