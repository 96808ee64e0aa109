/*
 * Event data carrying the TwainException from a failed scan. The exception is set once in the
 * constructor and is read-only to handlers.
 */
namespace ScanApp
{
    using System;
    using TwainDotNet;

    public class ScanErrorEventArgs : EventArgs
    {
        private TwainException exception;

        public ScanErrorEventArgs(TwainException exception)
        {
            this.Exception = exception;
        }

        public TwainException Exception
        {
            get
            {
                return this.exception;
            }
            private set
            {
                this.exception = value;
            }
        }
    }
}
