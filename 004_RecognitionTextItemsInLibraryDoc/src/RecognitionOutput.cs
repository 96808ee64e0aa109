/*
 * Prints recognition progress to the console, with per-file lines whose labels come from resources
 * and the percentage done in the window title. Calls are expected in this order: InitialMessage,
 * then for each file NowRecognitionFile, one of RecognizedFileComplete or RecognizedFileFail, and
 * Progress, then ResultMessage.
 */
using System;

namespace RecognitionTextItemsInLibraryDocuments
{
    /// <summary>
    /// Вывод информации о распознавании
    /// </summary>
    class RecognitionOutput
    {
        public void RecognizedFileFail(string exceptionMessage)
        {
            Console.WriteLine(@"     {0}: {1}", Strings.RecognitionErrorMessage, exceptionMessage);
        }
        public void RecognizedFileComplete()
        {
            Console.WriteLine(@"     {0}", Strings.FileRecognizedMessage);
        }

        public void Progress(int counter, int countItems)
        {
            // Formats the share with two decimals, e.g. counter 1 of 3 gives 33.33 %.
            Console.Title = Strings.Progress + " - " + (100.0 * counter / countItems).ToString("0.00")  + " %";
        }

        public void NowRecognitionFile(string fileRef)
        {
            Console.WriteLine("{1}:  {0}", fileRef, Strings.NowIsProceedingMessage);
        }

        public void InitialMessage(int count)
        {
            Console.WriteLine("{1} - {0}", count, Strings.TotalItemsForRecognitionMessage);
            Console.Title = Strings.Progress + " - " + "0 %";
        }

        public void ResultMessage(int countItems, int countException)
        {
            // Forces the title to 100.00 % before the totals.
            Progress(1, 1);
            Console.WriteLine(@"/*******************************************************/");
            // Successes are derived as total minus failures, e.g. 10 and 2 gives 8.
            Console.WriteLine("{1} - {0}", countItems - countException, Strings.CountOfSuccessfullyRecognizedFilesMessage);
            Console.WriteLine("{1} - {0}", countException, Strings.CountOfExceptionsMessage);
        }
    }
}
