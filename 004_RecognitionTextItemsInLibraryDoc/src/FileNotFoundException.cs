/*
 * Defines two serializable exceptions, one for a document that could not be found or downloaded
 * and one for bytes that cannot be read as an image. Both override Message to return a fixed
 * resource string, so any text passed to the constructors is not what Message reports. Failures
 * are matched to stored error rows by Message, so each type maps to one stored row.
 */
using System;
using System.Runtime.Serialization;

namespace RecognitionTextItemsInLibraryDocuments
{
    /// <summary>
    /// Исключение на случай если файл не был обнаружен
    /// </summary>
    [Serializable]
    public class FileNotFoundException : Exception
    {
        /// <summary>
        /// Throwers use this parameterless form; the message comes only from the override below.
        /// </summary>
        public FileNotFoundException() { }
        protected FileNotFoundException(string message) : base(message) { }
        protected FileNotFoundException(string message, Exception inner) : base(message, inner) { }

        protected FileNotFoundException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }

        public override string Message
        {
            get
            {
                return Strings.FileNotFoundExMessage;
            }
        }
    }
    /// <summary>
    /// Ислкючение на случай если файл не является изображением
    /// </summary>
    [Serializable]
    public class FileNotImageException : Exception
    {
        public FileNotImageException() { }
        protected FileNotImageException(string message) : base(message) { }
        protected FileNotImageException(string message, Exception inner) : base(message, inner) { }

        protected FileNotImageException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }

        public override string Message
        {
            get
            {
                return Strings.FileIsNotPictureExMessage;
            }
        }
    }
}
