/*
 * Shows a document's pages as picture boxes stacked top to bottom in the panel. Setting Document
 * moves the StateChanged subscription from the old model to the new one. That setter, the Zoom
 * setter and every StateChanged event all call ShowPages, which disposes the current boxes and
 * builds new ones from the page list.
 */
namespace ScanApp
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ScanApp.DataModel;

    /// <summary>
    /// Shows the pages of a document one under another, each at Zoom percent of its image size, and
    /// shows them again whenever the document's state changes.
    /// </summary>
    public class DocumentViewer : Panel
    {
        private DocumentModel document;
        private int zoom = 100;

        public DocumentModel Document
        {
            get { return document; }
            set
            {
                // Unhooking the old model first stops it from rebuilding this viewer after it has
                // been replaced.
                if (document != null)
                    document.StateChanged -= Document_StateChanged;
                document = value;
                if (document != null)
                    document.StateChanged += Document_StateChanged;
                ShowPages();
            }
        }

        public int Zoom
        {
            get { return zoom; }
            set
            {
                zoom = value;
                ShowPages();
            }
        }

        private void Document_StateChanged(object sender, EventArgs e)
        {
            ShowPages();
        }

        private void ShowPages()
        {
            while (Controls.Count > 0)
                Controls[0].Dispose();
            if (document == null)
                return;

            // AutoScrollPosition is zero or negative, so adding it places the boxes in scrolled
            // coordinates. Each box sits 5 pixels below the one before it.
            int top = AutoScrollPosition.Y + 5;
            foreach (Page page in document.Pages)
            {
                // Scaling uses integer percent: a 1700x2200 image at Zoom 50 gets an 850x1100 box.
                PictureBox pictureBox = new PictureBox
                {
                    Image = page.Image,
                    SizeMode = PictureBoxSizeMode.Zoom,
                    Size = new Size(page.Image.Width * zoom / 100, page.Image.Height * zoom / 100),
                    Location = new Point(AutoScrollPosition.X + 5, top)
                };
                Controls.Add(pictureBox);
                top += pictureBox.Height + 5;
            }
        }
    }
}
