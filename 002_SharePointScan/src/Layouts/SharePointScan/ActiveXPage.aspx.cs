/*
 * Code-behind for a page that guides installation of an ActiveX component. It passes the site URL,
 * list id and root folder from the query string into the markup as quoted JavaScript strings. On
 * first load, the IE query value decides whether the page shows the finished state and the run
 * control at once. Otherwise the OK button stays, and clicking it reveals the setup control with a
 * wait message.
 */
using Microsoft.SharePoint.WebControls;
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace SharePointScan.Layouts.SharePointScan
{
    /// <summary>
    /// Класс, обрабатывающий страницу, отображающую установку компонена ActiveX
    /// </summary>
    public class ActiveXPage : LayoutsPageBase
    {
        private int IeVersion;
        protected Literal siteUrl;
        protected Literal listId;
        protected Literal rootFolder;
        protected Literal SetupActiveX;
        protected Literal RunActiveX;
        protected PlaceHolder Placeholder1;
        protected Button BtnOk;
        protected Label Information;


        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing IE value converts to 0 and a non-numeric one throws; any value up to 7
            // leaves the controls as declared in the markup.
            IeVersion = Convert.ToInt32(Request.QueryString["IE"]);

            // Only on first load; on a postback the visibility set earlier is kept through view
            // state.
            if (!IsPostBack)
                InitializeButtons();
            // These assignments run on every request, including the postback raised by BtnOk.
            siteUrl.Text = WrapperQuote(Request.QueryString["SiteUrl"]);
            listId.Text = WrapperQuote(Request.QueryString["ListId"]);
            rootFolder.Text = WrapperQuote(Request.QueryString["RootFolder"]);
        }

        protected void BtnOn_Click(object sender, EventArgs e)
        {
            SetupActiveX.Visible = true;
            Information.Text = "Устанавливается ActiveX компонент, это может занять несколько минут, пожалуйста подождите...";
            BtnOk.Visible = false;
        }

        /// <summary>
        /// Заключить слово в кавычки с двух сторон
        /// </summary>
        /// <param name="word">Заключаемое слово</param>
        /// <returns>Заключенное в кавычки слово</returns>
        private string WrapperQuote(string word)
        {
            // Escapes quotes, backslashes and control characters and, with true, adds surrounding
            // double quotes, so a null or empty value becomes an empty quoted string.
            return HttpUtility.JavaScriptStringEncode(word, true);
        }

        /// <summary>
        /// Проинициализировать кнопки
        /// </summary>
        private void InitializeButtons()
        {
            if (IeVersion > 7)
            {
                Information.Text = "Программа установки завершила свою работу";
                RunActiveX.Visible = true;
                BtnOk.Visible = false;
            }
        }
    }
}
