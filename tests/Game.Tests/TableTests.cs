/*
 * Checks how the CSV table loader reads a Tips.csv file that each test writes into its own
 * temporary Resources/csv folder, with EngineHost.AssetsPath pointed at that folder. Each test
 * writes the file, resets EngineLoop, and then reads ETips rows through LBase. The tests cover the
 * header row, empty or missing files, a repeated column, a failed conversion, and a table that
 * stays cached until DBase.UnLoad. The constructor and Dispose both unload ETips, so a table
 * cached by one test is never seen by the next.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The table reading rules of DBHelper, DStorage and DBase, on CSV files of the test's own.</summary>
    public class TableTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no dashes, so each test instance gets a
        /// folder name of its own.
        /// </summary>
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "table-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is captured before the constructor changes the path, so Dispose can put it back.
        /// </summary>
        readonly string m_SavedAssets = EngineHost.AssetsPath;

        public TableTests()
        {
            DBase.UnLoad<ETips>();
            Directory.CreateDirectory(Path.Combine(m_Dir, "Resources", "csv"));
            EngineHost.AssetsPath = m_Dir;
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            DBase.UnLoad<ETips>();
            EngineHost.AssetsPath = m_SavedAssets;
            EngineLoop.Reset();
            // The delete is recursive because the folder still holds Resources/csv and the written
            // file.
            Directory.Delete(m_Dir, true);
        }

        void Write(string text)
        {
            File.WriteAllText(Path.Combine(m_Dir, "Resources", "csv", "Tips.csv"), text);
            // Every write is followed by a reset, as in the constructor, before the table is read.
            EngineLoop.Reset();
        }

        [Fact]
        public void HeaderRowNamesThePropertiesAndIsNotARow()
        {
            // The Unknown column matches no property and is passed over. The quoted field keeps
            // its comma, so row 2 reads "a, b".
            Write("ID,Content,Unknown\n1,hello,x\n2,\"a, b\",y\n");
            Assert.Equal(new[] { 1, 2 }, LBase.ListAll<ETips>().Select(t => t.ID).ToArray());
            Assert.Equal("a, b", LBase.Get<ETips>(2).Content);
        }

        [Fact]
        public void EmptyOrMissingFileGivesAnEmptyTable()
        {
            Write("");
            Assert.Empty(LBase.ListAll<ETips>());
            // The empty table from the first read is still cached, so it is unloaded before the
            // file is deleted.
            DBase.UnLoad<ETips>();
            File.Delete(Path.Combine(m_Dir, "Resources", "csv", "Tips.csv"));
            EngineLoop.Reset();
            Assert.Empty(LBase.ListAll<ETips>());
        }

        [Fact]
        public void RepeatedColumnThrows()
        {
            Write("ID,ID\n1,1\n");
            // ToList makes the whole table be read inside the lambda, so the throw is caught there
            // even if the rows are produced lazily.
            Assert.ThrowsAny<ArgumentException>(() => LBase.ListAll<ETips>().ToList());
        }

        [Fact]
        public void FailedConversionIsLoggedAndTheRowKept()
        {
            string logged = null;
            // Only Error entries are kept, and each one overwrites the last.
            Application.LogCallback log = (c, s, t) => { if (t == LogType.Error) logged = c; };
            Application.logMessageReceived += log;
            try
            {
                Write("ID,Content\nx,kept\n");
                ETips row = LBase.ListAll<ETips>().Single();
                // "x" cannot become an int, so ID stays at its default of 0 while Content is still
                // filled in.
                Assert.Equal(0, row.ID);
                Assert.Equal("kept", row.Content);
                Assert.Contains("ID", logged);
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
        }

        [Fact]
        public void CachedTableIsNotReReadUntilUnloaded()
        {
            Write("ID,Content\n1,first\n");
            Assert.Equal("first", LBase.Get<ETips>(1).Content);
            Write("ID,Content\n1,second\n");
            // The file now says "second", but the cached row is still returned.
            Assert.Equal("first", LBase.Get<ETips>(1).Content);
            DBase.UnLoad<ETips>();
            Assert.Equal("second", LBase.Get<ETips>(1).Content);
        }
    }
}
