/*
 * Sets up and removes the storage for scan and recognition tasks when the feature is switched on
 * or off at site level. On activation it opens a web from the parent site and creates a generic
 * list named by ListUrlName. It then adds the list's columns: a TaskStatus choice field whose
 * default is the first status, plus two multi-line text fields, Body and ErrorDescription. On
 * deactivation it finds the list by its path under Lists and deletes it. Any failure there is
 * written to the diagnostics trace instead of being rethrown.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using System;
using System.Runtime.InteropServices;
using Exception = System.Exception;

namespace SharePointScan.Features.SharePointScanFeature
{
    [Guid("5f345cef-a551-4559-8ace-52c34337b601")]
    public class SharePointScanFeatureEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Used as both the title and the URL name when the list is created; deletion reaches the
        /// same list through the path Lists/ScanTasks.
        /// </summary>
        private const string ListUrlName = "ScanTasks";
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The parent is cast with as, so a parent that is not an SPSite gives null and OpenWeb
            // throws; the using block disposes the web once the list and its fields exist.
            using (SPWeb web = (properties.Feature.Parent as SPSite).OpenWeb())
            {
                var scanTasksList = CreateList(web, ListUrlName, SPListTemplateType.GenericList,
                    "Список содержит задачи на осуществление операций сканирования и распознавания. Заполняется автоматически");
                CreateFieldsInScanTasksList(scanTasksList);
            }
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            // Exceptions are caught and logged here, so a failed lookup or delete does not
            // propagate out of deactivation.
            try
            {
                using (SPWeb web = (properties.Feature.Parent as SPSite).OpenWeb())
                {
                    DeleteList(web, "Lists/ScanTasks");
                }
            }
            catch (Exception e)
            {
                WriteExceptionToLog(e);
            }
        }

        /// <summary>
        /// Создание полей в списке задач на сканирование
        /// </summary>
        /// <param name="scanTasksList">Список задач на сканирование</param>
        private void CreateFieldsInScanTasksList(SPList scanTasksList)
        {
            var listFields = scanTasksList.Fields;

            #region TaskStatus

            // Add returns the internal name of the new field, which is used to fetch it back as
            // SPFieldChoice so its choices can be edited; false leaves the field optional.
            string statusField = listFields.Add("TaskStatus", SPFieldType.Choice, false);
            var newStatusField = listFields[statusField] as SPFieldChoice;
            string[] statusChoices = { "В очереди", "В работе", "Выполнена", "Ошибка" };
            newStatusField.Choices.AddRange(statusChoices);
            // An item added without a status gets the first choice, the queued state.
            newStatusField.DefaultValue = statusChoices[0];
            // Update commits the choices and the default; edits on the field object are not saved
            // until it is called.
            newStatusField.Update();
            #endregion

            AddNoteField(listFields, "Body");
            AddNoteField(listFields, "ErrorDescription");
        }

        /// <summary>
        /// Добавить текстовое поле, что бы не было каталогов вложенности
        /// </summary>
        /// <param name="listFields">Список полей</param>
        /// <param name="fieldName">Имя поля</param>
        private static void AddNoteField(SPFieldCollection listFields, string fieldName)
        {
            string fieldId = listFields.Add(fieldName, SPFieldType.Note, false);
            SPField newField = listFields[fieldId];
            newField.Update();
        }

        /// <summary>
        /// Записать исключение в журнал
        /// </summary>
        /// <param name="ex">Исключение</param>
        private void WriteExceptionToLog(Exception ex)
        {
            SPDiagnosticsService diagnosticsService = SPDiagnosticsService.Local;
            // Writes a trace entry with id 0 under a custom category at Monitorable level; the
            // exception is the argument that fills {0} in the message.
            diagnosticsService.WriteTrace(
                0,
                new SPDiagnosticsCategory("TALDELIO. Модуль сканирования и распознавания", TraceSeverity.Monitorable, EventSeverity.Error),
                TraceSeverity.Monitorable,
                "An exception occurred: {0}",
                ex);
        }

        /// <summary>
        /// Создание спика
        /// </summary>
        /// <param name="web">Web сайт</param>
        /// <param name="listUrlName">Адрес списка</param>
        /// <param name="listType">Тип списка</param>
        /// <param name="listDescription">Описание списка</param>
        /// <returns>Созданный список</returns>
        private SPList CreateList(SPWeb web, string listUrlName, SPListTemplateType listType, string listDescription)
        {
            var lists = web.Lists;
            // Add returns the Guid of the new list, which is used to fetch the SPList that is
            // updated and returned for field creation.
            var listId = lists.Add(listUrlName, listDescription, SPListTemplateType.GenericList);
            var list = lists[listId];
            list.Update();
            return list;
        }

        /// <summary>
        /// Удаление списка
        /// </summary>
        /// <param name="web">Web сайт</param>
        /// <param name="listUrl">Адрес списка</param>
        private void DeleteList(SPWeb web, string listUrl)
        {
            // The web-relative path is joined to the web's absolute URL before lookup; GetList
            // throws when no list is found there, and the caller's catch logs that.
            SPList spList = web.GetList(SPUtility.ConcatUrls(web.Url, listUrl));
            spList.Delete();
        }
    }
}
