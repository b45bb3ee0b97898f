/*
 * Round-trips CSV_Manager's writers and readers through files in a temporary folder that each test
 * instance names for itself. The writers take either a folder and a bare name or a single full
 * path ending in ".csv". The tests read the written lines back with File.ReadAllLines to pin down
 * each writer's exact header and row format. Among those details are trailing commas, a header
 * written only once when appending, and empty last fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using AuroraUIComponent.Util;
using Xunit;

namespace AuroraUIComponent.Tests
{
    public class CsvManagerTests : IDisposable
    {
        public class Row
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        public class Note
        {
            public int Id { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// The folder is not created up front, so a refused save can be checked to leave nothing
        /// behind.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "csv_" + Guid.NewGuid().ToString("N"));

        // The manager joins folder and name with a backslash, as on Windows.
        private string PathOf(string name) => _Dir + "\\" + name + ".csv";

        /// <summary>
        /// Each file a test may write is deleted by its PathOf path before the folder goes; the
        /// folder itself is removed only if a writer created it.
        /// </summary>
        public void Dispose()
        {
            foreach (var name in new[] { "list", "table", "obj" })
            {
                File.Delete(PathOf(name));
            }
            if (Directory.Exists(_Dir))
            {
                Directory.Delete(_Dir, true);
            }
        }

        [Fact]
        public void ListSavedIsReadBack()
        {
            var csv = new CSV_Manager();
            var rows = new List<Row> { new Row { Name = "a", Count = 1 }, new Row { Name = "b", Count = 2 } };

            Assert.True(csv.Save_ListToCsv(_Dir, "list", rows));
            var loaded = csv.Load_ListFromCsv<Row>(PathOf("list"));

            // The list writer puts the property names in declaration order with no trailing comma,
            // then one line per item.
            Assert.Equal(new[] { "Name,Count", "a,1", "b,2" }, File.ReadAllLines(PathOf("list")));
            Assert.Equal(2, loaded.Count);
            Assert.Equal(("b", 2), (loaded[1].Name, loaded[1].Count));
        }

        [Fact]
        public void EmptyListIsRefusedAndWritesNothing()
        {
            // An empty list returns false instead of writing a file with only a header.
            Assert.False(new CSV_Manager().Save_ListToCsv(_Dir, "list", new List<Row>()));
            Assert.False(File.Exists(PathOf("list")));
        }

        [Fact]
        public void DataTableIsWrittenWithHeaderOnce()
        {
            var csv = new CSV_Manager();
            var table = new DataTable();
            table.Columns.Add("Seq", typeof(int));
            table.Columns.Add("Time", typeof(string));
            table.Rows.Add(1, "t1");

            Assert.True(csv.Save_DataTableToCsv(_Dir, "table", table));
            Assert.True(csv.Save_DataTableToCsv(_Dir, "table", table));

            // The table writer ends its header with a comma but not its rows; the second save to
            // the same file appends the row without a second header, giving three lines.
            Assert.Equal(new[] { "Seq,Time,", "1,t1", "1,t1" }, File.ReadAllLines(PathOf("table")));
        }
    
        [Fact]
        public void EmptyLastFieldIsKeptByListAndObjectWriters()
        {
            var csv = new CSV_Manager();
            var note = new Note { Id = 1, Text = null };

            Assert.True(csv.Save_ListToCsv(_Dir, "list", new List<Note> { note }));
            // Save_ObjToCsv takes the full file path as its second argument, unlike the list
            // writer, which takes a bare name.
            Assert.True(csv.Save_ObjToCsv(_Dir, PathOf("obj"), note));

            // A null last property is written as an empty field, so the row ends in a comma.
            Assert.Equal(new[] { "Id,Text", "1," }, File.ReadAllLines(PathOf("obj")));
            // Loading a list whose last field is empty still yields the item with its Id.
            Assert.Equal(1, Assert.Single(csv.Load_ListFromCsv<Note>(PathOf("list"))).Id);
        }

        [Fact]
        public void FullPathEndingInCsvIsWrittenAsGiven()
        {
            var csv = new CSV_Manager();
            var table = new DataTable();
            table.Columns.Add("Seq", typeof(int));
            table.Rows.Add(1);

            // These overloads take one path ending in ".csv" and write to it as given, where
            // PathOf expects the files to be.
            Assert.True(csv.Save_ListToCsv(Path.Combine(_Dir, "list.csv"), new List<Row> { new Row { Name = "a", Count = 1 } }));
            Assert.True(csv.Save_DataTableToCsv(Path.Combine(_Dir, "table.csv"), table));

            Assert.True(File.Exists(PathOf("list")));
            Assert.True(File.Exists(PathOf("table")));
        }

        [Fact]
        public void HeaderFromTheColumnWriterLoadsItsLastColumn()
        {
            var csv = new CSV_Manager();
            var table = new DataTable();
            table.Columns.Add("Seq", typeof(int));
            table.Columns.Add("Value", typeof(int));
            table.Rows.Add(1, 7);

            Assert.True(csv.Save_DataColumnsToCsv(_Dir, "table", table.Columns));
            Assert.True(csv.Save_DataRowToCsv(_Dir, "table", table.Rows[0]));

            // The header from Save_DataColumnsToCsv ends in a comma, yet the last column "Value"
            // still loads, and its number comes back as a double.
            Assert.Equal(7.0, csv.Load_DataTableFromCsv(PathOf("table")).Rows[0]["Value"]);
        }
    }
}
