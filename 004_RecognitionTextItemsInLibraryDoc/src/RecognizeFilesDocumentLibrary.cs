using Microsoft.SharePoint.Client;
using System;
using System.IO;
using System.Linq;

using System.Drawing;
using System.Drawing.Imaging;

using OCR.TesseractWrapper;

using SharePointScan.DAL;

namespace RecognitionTextItemsInLibraryDocuments
{
    public class RecognizeFilesDocumentLibrary
    {
        /// <summary>
        /// Путь на директорию в которой храняться данные для Распознавалки
        /// </summary>
        private const string TesseractData = @".\";
        /// <summary>
        /// Распознаватель теста
        /// </summary>
        TesseractProcessor processor;
        /// <summary>
        /// Сообщение с ошибкой, которая не была классифицирована
        /// </summary>
        string ErrorNotClassified = Strings.UndefinedErrorMessage;

        /// <summary>
        /// Конструктор
        /// </summary>
        public RecognizeFilesDocumentLibrary(){
            // One processor is created and reused for every file and page.
            processor = InitialTesseractProcessor();
        }

        /// <summary>
        /// Распознать элементы в библиотеке документов
        /// </summary>
        /// <param name="exceptions">Известные ошибки из БД</param>
        /// <param name="recognitionFile">Файл для распознавания</param>
        public void RecognizeFileFromDocumentLibrary(
            SharePointScan.DAL.Exception[] exceptions,
            RecognitionFile recognitionFile
            )
        {
            // The date is set before any network call, so failed attempts are stamped too.
            recognitionFile.DateRecognition = DateTime.Now;
            string webUrl = recognitionFile.WebUrl;
            string libraryTitle = recognitionFile.LibraryTitle;
            string fileRef = recognitionFile.FileRef;

            using (ClientContext clientContext = new ClientContext(webUrl))
            {
                try
                {
                    DocumentLibraryFiles documentLibraryFiles = new DocumentLibraryFiles();
                    Stream stream = documentLibraryFiles.DownloadDocument(clientContext, libraryTitle, fileRef);

                    CheckStreamOnNull(stream);

                    string recognizedText = GetTextFromImage(stream);
                    
                    documentLibraryFiles.UpdateLibraryDocumentItem(libraryTitle, fileRef, clientContext, recognizedText);
                    recognitionFile.RecognitionResult = true;
                }
                catch (System.Exception ex)
                {
                    ExceptionHandler(exceptions, recognitionFile, ex);
                }
            }
        }
        /// <summary>
        /// Распознать текст в изображении
        /// </summary>
        private string GetTextFromImage(Stream stream)
        {
            string text = string.Empty;
            using (Image image = GetImageFromStream(stream))
            {
                // Only the first frame dimension is used; multi-page TIFFs expose their pages as
                // frames there.
                FrameDimension frameDimension = new FrameDimension(image.FrameDimensionsList[0]);
                int frameNum = image.GetFrameCount(frameDimension);

                for (int i = 0; i < frameNum; i++)
                {
                    // Each page becomes the active frame in turn, and the Bitmap copy is taken
                    // from it before recognition.
                    image.SelectActiveFrame(frameDimension, i);
                    Bitmap bitmap = new Bitmap(image);
                    // Page texts are joined with no separator between them.
                    text += GetRecognizedTextFromImage(bitmap);
                    bitmap.Dispose();
                }
            }

            return text;
        }

        /// <summary>
        /// Получение распознаного текста на изоброжении
        /// </summary>
        /// <param name="image">Изображение</param>
        /// <returns>string</returns>
        private string GetRecognizedTextFromImage(Image image)
        {
            // Clearing state and the adaptive classifier makes each page be recognised
            // independently of the pages and files before it.
            processor.Clear();
            processor.ClearAdaptiveClassifier();

            return processor.Recognize(image);
        }

        private static void CheckStreamOnNull(Stream stream)
        {
            if (null == stream)
                throw new FileNotFoundException();
        }

        private Image GetImageFromStream(Stream stream)
        {
            try
            {
                // Any decoding failure, whatever its cause, is reported as the single "not an
                // image" error.
                return Image.FromStream(stream);
            }
            catch
            {
                throw new FileNotImageException();
            }
        }

        private void ExceptionHandler(
            SharePointScan.DAL.Exception[] exceptions, 
            RecognitionFile recognitionFile, 
            System.Exception ex)
        {
            // Matching is by exact message text; the fixed messages of the custom exceptions make
            // them match stored rows.
            SharePointScan.DAL.Exception knownException =
                                    exceptions.FirstOrDefault(
                            i => i.Message == ex.Message);

            // An unmatched error becomes a new row holding its message, so that the same error
            // matches that row on a later run.
            recognitionFile.Exception = (knownException == null) ?
                (ex != null ?
                    new SharePointScan.DAL.Exception { Message = ex.Message } :
                    exceptions
                        .FirstOrDefault(i => i.Message == ErrorNotClassified)
                ) : //в БД не найдена ошибка, и данная ошибка записыаеться в API
                knownException; //в БД найдена ошибка, и записывается ссылка на данную ошибку

            recognitionFile.RecognitionResult = false;
        }

        /// <summary>
        /// Инициализация TesseractProcessor
        /// </summary>
        /// <returns>TesseractProcessor</returns>
        private TesseractProcessor InitialTesseractProcessor()
        {
            TesseractProcessor processor = new TesseractProcessor();
            // Tessdata is read from the working directory with both Russian and English models;
            // the last argument is the engine mode.
            bool result = processor.Init(
                                TesseractData, 
                                "rus+eng", 
                                3);

            // Failing here aborts construction, before any file has been processed.
            if (!result)
                throw new ApplicationException(Strings.FailedInitializedTesseractMessage);

            return processor;
        }
    }
}
