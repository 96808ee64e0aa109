/*
 * Puts one document of a library into the recognition queue when the page loads. The list and item
 * ids come from the query string. The item's server-relative URL and the library title are passed
 * with the web URL to RecognizeFile, which stores or resets a RecognitionFile record keyed by web
 * URL and file path. A record with a null result is what the journal page lists as queued.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using SharePointScan.DAL;
using System;
using System.Linq;
using System.Web.UI.WebControls;
using Exception = SharePointScan.DAL.Exception;

namespace SharePointScan.Layouts.SharePointScan
{
    /// <summary>
    /// Класс, добавляющий файл в очередь распознавания
    /// </summary>
    public class RecognitionFilePage : LayoutsPageBase
    {
        protected PlaceHolder Placeholder1;
        protected Button BtnOk;
        protected Label Information;

        protected void Page_Load(object sender, EventArgs e)
        {
            Guid listId = new Guid(Request.QueryString["ListId"]);
            // Convert.ToInt32 gives 0 for a missing ItemId and throws for text that is not a
            // number; GetItemById then throws for an id that does not exist.
            int listItemId = Convert.ToInt32(Request.QueryString["ItemId"]);

            var currentList = (SPDocumentLibrary)Web.Lists[listId];
            var currentListItem = currentList.GetItemById(listItemId);
            // item.Url is relative to the web, so it is joined to the web's server-relative URL:
            // /sites/a plus Docs/scan.tif gives /sites/a/Docs/scan.tif, the form the journal's
            // FileRef match expects.
            string itemUrl = SPUtility.ConcatUrls(Web.ServerRelativeUrl, currentListItem.Url);

            // There is no postback check, so every load of this page, postbacks included, queues
            // the file again.
            RecognizeFile(Web.Url, itemUrl, currentList.Title);
        }

        /// <summary>
        /// Операция добавления файла в очередь распознавания
        /// </summary>
        /// <param name="webUrl">Адрес библиотеки</param>
        /// <param name="fileRef">Адрес файла</param>
        /// <param name="listTitle">Название библиотеки</param>
        internal static void RecognizeFile(string webUrl, string fileRef, string listTitle)
        {
            using (var model = new SharePointScanModelContainer())
            {
                // An existing record for the same web URL and file path is reused instead of
                // adding another; the first match is taken.
                var file = model.RecognitionFileSet.FirstOrDefault(item => item.WebUrl.Equals(webUrl) && item.FileRef.Equals(fileRef));

                if (null == file)
                {
                    file = new RecognitionFile()
                    {
                        FileRef = fileRef,
                        LibraryTitle = listTitle,
                        WebUrl = webUrl
                    };

                    model.AddToRecognitionFileSet(file);
                }
                else
                {
                    // Clearing the result, date and error returns a processed file to the queued
                    // state, so the journal lists it as waiting again.
                    file.RecognitionResult = null;
                    file.DateRecognition = null;
                    file.Exception = null;
                }
                
                // One SaveChanges writes either the insert or the reset.
                model.SaveChanges();
            }
        }
    }
}
