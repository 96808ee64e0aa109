/*
 * Drives a scan-task workflow through the SharePoint client object model.
 * StartProcessingLastAvailableScanTask takes the current user's newest task from the ScanTasks
 * list, parses its Body into target web, library and folder, and marks it in work. UploadDocument
 * and SetScanTaskStatus use that parsed state, so they must come after a successful start. Each
 * call opens its own ClientContext and authenticates it first.
 */
namespace SharePointScan.BL
{
    using log4net;
    using Microsoft.SharePoint.Client;
    using Microsoft.SharePoint.Client.Utilities;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System;
    using System.Net;
    using System.Text.RegularExpressions;

    public class SPConnector
    {
        /// <summary>
        /// Returned when no task is taken; SharePoint item IDs start at 1, so 0 cannot clash with a
        /// real task.
        /// </summary>
        public const int NotExistedTaskId = 0;
        private const string ScanTasksListTitle = "ScanTasks";
        private const string ScanTaskStatusFieldName = "TaskStatus";
        private const string UrlParametersFieldName = "Body";
        private const string ErrorDescriptionFieldName = "ErrorDescription";
        private const string ReadyForProcessingTaskStatus = "В очереди";
        private const string InWorkTaskStatus = "В работе";
        private const string SuccessTaskStatus = "Выполнена";
        private const string ErrorTaskStatus = "Ошибка";
        /// <summary>
        /// siteUrl comes from the constructor; webUrl, listId and rootFolder are filled in by
        /// ParseUrl from the claimed task.
        /// </summary>
        private string siteUrl;
        private string webUrl;
        private Guid listId;
        private string rootFolder;
        private string urlParameters;
        private string login;
        private string password;

        public SPConnector(string siteUrl)
        {
            this.siteUrl = siteUrl;
        }

        public int StartProcessingLastAvailableScanTask()
        {
            // Uses the fixed site URL, because the target web is not known until the task has been
            // parsed.
            using (ClientContext clientContext = new ClientContext(this.siteUrl))
            {
                this.AuthenticateUser(clientContext);
                List scanTasksList = clientContext.Site.RootWeb.Lists.GetByTitle(ScanTasksListTitle);
                // The CAML filter needs the current user's ID, so it is loaded in its own round
                // trip first.
                clientContext.Load(clientContext.Web.CurrentUser);
                clientContext.ExecuteQuery();
                ListItemCollection items = scanTasksList.GetItems(this.GetLastAvailableScanTasksQuery(clientContext.Web.CurrentUser.Id));
                clientContext.Load(items);
                clientContext.ExecuteQuery();
                if (items.Count == 0)
                    return NotExistedTaskId;
                ListItem item = items[0];
                // Only this user's newest task is fetched. If its status is not the queued value,
                // 0 is returned even when older queued tasks exist.
                if (!ReadyForProcessingTaskStatus.Equals(item[ScanTaskStatusFieldName]))
                    return NotExistedTaskId;
                // Body holds an encoded key=value&... string, which is decoded whole before it is
                // split on & and =.
                this.urlParameters = HttpUtility.UrlKeyValueDecode((string)item[UrlParametersFieldName]);
                int id = item.Id;
                this.ParseUrl();
                // The status changes to the in-work value, so the next call sees a non-queued
                // newest task and does not take it again.
                item[ScanTaskStatusFieldName] = InWorkTaskStatus;
                item.Update();
                clientContext.ExecuteQuery();
                return id;
            }
        }

        public void UploadDocument(string documentName, byte[] documentStream, string textOfDocument)
        {
            using (ClientContext clientContext = new ClientContext(this.webUrl))
            {
                this.AuthenticateUser(clientContext);
                List library = clientContext.Web.Lists.GetById(this.listId);
                FileCreationInformation creationInformation = new FileCreationInformation();
                creationInformation.Content = documentStream;
                creationInformation.Overwrite = true;
                creationInformation.Url = this.GetDocumentUrl(documentName);
                File uploadFile = library.RootFolder.Files.Add(creationInformation);
                uploadFile.ListItemAllFields.Update();
                clientContext.ExecuteQuery();
                // The text field is set in a separate request after the file exists, so a failure
                // there does not undo the upload.
                this.SetContentOfDocumentField(textOfDocument, clientContext, uploadFile);
            }
        }

        /// <summary>
        /// With no exception the task gets the success status; otherwise it gets the error status,
        /// with ex.ToString() stored in ErrorDescription.
        /// </summary>
        public void SetScanTaskStatus(int scanTaskId, Exception ex = null)
        {
            // Connects to webUrl from the parsed task and looks up the list in that site's root
            // web, so a successful StartProcessingLastAvailableScanTask must come first.
            using (ClientContext clientContext = new ClientContext(this.webUrl))
            {
                this.AuthenticateUser(clientContext);
                ListItem scanTask = clientContext.Site.RootWeb.Lists.GetByTitle(ScanTasksListTitle).GetItemById(scanTaskId);
                clientContext.ExecuteQuery();
                if (ex == null)
                    scanTask[ScanTaskStatusFieldName] = SuccessTaskStatus;
                else
                {
                    scanTask[ScanTaskStatusFieldName] = ErrorTaskStatus;
                    scanTask[ErrorDescriptionFieldName] = ex.ToString();
                }
                scanTask.Update();
                clientContext.ExecuteQuery();
            }
        }

        public string Login
        {
            get
            {
                return login;
            }
            set
            {
                login = value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        /// <summary>
        /// Any exception raised while setting the field is caught and ignored.
        /// </summary>
        private void SetContentOfDocumentField(string textOfDocument, ClientContext clientContext, File uploadFile)
        {
            try
            {
                string contentsFieldInternalName = "_x0421__x043e__x0434__x0435__x0440__x0436__x0430__x043d__x0438__x0435__x0020__x0434__x043e__x043a__x0443__x043c__x0435__x043d__x0442__x0430_";
                uploadFile.ListItemAllFields[contentsFieldInternalName] = textOfDocument;
                uploadFile.ListItemAllFields.Update();
                clientContext.ExecuteQuery();
            }
            catch
            {
            }
        }



        /// <summary>
        /// An empty Login means the Windows logon of the process is used; otherwise explicit
        /// credentials are built from Login and Password.
        /// </summary>
        private void AuthenticateUser(ClientContext clientContext)
        {
            if (string.IsNullOrEmpty(this.Login))
            {
                // The current Windows logon. Mono's CredentialCache refuses default credentials for
                // NTLM, so they are handed on as they are.
                clientContext.Credentials = CredentialCache.DefaultNetworkCredentials;
                clientContext.AuthenticationMode = ClientAuthenticationMode.Default;
            }
            else
            {
                string[] loginParams = Login.Split('\\');
                string domain = loginParams[0];
                string login = loginParams[1];
                clientContext.Credentials = new NetworkCredential(login, Password, domain);
                clientContext.ExecutingWebRequest += new EventHandler<WebRequestEventArgs>(clientContext_ExecutingWebRequest);
            }
        }

        static void clientContext_ExecutingWebRequest(object sender, WebRequestEventArgs e)
        {
            // Added to every request of this context; it asks SharePoint not to fall back to
            // forms-based sign-in, so the Windows credentials are used.
            e.WebRequestExecutor.WebRequest.Headers.Add("X-FORMS_BASED_AUTH_ACCEPTED", "f");
        }


        /// <summary>
        /// With no root folder the bare file name is returned, relative to the library root;
        /// otherwise an absolute URL is built.
        /// </summary>
        private string GetDocumentUrl(string documentName)
        {
            if (rootFolder.Equals(string.Empty))
                return documentName;
            Uri uri = new Uri(webUrl);
            // Resolving against webUrl keeps scheme and host, while a server-relative RootFolder
            // such as /sites/a/Docs replaces the path of webUrl before the file name is appended.
            uri = new Uri(uri, rootFolder);
            return uri.AbsoluteUri + "/" + documentName;
        }

        private void ParseUrl()
        {
            NameValueCollection paramsCollection = GetParametersUrl(urlParameters);
            webUrl = paramsCollection["SiteUrl"];
            listId = new Guid(paramsCollection["ListId"]);
            // SiteUrl and ListId must be present, with ListId in GUID form; the literal text null
            // for RootFolder means no folder.
            rootFolder = paramsCollection["RootFolder"].Equals("null") ? string.Empty : paramsCollection["RootFolder"];
        }

        private NameValueCollection GetParametersUrl(string urlParameters)
        {
            NameValueCollection paramsCollection = new NameValueCollection();
            string[] paramsExpressions = Regex.Split(urlParameters, "&");
            for (int i = 0; i < paramsExpressions.Length; i++)
            {
                string paramsExpression = paramsExpressions[i];
                string[] splitParamsExpression = Regex.Split(paramsExpression, "=");
                // Only pieces with exactly one = are kept: a=b adds key a, while a or a=b=c is
                // skipped.
                if (splitParamsExpression.Length == 2)
                    paramsCollection.Add(splitParamsExpression[0], splitParamsExpression[1]);
            }
            return paramsCollection;
        }

        /// <summary>
        /// CAML query for items whose Author is the given user ID, ordered by ID descending and
        /// limited to one row, which yields that user's newest task.
        /// </summary>
        private CamlQuery GetLastAvailableScanTasksQuery(int currentUserId)
        {
            CamlQuery query = new CamlQuery()
                                  {
                                      ViewXml = string.Format(@"<View>
                       <RowLimit>1</RowLimit> 
                       <Query>
                           <Where>
                                 <Eq>
                                    <FieldRef Name='Author' LookupId='True' />
                                    <Value Type='User'>{0}</Value>
                                 </Eq>
                           </Where>
                           <OrderBy>
                              <FieldRef Name='ID' Ascending='False' />
                           </OrderBy>
                        </Query>
                      </View>", currentUserId, ScanTaskStatusFieldName)
                                  };
            return query;
        }
    }



}
