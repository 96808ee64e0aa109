namespace ScanApp
{
    using System.IO;
    using PdfSharp.Fonts;

    /// <summary>
    /// PDFsharp finds no fonts by itself on Linux: "Arial" is Liberation Sans (the same metrics),
    /// or DejaVu Sans where that is missing.
    /// </summary>
    public class FontResolver : IFontResolver
    {
        private const string Liberation = "/usr/share/fonts/truetype/liberation/LiberationSans-{0}.ttf";
        private const string DejaVu = "/usr/share/fonts/truetype/dejavu/DejaVuSans{0}.ttf";

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string style = isBold ? (isItalic ? "BoldItalic" : "Bold") : (isItalic ? "Italic" : "Regular");
            return new FontResolverInfo(File.Exists(string.Format(Liberation, style)) ? string.Format(Liberation, style) : string.Format(DejaVu, isBold ? "-Bold" : ""));
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }
    }
}
