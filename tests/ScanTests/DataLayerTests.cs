using System;
using System.Linq;
using SharePointScan.DAL;
using Xunit;

namespace ScanTests
{
    public class DataLayerTests
    {
        [Fact]
        public void QueueRowsSaveAndReadBackWithTheirError()
        {
            Database.Create();
            using (var model = new SharePointScanModelContainer())
            {
                Assert.Equal(new[] { "File was not found", "The file is not image one", "Recognition errors" },
                    model.ExceptionSet.OrderBy(e => e.Id).Select(e => e.Message).ToArray());
                var error = model.ExceptionSet.First(e => e.Message == "Recognition errors");
                model.AddToRecognitionFileSet(new RecognitionFile { WebUrl = "http://w", FileRef = "/sites/scan/Documents/a.png", LibraryTitle = "Documents", RecognitionResult = false, DateRecognition = new DateTime(2026, 1, 2), Exception = error });
                model.AddToRecognitionFileSet(new RecognitionFile { WebUrl = "http://w", FileRef = "/sites/scan/Documents/b.png", LibraryTitle = "Documents", RecognitionResult = true, DateRecognition = new DateTime(2026, 1, 3) });
                model.AddToRecognitionFileSet(new RecognitionFile { WebUrl = "http://w", FileRef = "/sites/scan/Other/c.png", LibraryTitle = "Other" });
                model.SaveChanges();
            }
            using (var model = new SharePointScanModelContainer())
            {
                string fileRef = "/sites/scan/Documents/";
                var rows = model.RecognitionFileSet
                    .Where(e => e.WebUrl == "http://w" && e.FileRef.Contains(fileRef) && e.RecognitionResult != null)
                    .Select(s => new { Date = s.DateRecognition, s.FileRef, Result = (true == s.RecognitionResult) ? "ok" : "error:" + s.Exception.Message })
                    .OrderByDescending(s => s.Date).ToArray();
                Assert.Equal(new[] { "ok", "error:Recognition errors" }, rows.Select(r => r.Result).ToArray());
                Assert.Equal("/sites/scan/Documents/b.png", rows[0].FileRef);
                Assert.Null(model.RecognitionFileSet.Single(e => e.FileRef == "/sites/scan/Other/c.png").RecognitionResult);
            }
        }
    }
}
