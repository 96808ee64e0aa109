using Microsoft.SharePoint;
using SharePointScan.Layouts.SharePointScan;

namespace SharePointScan
{
    /// <summary>
    /// Распознавание текста в графических документах: ставит в очередь распознавания файлы,
    /// добавленные или измененные в библиотеке
    /// </summary>
    public class SharePointScanEventReceiver : SPItemEventReceiver
    {
        private const string ContentsOfDocument = "Содержание документа";

        public override void ItemAdded(SPItemEventProperties properties)
        {
            QueueFile(properties);
        }

        public override void ItemUpdated(SPItemEventProperties properties)
        {
            // The recognizer writing its result into the text column does not queue the file again.
            SPFieldCollection fields = properties.List.Fields;
            if (fields.ContainsField(ContentsOfDocument) && properties.AfterProperties[fields[ContentsOfDocument].InternalName] != null)
                return;
            QueueFile(properties);
        }

        private static void QueueFile(SPItemEventProperties properties)
        {
            RecognitionFilePage.RecognizeFile(properties.Web.Url, (string)properties.ListItem["FileRef"], properties.List.Title);
        }
    }
}
