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

        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "csv_" + Guid.NewGuid().ToString("N"));

        // The manager joins folder and name with a backslash, as on Windows.
        private string PathOf(string name) => _Dir + "\\" + name + ".csv";

        public void Dispose()
        {
            foreach (var name in new[] { "list", "table" })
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

            Assert.Equal(new[] { "Name,Count", "a,1", "b,2" }, File.ReadAllLines(PathOf("list")));
            Assert.Equal(2, loaded.Count);
            Assert.Equal(("b", 2), (loaded[1].Name, loaded[1].Count));
        }

        [Fact]
        public void EmptyListIsRefusedAndWritesNothing()
        {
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

            Assert.Equal(new[] { "Seq,Time,", "1,t1", "1,t1" }, File.ReadAllLines(PathOf("table")));
        }
    }
}
