/*
 * Serves as the scanning settings page for one SharePoint library, picked by the GUID in the
 * "List" query string. On the first load it sets the radio buttons from whether event receivers
 * already exist and points the two journal links at recognized and unrecognized files. On OK,
 * choosing yes registers receivers through the configurator and adds a hidden column if it is
 * absent; choosing no clears receivers. Then it writes a script fragment that opens the
 * information page. The configurator is created in Page_Load, which runs before the click handlers
 * that use it.
 */
using System;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace SharePointScan.Layouts.SharePointScan
{
    public class Settings : LayoutsPageBase
    {
        private const string ContentsOfDocument = "Содержание документа";
        /// <summary>
        /// Reads the query string again on every access, so a missing or malformed List value makes
        /// the Guid constructor throw.
        /// </summary>
        public SPList List
        {
            get
            {         
                return Web.Lists[new Guid(Request["List"])];                                              
            }
        }

        /// <summary>
        /// Built anew on each request, including postbacks, so both button handlers find it set.
        /// </summary>
        private SharePointScanEventReceiverConfigurator scanEventReceiverConfigurator;

        protected Literal urlInformationPage;
        protected Literal showDialog;
        protected EncodedLiteral EncodedLiteral1;
        protected HyperLink JournalRecognitionFiles;
        protected HyperLink JournalNotRecognitionFiles;
        protected RadioButton radScanYes;
        protected RadioButton radScanNo;
        protected PlaceHolder PlaceHolder1;
        protected Button btnSave;
        protected PlaceHolder PlaceHolder2;
        protected Button btnCancel;
        protected ClusteredDirectionalSeparatorArrow ClusteredDirectionalSeparatorArrow1;
        protected FormattedStringWithListType FormattedStringWithListType1;
        protected ClusteredDirectionalSeparatorArrow ClusteredDirectionalSeparatorArrow2;

        protected void Page_Load(object sender, EventArgs e)
        {            
            scanEventReceiverConfigurator = new SharePointScanEventReceiverConfigurator {List = List};
         
            // Radio states are set only on the first request; on postback they come from the
            // posted form, which keeps the user's choice.
            if (!IsPostBack)
            {
                if (scanEventReceiverConfigurator.ExistsEventReceivers())
                {
                    radScanYes.Checked = true;
                    radScanNo.Checked = false;
                }
                else {
                    radScanNo.Checked = true;
                    radScanYes.Checked = false;
                }


                JournalRecognitionFiles.NavigateUrl = Site.MakeFullUrl(Web.ServerRelativeUrl + @"/_layouts/SharePointScan/JournalOfRecognition.aspx?List=" + Request.QueryString["List"] + "&IsRecognitionFile=true");
                JournalNotRecognitionFiles.NavigateUrl = Site.MakeFullUrl(Web.ServerRelativeUrl + @"/_layouts/SharePointScan/JournalOfRecognition.aspx?List=" + Request.QueryString["List"] + "&IsRecognitionFile=false");
            }
        }

        protected void BtnOK_Click(object sender, EventArgs e)
        {           
            if (radScanYes.Checked)
            {
                scanEventReceiverConfigurator.AddEventReceivers();
                // The check keeps a second enable from adding a duplicate field.
                if(!IsColumnAdded()) AddColumnInDocumentLibrary();
            }

            if (radScanNo.Checked)
                scanEventReceiverConfigurator.ClearEventReceivers();
      
            // Encoding the URL as an ECMAScript literal lets it sit safely inside the double
            // quotes of the emitted assignment; IsRecognized carries "True" or "False" from
            // bool.ToString.
            urlInformationPage.Text = "dialogOptions.url =" + '"' + SPHttpUtility.EcmaScriptStringLiteralEncode(Site.MakeFullUrl(GetInformationPageUrl())) + '"';
            urlInformationPage.Visible = true;
            showDialog.Visible = true;
        }

        protected void BtnCancel_Click(object sender, EventArgs e)
        {
            // Returns to the list's standard settings page for the same list.
            string url = Site.MakeFullUrl(Web.ServerRelativeUrl + @"/_layouts/listedit.aspx?List=" + Request.QueryString["List"]);

            SPUtility.Redirect(url, SPRedirectFlags.Default, Context);  
        }

        private string GetInformationPageUrl()
        {
            return Web.ServerRelativeUrl + @"/_layouts/SharePointScan/InformationPage.aspx?List=" + Request.QueryString["List"] + "&IsRecognized=" + radScanYes.Checked.ToString();
        }

        /// <summary>
        /// Creates a non-required Note field, then hides it from the new, edit and display forms;
        /// Update saves those visibility changes.
        /// </summary>
        private void AddColumnInDocumentLibrary()
        {
            // The cast throws if the list is not a document library.
            SPDocumentLibrary spDocumentLibrary = (SPDocumentLibrary)List;
            spDocumentLibrary.Fields.Add(ContentsOfDocument, SPFieldType.Note, false);

            SPField field = spDocumentLibrary.Fields[ContentsOfDocument];
            field.ShowInEditForm = false;
            field.ShowInDisplayForm = false;
            field.ShowInNewForm = false;
            field.Update();           
        }

        private bool IsColumnAdded()
        {
            SPDocumentLibrary spDocumentLibrary = (SPDocumentLibrary)List;
            // Looks the field up by the same name used when adding it.
            return spDocumentLibrary.Fields.ContainsField(ContentsOfDocument);
        }
    }
}
