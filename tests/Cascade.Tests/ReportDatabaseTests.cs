using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.ViewModel;
using Cascade.ViewModel.Report;
using Xunit;

namespace Cascade.Tests
{
    public class ReportDatabaseTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance keeps the database files of separate tests apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cascade-report-" + Guid.NewGuid().ToString("N"));

        public ReportDatabaseTests()
        {
            Directory.CreateDirectory(folder);
            // This path is static; the client database and the direct insert below both use this
            // file.
            WorkspaceSelectionViewModel.WorkspaceFilePath = Path.Combine(folder, "Clients.db");
        }

        public void Dispose()
        {
            // Pooled SQLite connections hold the files open, so they are released before the
            // folder is deleted.
            SQLiteConnection.ClearAllPools();
            // A file that is still held leaves the folder behind rather than failing the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// The real file provider, with the program folder (where the owner file lives) moved to
        /// the test's folder.
        /// </summary>
        private class TestFolderFileIO : FileIOProvider, IFileIOProvider
        {
            private readonly string exePath;
            public TestFolderFileIO(string exePath) { this.exePath = exePath; }
            /// <summary>
            /// Implemented explicitly, so calls made through IFileIOProvider get the test folder.
            /// </summary>
            string IFileIOProvider.GetExePath() => exePath;
        }

        /// <summary>
        /// The owner database, with its own connection open to the test so the stored row can be
        /// read where the registry step of GetOwner (a Windows host) does not run.
        /// </summary>
        private class OwnerFile : FileOwnerDatabase
        {
            public DataTable ReadOwnerTable()
            {
                Initialize();
                var table = new DataTable();
                using (var connection = GetConnection())
                {
                    connection.Open();
                    table.Load(new SQLiteCommand("SELECT * FROM Owner", connection).ExecuteReader());
                }
                return table;
            }
        }

        private FileClientDatabase NewClientDatabase()
        {
            var database = new FileClientDatabase();
            database.SetFileIOProvider(new TestFolderFileIO(folder));
            return database;
        }

        [Fact]
        public void ClientAddedIsFoundByNameEditedAndDeleted()
        {
            var database = NewClientDatabase();
            database.SaveClient(new Client { Name = "Diesel Service Brno", Phone = "123", Email = "a@b.cz", CarNumber = "1B2 3456" });

            // Returns the row's id, or null once no client has that name.
            long? id = database.GetClientIdByName("Diesel Service Brno");
            Assert.NotNull(id);

            // The search matches part of the name, so "Service" finds the one client.
            var client = database.GetClientsAsync("Service").Result.Single();
            Assert.Equal(id, client.Id);
            client.Phone = "456";
            // Saving a client that already has an Id updates its row; the single row with the same
            // Id below shows no second row was added.
            database.SaveClient(client);

            var edited = database.GetClients(null).Single();
            Assert.Equal(id, edited.Id);
            Assert.Equal("456", edited.Phone);
            // Fields left unchanged survive the update.
            Assert.Equal("1B2 3456", edited.CarNumber);

            database.DeleteClient(edited);
            Assert.Null(database.GetClientIdByName("Diesel Service Brno"));
            Assert.Empty(database.GetClients(null));
        }

        [Fact]
        public void CleanUpRemovesBlankClientsExceptThoseATestPlanUses()
        {
            var database = NewClientDatabase();
            // A name of only spaces counts as blank.
            database.SaveClient(new Client { Name = "  ", Phone = "kept" });
            using (var connection = new SQLiteConnection("Data Source=" + WorkspaceSelectionViewModel.WorkspaceFilePath))
            {
                connection.Open();
                // A test plan row referring to this client keeps it from being removed.
                var insert = new SQLiteCommand("INSERT INTO testplans (clientId) SELECT ClientID FROM Clients WHERE Phone = @phone", connection);
                insert.Parameters.AddWithValue("@phone", "kept");
                insert.ExecuteNonQuery();
            }
            database.SaveClient(new Client { Name = "", Phone = "dropped" });
            database.SaveClient(new Client { Name = "Named" });

            var clients = database.GetClients(null);
            // The blank "dropped" client is gone and the blank "kept" one remains. The named
            // client saved with no phone reads back with an empty phone.
            Assert.Equal(new[] { "kept", "" }, clients.Select(c => c.Phone));
        }

        [Fact]
        public void OwnerSavedIsStoredInANewPasswordedFile()
        {
            var database = new OwnerFile();
            database.SetFileIOProvider(new TestFolderFileIO(folder));
            var owner = new Owner { Name = "Jan Novak", Editor = "JN", Company = "Diesel s.r.o.", Department = "Test bench" };

            try
            {
                database.SaveOwner(owner);
                var readBack = database.GetOwner().Result;
                Assert.Equal(new[] { "Jan Novak", "JN", "Diesel s.r.o.", "Test bench" },
                    new[] { readBack.Name, readBack.Editor, readBack.Company, readBack.Department });
            }
            catch (TypeInitializationException) when (!OperatingSystem.IsWindows())
            {
                // The registry step after the row is written: a Windows host.
            }

            // Read over the test's own connection, so the stored row is checked on any host.
            var row = database.ReadOwnerTable().Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "Jan Novak", "JN", "Diesel s.r.o.", "Test bench" },
                new[] { row["Name"], row["Editor"], row["Company"], row["Department"] });
            // A plain SQLite file begins with "SQLite format 3"; its absence shows the file is not
            // stored as a plain database.
            Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(folder, "Owner.db")), 0, 15));
        }

        [Fact]
        public void ExportWritesTheResultsTableOfTheStepsOverAnOlderFile()
        {
            var step = new TestPlanStepViewModel();
            // Rate 42 with tolerance 1 gives bounds of 41 to 43, so 41.9 is in bounds and 43.5 is
            // not.
            step.LoadInformationFromTestPlanStep(new CrTestPlanStepMeasure { Name = "full load", FlowRate = 42, FlowTolerance = 1 });
            var result = new TestPlanStepResultViewModel { TestPlanStep = step, Name = "Result 1" };
            result.Channels.Add(new FlowChannelMeasurementResult { ChannelNumber = 1, FlowRate = 41.9, OverflowRate = 3.2 });
            result.Channels.Add(new FlowChannelMeasurementResult { ChannelNumber = 2, FlowRate = 43.5, OverflowRate = 3.4 });
            result.GetResultForOriginalStep();
            string path = Path.Combine(folder, "Results", "export.xls");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A longer existing file. If the export only overwrote its start, the tail would
            // remain and the line check would fail.
            File.WriteAllText(path, new string('x', 100000));

            // As the module's ExportResults does: the tester opens the file, the report source
            // (the module's steps and results) writes the table into it.
            var tester = new CrTester(new DeviceCommunicator(new TriumphProduct()));
            // The stream is disposed before the file is read back, so everything written has
            // reached the file.
            using (Stream stream = tester.ExportTable(path))
                new ReportViewModel { TestPlanItems = new ObservableCollection<TestPlanItemViewModel> { step, result } }.Save(stream);

            Assert.Equal(new[]
            {
                "Step\tResult\tChannel\tFlow\tFlow in bounds\tOverflow\tOverflow in bounds",
                "full load\tResult 1\t1\t41.9\tTrue\t3.2\tTrue",
                "full load\tResult 1\t2\t43.5\tFalse\t3.4\tTrue"
            }, File.ReadAllLines(path));
        }
    }
}
