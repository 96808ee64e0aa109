using Microsoft.SharePoint.WebControls;
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace SharePointScan.Layouts.SharePointScan
{
    /// <summary>
    /// Класс, отображающий информацию о статусе Распознавания файла
    /// </summary>
    public class InformationPage : LayoutsPageBase
    {
        protected Literal urlListEdit;
        protected Literal redirect;
        protected PlaceHolder Placeholder1;
        protected Button BtnOk;
        protected Label Information;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Convert.ToBoolean returns false for a missing parameter, but throws FormatException
            // for any text other than "true" or "false" in any letter case.
            bool isRecognized = Convert.ToBoolean(Request.QueryString["IsRecognized"]);
            this.Information.Text = BuildRecognizedText(isRecognized);
        }


        protected void BtnOK_Click(object sender, EventArgs e)
        {
            // The URL is JavaScript-encoded with surrounding quotes because the literal is emitted
            // into a script; the List parameter is passed through unchanged.
            urlListEdit.Text = HttpUtility.JavaScriptStringEncode(Site.MakeFullUrl(Web.ServerRelativeUrl + "/_layouts/listedit.aspx?List=" + Request.QueryString["List"]), true);
            // The literal and the redirect script stay hidden until the button is clicked, so the
            // page navigates to the list settings only after OK.
            urlListEdit.Visible = true;
            redirect.Visible = true;
        }

        /// <summary>
        /// Построить текст о статусе Распознавания файла
        /// </summary>
        /// <param name="isRecognized">Флаг, распознан ли выбранный файл</param>
        /// <returns>Текст о статусе Распознавания файла</returns>
        private string BuildRecognizedText(bool isRecognized)
        {
            return "Распознавание текста в графических документах " + (isRecognized ? "включено" : "выключено");
        }
    }
}
