/*
 * Drives a TWAIN scan and feeds each received image into a DocumentModel. The constructor hooks
 * the form's window messages and subscribes to the TWAIN image and completion events. Scan stores
 * the target model, raises ScanStarting and starts scanning. After that, each transferred image is
 * added as a page, and ScanCompleted is raised when scanning completes.
 */
using System;
using System.Windows.Forms;

using TwainDotNet;
using TwainDotNet.WinFroms;

using ScanApp.DataModel;

namespace ScanApp
{
    public class DocumentScanner
    {
        

        Twain _twain;

        DataModel.DocumentModel documentModel;

        public event EventHandler<EventArgs> ScanStarting;

        protected void FireScanStarting()
        {
            if (ScanStarting != null)
                ScanStarting(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> ScanCompleted;

        public event EventHandler<ScanErrorEventArgs> ScanError; 

        protected void FireScanCompleted()
        {
            if (ScanCompleted != null)
                ScanCompleted(this, EventArgs.Empty);
        }

        public void Scan(DataModel.DocumentModel documentModel, ScanSettings settings)
        {
            try
            {
                // Stored before starting so the TransferImage handler adds pages to this model; a
                // later Scan replaces it.
                this.documentModel = documentModel;

                FireScanStarting();

                _twain.StartScanning(settings);
            }
            catch (TwainDotNet.TwainException ex)
            {
                FireScanError(ex);

                // Rethrows after notifying, so both subscribers and the caller see the error.
                throw;
            }
        }

        private void FireScanError(TwainException ex)
        {
            if (ScanError != null)
                ScanError(this, new ScanErrorEventArgs(ex));
        }
        public void SelectSource()
        {
            _twain.SelectSource();
        }

        public DocumentScanner(Form form)
        {
            _twain = new Twain(new WinFormsWindowMessageHook(form));
            _twain.TransferImage += (sender, args) =>
            {
                // Transfers without an image are skipped.
                if (args.Image != null)
                {
  
                    documentModel.AddImage(args.Image);

                }

            };
            _twain.ScanningComplete += new EventHandler<ScanningCompleteEventArgs>(_twain_ScanningComplete);

        }
        void _twain_ScanningComplete(object sender, ScanningCompleteEventArgs e)
        {
            FireScanCompleted();
        }
    }
}
