/*
 * Builds a PDF from a scanned document model, one PDF page per scanned image. Each page first gets
 * the OCR words drawn in white at their scaled positions, then the page image drawn over them at
 * the same scale. The recognized text therefore sits beneath the picture in the page content.
 */
namespace ScanApp
{
    using System.Drawing;
    using ScanApp.DataModel;
    using OCR.TesseractWrapper;
    using PdfSharp.Drawing;
    using PdfSharp.Pdf;

    public class PdfService
    {
        /// <summary>
        /// Installs the custom FontResolver once per app domain, before first use, and leaves in
        /// place any resolver that is already set.
        /// </summary>
        static PdfService() {
            if (PdfSharp.Fonts.GlobalFontSettings.FontResolver == null) PdfSharp.Fonts.GlobalFontSettings.FontResolver = new FontResolver();
        }

        public PdfDocument GeneratePdf(DocumentModel documentModel) {
            PdfDocument document = new PdfDocument();
            XPdfFontOptions fontOptions = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Default);
            XFont font = new XFont("Arial", 10.0, XFontStyleEx.Bold, fontOptions);
            foreach (Page page in documentModel.Pages) {
                PdfPage pdfPage = document.AddPage();
                XGraphics graphics = XGraphics.FromPdfPage(pdfPage);
                double widthScale = pdfPage.Width / page.Image.Width;
                double heightScale = pdfPage.Height / page.Image.Height;
                // The smaller ratio fits the whole image on the page with its aspect kept: a
                // 600x800 page and a 1200x1000 image give 0.5 and 0.8, so 0.5 is used.
                double scale = (widthScale < heightScale) ? widthScale : heightScale;
                if (page.DocumentLayout != null) {
                    foreach (Block block in page.DocumentLayout.Blocks) {
                        foreach (Paragraph paragraph in block.Paragraphs) {
                            foreach (TextLine line in paragraph.Lines) {
                                foreach (OCR.TesseractWrapper.Word word in line.Words) {
                                    // OCR pixel coordinates are scaled the same way as the image,
                                    // and the top is lifted by the font size in points.
                                    XRect wordBox = new XRect(word.Left * scale, (word.Top * scale) - font.Size, (word.Right - word.Left) * scale, (word.Bottom - word.Top) * scale);
                                    graphics.DrawString(word.Text, font, XBrushes.White, wordBox, XStringFormats.TopLeft);
                                }
                            }
                        }
                    }
                }
                System.IO.MemoryStream png = new System.IO.MemoryStream();
                page.Image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                XImage image = XImage.FromStream(png);
                graphics.DrawImage(image, new XRect(0, 0, page.Image.Width * scale, page.Image.Height * scale), new XRect(0, 0, page.Image.Width, page.Image.Height), XGraphicsUnit.Point);
            }
            return document;
        }
    }
}
