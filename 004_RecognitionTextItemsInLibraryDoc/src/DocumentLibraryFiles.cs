using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

using Microsoft.SharePoint.Client;

namespace RecognitionTextItemsInLibraryDocuments
{
    /// <summary>
    /// Finds, downloads and updates documents in a SharePoint document library, looking them up by
    /// their FileRef path.
    /// </summary>
    public class DocumentLibraryFiles
    {
        private const string ContentsOfDocument = "Содержание документа";

        /// <summary>
        /// Загрузка документа из списка типа Библиотека документов
        /// </summary>
        /// <param name="documentListName">Наименование документ библиотеки</param>
        /// <param name="documentName">Ссылка на документ</param>
        public Stream DownloadDocument(
            ClientContext clientContext,
            string documentListName,
            string documentName)
        {

            ListItem item = GetDocumentFromSP(
                                clientContext,
                                documentListName,
                                documentName
                            );

            if (item != null)
            {
                // OpenBinaryDirect downloads directly by server-relative path, which is why
                // FileRef is used rather than the file name.
                FileInformation fileInfo = Microsoft.SharePoint.Client.File.OpenBinaryDirect(
                                                    clientContext,
                                                    item["FileRef"].ToString());
                // The caller reads this stream and is responsible for it; null means no single
                // document matched.
                return fileInfo.Stream;
            }
            else
                return null;
        }
        /// <summary>
        /// Получение документа
        /// </summary>
        public ListItem GetDocumentFromSP(
            ClientContext clientContext,
            string documentListName,  
            string documentName
            )
        {

            ListItemCollection items = GetListItemCollectionFromSP(
                                            clientContext,
                                            documentListName,
                                            "FileRef",
                                            documentName,
                                            "Text",
                                            1);
            // Zero matches and more than one match are both treated as "not found"; with a row
            // limit of 1, only the single-match case can return an item.
            return (items != null && items.Count == 1) ? items[0] : null;
        }
        /// <summary>
        /// Обновление элемента в списке типа Библиотека документов
        /// </summary>
        /// <param name="libraryTitle">Наименование документ библиотеки</param>
        public void UpdateLibraryDocumentItem(
            string libraryTitle, 
            string fileRef, 
            ClientContext clientContext, 
            string text) 
        {
            
            ListItem item = GetDocumentFromSP(
                                clientContext,
                                libraryTitle,
                                fileRef);

            // item is null when the lookup did not find exactly one document.
            if (item == null)
                throw new FileNotFoundException();

            // The Cyrillic display name must be turned into its encoded internal name before it
            // can be used as a field key.
            item[EncodeFieldName(ContentsOfDocument)] = text;
            item.Update();
            // Nothing is sent to the server until ExecuteQuery, so a failure to write shows up
            // here.
            clientContext.ExecuteQuery();
        }
        /// <summary>
        /// Кодирование имени колонки
        /// </summary>
        /// <param name="fieldName">Имя колонки</param>
        /// <returns></returns>
        private string EncodeFieldName(string fieldName)
        {
            StringBuilder builder = new StringBuilder();

            foreach (char c in fieldName)
            {
                // Encoding.Unicode is UTF-16 little-endian, so each char yields two bytes with the
                // low byte first.
                byte[] charBytes = Encoding.Unicode.GetBytes(new[] { c });

                // High byte goes first to form the four hex digits of the code unit, e.g. 'A'
                // (0x0041) becomes "_x0041_"; this is how SharePoint encodes non-ASCII characters
                // in internal field names.
                builder.AppendFormat("_x{0:x2}{1:x2}_", charBytes[1], charBytes[0]);

            }

            return builder.ToString();
        }
       /// <summary>
        /// Получить документ из списка
        /// </summary>
        /// <param name="name">Наименование столба</param>
        /// <param name="value">Значение для фильтрации документов</param>
        /// <param name="type">Тип значения для фильтрации документов</param>
        /// <returns>ListItemCollection</returns>
        private ListItemCollection GetListItemCollectionFromSP(
            ClientContext clientContext, 
            string documentListName,
            string name, 
            string value, 
            string type,
            int rowLimit)
        {
            ListItemCollection listItemCollection = null;
            List list = clientContext.Web.Lists.GetByTitle(documentListName);

            CamlQuery camlQuery = new CamlQuery();
            // RecursiveAll makes the query search documents inside folders as well, not only at
            // the library root.
            camlQuery.ViewXml =
              "<View Scope = 'RecursiveAll'>" +
                "<Query>" +
                    "<Where>" +
                        "<Eq>" +
                            "<FieldRef Name='" + name  + "'/>" +
                            "<Value Type='" + type + "'>" + System.Security.SecurityElement.Escape(value) +  "</Value>" +
                        "</Eq>" + 
                    "</Where>" +
                              
                    "<RowLimit>" + rowLimit.ToString() + "</RowLimit>" +
                "</Query>" +
              "</View>";

            listItemCollection = list.GetItems(camlQuery);
            clientContext.Load(list);
            clientContext.Load(listItemCollection);
            // One round trip loads both the list and the matching items; an unknown library title
            // fails here.
            clientContext.ExecuteQuery();

                return listItemCollection;
        }
    }
}
