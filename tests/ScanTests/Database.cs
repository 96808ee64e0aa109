using System;
using System.Data.SQLite;
using System.IO;

namespace ScanTests
{
    /// <summary>A fresh database folder made by the data layer's schema script.</summary>
    public static class Database
    {
        public static string Create()
        {
            string folder = Path.Combine(Path.GetTempPath(), "scantests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (var connection = new SQLiteConnection("data source=" + Path.Combine(folder, "SharePointScan.db")))
            {
                connection.Open();
                using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")), connection))
                    command.ExecuteNonQuery();
            }
            Environment.SetEnvironmentVariable("SHAREPOINTSCAN_DATA", folder);
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);
            return folder;
        }
    }
}
