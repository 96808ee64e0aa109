/*
 * Fills a journal page with the recognition state of the documents in one document library, read
 * from the recognition records database. The List query value names the library. IsRecognitionFile
 * picks which of two list views is bound: processed documents with their outcome, or documents
 * still waiting in the queue. Records are matched to the library by web URL and by a FileRef
 * containing the library's root folder path. Each view shows at most 100 rows, and binding happens
 * only on the first request.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using SharePointScan.DAL;
using System;
using System.Linq;
using System.Web.UI.WebControls;

namespace SharePointScan.Layouts.SharePointScan
{
    /// <summary>
    /// Класс, заполняющий информацию на странице JournalOfRecognition.aspx
    /// </summary>
    public class JournalOfRecognition : LayoutsPageBase
    {
        /// <summary>
        /// Row cap shared by both queries.
        /// </summary>
        private const int CountElementsInJournalRecognition = 100;
        protected ListView JournalRecognition;
        protected ListView JournalNotRecognition;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The list views are bound only on first load; on postback they rebuild their rows
            // from view state.
            if (Page.IsPostBack)
                return;

            // A missing value converts to false, so the queue view is shown; a value other than
            // true or false throws.
            bool isRecognitionFile = Convert.ToBoolean(Request.QueryString["IsRecognitionFile"]);
            SetJournalRecognition(isRecognitionFile);
        }

        /// <summary>
        /// Заполнить информацию о документах
        /// </summary>
        /// <param name="isRecognitionFile">Флаг, все ли документы распознаны</param>
        private void SetJournalRecognition(bool isRecognitionFile)
        {
            using (var model = new SharePointScanModelContainer())
            {
                // new Guid throws if List is missing or not a GUID, and the cast throws if the
                // list is not a document library.
                var listId = new Guid(Request.QueryString["List"]);
                var currentList = (SPDocumentLibrary)Web.Lists[listId];
                string webUrl = currentList.ParentWeb.Url;
                // The trailing slash keeps the Contains match inside this library: with root /Docs
                // the pattern /Docs/ is not found in /Docs2/scan.tif.
                string fileRef = currentList.RootFolder.ServerRelativeUrl + "/";

                // Both queries are deferred and run during DataBind, so binding has to happen
                // inside this using block, before the context is disposed.
                if (isRecognitionFile)
                    BindRecognitionDocuments(model, webUrl, fileRef);
                else
                    BindNotRecognitionDocuments(model, webUrl, fileRef);
            }
        }

        /// <summary>
        /// Загрузка уже распознанных документов в список
        /// </summary>
        /// <param name="model">Контекст БД</param>
        /// <param name="webUrl">Web адрес</param>
        /// <param name="fileRef">Адрес файла</param>
        private void BindRecognitionDocuments(SharePointScanModelContainer model, string webUrl, string fileRef)
        {
            // A non-null RecognitionResult marks a processed record: true shows as success, false
            // as an error text joined with the related Exception's Message. Sorting by
            // DateRecognition before Take keeps the 100 newest rows.
            var dataSource = model.RecognitionFileSet
                .Where(e => e.WebUrl == webUrl && e.FileRef.Contains(fileRef) && e.RecognitionResult != null).Select(s =>
                    new
                    {
                        Date = s.DateRecognition,
                        s.FileRef,
                        Result = (true == s.RecognitionResult) ? "Распознан успешно" : "Ошибка распознавания:" + s.Exception.Message
                    }).OrderByDescending(s => s.Date).Take(CountElementsInJournalRecognition);

            JournalRecognition.DataSource = dataSource;
            JournalRecognition.DataBind();
            JournalRecognition.Visible = true;
        }


        /// <summary>
        /// Загрузка неработанных документов в список
        /// </summary>
        /// <param name="model">Контекст БД</param>
        /// <param name="webUrl">Web адрес</param>
        /// <param name="fileRef">Адрес файла</param>
        private void BindNotRecognitionDocuments(SharePointScanModelContainer model, string webUrl, string fileRef)
        {
            // A null RecognitionResult marks a record still waiting, the state RecognizeFile gives
            // to new and re-queued files. No ordering is applied, so which rows fall within the
            // 100 is left to the database.
            var dataSource = model.RecognitionFileSet.Where(e => e.WebUrl == webUrl && e.FileRef.Contains(fileRef) && e.RecognitionResult == null).Select(s => new
            {
                s.FileRef,
                Result = "Документ поставлен в очередь для распознавания"
            }).Take(CountElementsInJournalRecognition);

            JournalNotRecognition.DataSource = dataSource;
            JournalNotRecognition.DataBind();
            JournalNotRecognition.Visible = true;
        }
    }
}
