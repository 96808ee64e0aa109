/*
 * Runs one batch by selecting the stored file records whose RecognitionResult is still null and
 * loading all known error rows once. Each record goes with those rows to a single recognizer,
 * which sets its result, date and error. Changes are saved in a finally block.
 */
using System;
using System.Linq;

namespace RecognitionTextItemsInLibraryDocuments
{
    /// <summary>
    /// Проект цель которого распознание текста в документах библиотеки документов
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            SharePointScan.DAL.SharePointScanModelContainer dataBase = new SharePointScan.DAL.SharePointScanModelContainer();
            RecognitionOutput recognitionOutput = new RecognitionOutput();
            int processedCount = 0;
            int totalCount = 0;
            int failedCount = 0;

            try{
                SharePointScan.DAL.RecognitionFile[] recognitionFiles =  
                    dataBase.RecognitionFileSet
                        .Where(item => item.RecognitionResult.Equals(null)).ToArray();

                SharePointScan.DAL.Exception[] exceptions = 
                    dataBase.ExceptionSet.ToArray();
            
                recognitionOutput.InitialMessage(recognitionFiles.Count());
                totalCount = recognitionFiles.Count();

                RecognizeFilesDocumentLibrary recognizer = new RecognizeFilesDocumentLibrary();
                foreach (SharePointScan.DAL.RecognitionFile recognitionFile in recognitionFiles)
                {
                    recognitionOutput.NowRecognitionFile(recognitionFile.FileRef);

                    recognizer.RecognizeFileFromDocumentLibrary(exceptions, recognitionFile);

                    // A null result counts as failure; the recognizer sets true on success and
                    // false in its error handler.
                    if (recognitionFile.RecognitionResult ?? false)
                        recognitionOutput.RecognizedFileComplete();
                    else
                    { 
                        recognitionOutput.RecognizedFileFail(recognitionFile.Exception.Message);
                        failedCount++;
                    };

                    // Pre-incrementing makes the first file report 1 of the total, e.g. 1 of 4
                    // shows 25.00 %.
                    recognitionOutput.Progress(++processedCount, totalCount);
                }
            }finally{ 
            // This runs even if the loop throws, so results and new error rows already set are
            // persisted, but the summary below is then skipped.
            dataBase.SaveChanges();
            }
            recognitionOutput.ResultMessage(totalCount, failedCount);

        }
    }
}
