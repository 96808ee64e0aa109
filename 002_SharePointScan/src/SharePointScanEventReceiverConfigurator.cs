/*
 * Registers and removes the item event handlers of SharePointScanEventReceiver on a chosen
 * SharePoint list. The List property must be set first, because every public method throws
 * NullReferenceException when it is null. AddEventReceivers clears this class's existing
 * registrations and then adds one for ItemAdded and one for ItemUpdated, so repeated calls leave a
 * single pair. ExistsEventReceivers reports whether any registration of the class remains.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using System;

namespace SharePointScan
{
    /// <summary>
    /// Класс, добавляющий и удаляющий обработчики событый в спике SharePoint
    /// </summary>
    public class SharePointScanEventReceiverConfigurator
    {
        /// <summary>
        /// SharePoint loads the receiver for each registration from the assembly's full name, which
        /// carries version and public key token, together with the type's full name.
        /// </summary>
        private readonly string assemblyFullName = typeof(SharePointScanEventReceiver).Assembly.FullName;
        private readonly string eventReceiverClassFullName = typeof(SharePointScanEventReceiver).FullName;
        private SPList _sharePointScanList;
        public SPList List { get => _sharePointScanList; set => _sharePointScanList = value; }
        /// <summary>
        /// Добавление обработчиков
        /// </summary>
        public void AddEventReceivers()
        {
            ClearEventReceivers();

            if (null == List)
                throw new NullReferenceException("Не задан список");

            List.EventReceivers.Add(SPEventReceiverType.ItemAdded, assemblyFullName, eventReceiverClassFullName);
            List.EventReceivers.Add(SPEventReceiverType.ItemUpdated, assemblyFullName, eventReceiverClassFullName);
        }

        /// <summary>
        /// Очистка обработчиков
        /// </summary>
        public void ClearEventReceivers()
        {
            if (null == List)
                throw new NullReferenceException("Не задан список");

            var receiverCount = List.EventReceivers.Count;
            // The loop runs from the last index down, so deleting a definition does not shift the
            // ones not yet checked. Only the class name is compared, so registrations of this
            // class from any assembly version are removed.
            for (int i = receiverCount - 1; i >= 0; i--)
            {
                SPEventReceiverDefinition eventDefinition = List.EventReceivers[i];
                if (eventDefinition.Class == eventReceiverClassFullName)
                    eventDefinition.Delete();
            }
        }

        public bool ExistsEventReceivers()
        {
            if (null == List)
                throw new NullReferenceException("Не задан список");

            var receiverCount = List.EventReceivers.Count;
            for (int i = receiverCount - 1; i >= 0; i--)
            {
                SPEventReceiverDefinition eventDefinition = List.EventReceivers[i];
                // Returns on the first definition whose class name matches, whatever event type it
                // is bound to.
                if (eventDefinition.Class == eventReceiverClassFullName)
                    return true;
            }

            return false;
        }
    }
}
