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
            int i = 0;
            int j = 0;
            int k = 0;

            try{
                SharePointScan.DAL.RecognitionFile[] recognitionFiles =  
                    dataBase.RecognitionFileSet
                        .Where(item => item.RecognitionResult.Equals(null)).ToArray();

                // Known errors are loaded once so that failures can reuse existing rows instead of
                // adding duplicates.
                SharePointScan.DAL.Exception[] exceprions = 
                    dataBase.ExceptionSet.ToArray();
            
                recognitionOutput.InitialMessage(recognitionFiles.Count());
                j = recognitionFiles.Count();

                RecognizeFilesDocumentLibrary RFDL = new RecognizeFilesDocumentLibrary();
                foreach (SharePointScan.DAL.RecognitionFile rF in recognitionFiles)
                {
                    recognitionOutput.NowRecognitionFile(rF.FileRef);

                    RFDL.RecognizeFileFromDocumentLibrary(exceprions, rF);

                    // A null result counts as failure; the handler always sets Exception whenever
                    // it sets the result to false.
                    if (rF.RecognitionResult ?? false)
                        recognitionOutput.RecognizedFileComplete();
                    else
                    { 
                        recognitionOutput.RecognizedFileFail(rF.Exception.Message);
                        k++;
                    };

                    recognitionOutput.Progress(++i, j);
                }
            }finally{ 
            // Results are saved even when the loop throws, so records already processed keep their
            // outcome.
            dataBase.SaveChanges();
            }
            recognitionOutput.ResultMessage(j, k);

        }
    }
}
