// Stand-in for SharePoint's page classes and controls (Microsoft.SharePoint.WebControls) that the
// application pages use.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebControls
{
    /// <summary>An application page under _layouts: Web and Site are the site of the request.</summary>
    public class LayoutsPageBase : Page
    {
        public SPWeb Web { get { return new SPWeb(); } }
        public SPSite Site { get { return new SPSite(); } }
    }

    /// <summary>A literal whose text is HTML-encoded.</summary>
    public class EncodedLiteral : Literal
    {
        public EncodedLiteral() { Mode = LiteralMode.Encode; }
    }

    /// <summary>The breadcrumb arrow between two links.</summary>
    public class ClusteredDirectionalSeparatorArrow : Control
    {
        protected override void Render(HtmlTextWriter writer) { writer.Write(" &gt; "); }
    }

    /// <summary>A text with the list's type ("document library") put in place of {0}.</summary>
    public class FormattedStringWithListType : Control
    {
        public string String { get; set; }
        public string LowerCase { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.WriteEncodedText(string.Format(String ?? "{0}", "document library"));
        }
    }
}
