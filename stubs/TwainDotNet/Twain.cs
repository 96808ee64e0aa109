// Stand-in for the TWAIN scanner library TwainDotNet (a device and Windows' TWAIN driver manager can't be
// had): the scanner's paper is the image files of the folder named by $TWAIN_SCANNER_DIR, in file-name
// order. Without that folder there is no scanner, as on a PC without one.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using TwainDotNet.TwainNative;

namespace TwainDotNet
{
    public class Twain
    {
        private readonly string folder = Environment.GetEnvironmentVariable("TWAIN_SCANNER_DIR");

        public event EventHandler<TransferImageEventArgs> TransferImage;
        public event EventHandler<ScanningCompleteEventArgs> ScanningComplete;

        public Twain(IWindowsMessageHook messageHook)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                throw new TwainException("No scanner: set TWAIN_SCANNER_DIR to a folder of page images");
        }

        /// <summary>There is one source only: nothing to choose.</summary>
        public void SelectSource() { }

        /// <summary>Every page with the document feeder, the first page otherwise.</summary>
        public void StartScanning(ScanSettings settings)
        {
            string[] pages = Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => new[] { ".png", ".jpg", ".jpeg", ".bmp", ".tif", ".tiff", ".gif" }.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .ToArray();
            foreach (string page in pages.Take(settings.UseDocumentFeeder == true ? pages.Length : 1))
            {
                if (TransferImage != null)
                    TransferImage(this, new TransferImageEventArgs(new Bitmap(page)));
            }
            if (ScanningComplete != null)
                ScanningComplete(this, new ScanningCompleteEventArgs(null));
        }
    }

    public interface IWindowsMessageHook { }

    public class TransferImageEventArgs : EventArgs
    {
        public TransferImageEventArgs(Bitmap image) { Image = image; }
        public Bitmap Image { get; private set; }
    }

    public class ScanningCompleteEventArgs : EventArgs
    {
        public ScanningCompleteEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
    }

    [Serializable]
    public class TwainException : ApplicationException
    {
        public TwainException(string message) : base(message) { }
    }

    public class ScanSettings
    {
        public bool ShowTwainUI { get; set; }
        public bool ShowProgressIndicatorUI { get; set; }
        public bool? UseDuplex { get; set; }
        public bool? UseDocumentFeeder { get; set; }
        public ResolutionSettings Resolution { get; set; }
        public AreaSettings Area { get; set; }
        public RotationSettings Rotation { get; set; }
    }

    public class ResolutionSettings
    {
        public static readonly ResolutionSettings Fax = new ResolutionSettings();
        public static readonly ResolutionSettings ColourPhotocopier = new ResolutionSettings();
    }

    public class RotationSettings
    {
        public bool AutomaticRotate { get; set; }
        public bool AutomaticBorderDetection { get; set; }
    }

    public class AreaSettings
    {
        public AreaSettings(Units units, float top, float left, float bottom, float right) { }
    }
}

namespace TwainDotNet.TwainNative
{
    public enum Units { Inches = 0, Centimeters = 1, Pixels = 5 }
}

namespace TwainDotNet.WinFroms
{
    public class WinFormsWindowMessageHook : IWindowsMessageHook
    {
        public WinFormsWindowMessageHook(System.Windows.Forms.Form window) { }
    }
}
