using System;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.SharePoint;
using Xunit;

namespace ScanTests
{
    /// <summary>004: the recognition console run through its Main on a queue of files.</summary>
    [Collection("site")]
    public class RecognizerTests
    {
        [Fact]
        public void RecognizesTheQueueAndRecordsKnownAndUnknownErrors()
        {
            SPList library = Site.NewLibrary();
            string column = library.Fields.Add("Содержание документа", SPFieldType.Note, false);
            string root = library.RootFolder.ServerRelativeUrl;
            Site.Put(root + "/Договор.png", Site.WordsImage());
            Site.Put(root + "/notes.txt", Encoding.UTF8.GetBytes("not an image"));
            Site.Sql("delete from RecognitionFileSet");
            foreach (var row in new[] { new[] { "/Договор.png", library.Title }, new[] { "/notes.txt", library.Title }, new[] { "/missing.png", library.Title }, new[] { "/x.png", "NoSuchLibrary" } })
                Site.Sql("insert into RecognitionFileSet (WebUrl, FileRef, LibraryTitle) values (@p0, @p1, @p2)", Site.Url, root + row[0], row[1]);

            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Type.GetType("RecognitionTextItemsInLibraryDocuments.Program, RecognitionTextItemsInLibraryDocuments", true)
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(console);
            }

            string text = (string)library.GetItemById(1)[column];
            Assert.Contains("Договор", text);
            Assert.Contains("Invoice", text);
            Assert.Equal(1L, Site.Sql("select count(*) from RecognitionFileSet where FileRef = @p0 and RecognitionResult = 1 and DateRecognition is not null and Exception_Id is null", root + "/Договор.png"));
            Assert.Equal("The file is not image one", Site.Sql("select e.Message from RecognitionFileSet r join ExceptionSet e on e.Id = r.Exception_Id where r.FileRef = @p0 and r.RecognitionResult = 0", root + "/notes.txt"));
            Assert.Equal("File was not found", Site.Sql("select e.Message from RecognitionFileSet r join ExceptionSet e on e.Id = r.Exception_Id where r.FileRef = @p0", root + "/missing.png"));
            string unknown = (string)Site.Sql("select e.Message from RecognitionFileSet r join ExceptionSet e on e.Id = r.Exception_Id where r.FileRef = @p0", root + "/x.png");
            Assert.Contains("NoSuchLibrary", unknown);
            Assert.StartsWith("List 'NoSuchLibrary' does not exist", unknown);
            Assert.Equal(4L, Site.Sql("select count(*) from ExceptionSet"));

            string printed = output.ToString();
            Assert.Contains("Total items for recognition - 4", printed);
            Assert.Contains("Now is being processed:  " + root + "/notes.txt", printed);
            Assert.Contains("Recognition error: File was not found", printed);
            Assert.Contains("Number of successfully identified files - 1", printed);
            Assert.Contains("Number of recognition errors - 3", printed);
        }
    }
}
