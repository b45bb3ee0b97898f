/*
 * Writes and reads comma-separated files, taking columns either by reflection over public
 * properties or from DataTable columns and rows. Each save that takes a directory and a name
 * builds the path "dirPath\fileName.csv" and creates a missing directory. It writes a header only
 * when the file is new and then adds rows. These saves return false on empty input or on any
 * exception. The loaders split lines on commas, map the header names onto properties or onto typed
 * DataTable columns, and return null for a missing file, fewer than two lines or any failure.
 * Save_DataColumnsToCsv creates the header file that Save_DataRowToCsv needs, because
 * Save_DataRowToCsv refuses a file that does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace AuroraUIComponent.Util
{
    public class CSV_Manager
    {
        /// <summary>
        /// GetInstance creates this shared instance on its first call and hands it out after that;
        /// the public constructor still allows separate instances, each with its own buffers.
        /// </summary>
        private static CSV_Manager _instance;

        /// <summary>
        /// These buffers are reused across calls on one instance and cleared before each use, with
        /// one header and row pair per save method.
        /// </summary>
        private StringBuilder _sbListToCsvHeader;
        private StringBuilder _sbListToCsvRow;

        private StringBuilder _sbObjToCsvHeader;
        private StringBuilder _sbObjToCsvRow;

        private StringBuilder _sbDataColumnsToCsvHeader;
        private StringBuilder _sbDataColumnsToCsvRow;


        public static CSV_Manager GetInstance()
        {
            if (_instance == null) { _instance = new CSV_Manager(); }

            return _instance;
        }

        public CSV_Manager()
        {
            this.InitStringBuilder();
        }

        private void InitStringBuilder()
        {
            _sbListToCsvHeader = new StringBuilder();
            _sbListToCsvRow = new StringBuilder();

            _sbObjToCsvHeader = new StringBuilder();
            _sbObjToCsvRow = new StringBuilder();

            _sbDataColumnsToCsvHeader = new StringBuilder();
            _sbDataColumnsToCsvRow = new StringBuilder();
        }
        /// <summary>
        /// Splits the path and drops a ".csv" extension from the name, as the overload below adds
        /// it, e.g. "C:\log\a.csv" and "C:\log\a" are both written to "C:\log\a.csv".
        /// </summary>
        public bool Save_ListToCsv<T>(string fullPath, List<T> dataList, bool useHeader = true, FileMode fileMode = FileMode.Append)
        {
            string dirPath = Path.GetDirectoryName(fullPath);
            string fileName = FileNameWithoutCsv(fullPath);

            return Save_ListToCsv<T>(dirPath, fileName, dataList, useHeader, fileMode);
        }
        public bool Save_ListToCsv<T>(string dirPath, string fileName, List<T> dataList, bool useHeader = true, FileMode fileMode = FileMode.Append)
        {
            try
            {
                // An empty list gives false and leaves any existing file untouched, because the
                // properties for the header come from the first element.
                if (dataList == null || dataList.Count == 0) { return false; }

                // The separator is a fixed backslash: dirPath "C:\log" and fileName "a" give
                // "C:\log\a.csv", and an empty dirPath leaves the name relative to the working
                // directory.
                string fileNameWithExt = (string.IsNullOrEmpty(dirPath)) ? (fileName + ".csv") : (dirPath + "\\" + fileName + ".csv");

                bool isFileExists;

                if (!File.Exists(fileNameWithExt)) // file is not exist
                {
                    if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    // A new file is opened with OpenOrCreate whatever mode was passed, so the
                    // caller's mode matters only when the file already exists.
                    fileMode = FileMode.OpenOrCreate;
                    isFileExists = false;
                }
                else
                {
                    isFileExists = true;
                }

                using (FileStream fs = new FileStream(fileNameWithExt, fileMode, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter wr = new StreamWriter(fs))
                    {
                        wr.AutoFlush = true;

                        PropertyInfo[] propInfos;
                        // The properties of the first element's runtime type set the column order
                        // for the header and for every row.
                        propInfos = dataList[0].GetType().GetProperties();

                        //Write Header to CSV File
                        if (!isFileExists ||
                             fileMode == FileMode.Create)
                        {
                            // The enclosing check lets a header in only for a new file, or when
                            // Create truncates an existing one; with the default Append, an
                            // existing file gets rows only.
                            if (useHeader)
                            {
                                _sbListToCsvHeader.Clear();

                                foreach (PropertyInfo item in propInfos)
                                {
                                    _sbListToCsvHeader.Append(item.Name);
                                    _sbListToCsvHeader.Append(",");
                                }

                                wr.WriteLine(_sbListToCsvHeader.ToString().TrimEnd(new char[] { ',' }));
                            }
                        }


                        foreach (T item in dataList)
                        {
                            _sbListToCsvRow.Clear();

                            foreach (PropertyInfo propInfo in propInfos)
                            {
                                // Convert.ToString gives "" for a null property value, so a null
                                // becomes an empty field.
                                _sbListToCsvRow.Append(Convert.ToString(propInfo.GetValue(item)));
                                _sbListToCsvRow.Append(",");                                
                            }

                            // Only the last comma is cut, so empty trailing fields are kept.
                            wr.WriteLine(_sbListToCsvRow.ToString(0, Math.Max(0, _sbListToCsvRow.Length - 1)));
                        }

                        // Close The Stream
                        wr.Close();
                    }

                    fs.Close();
                }

                return true;
            }
            catch  
            {
                // Every exception, from directory creation to a property getter that throws,
                // becomes false, so the caller cannot tell the cause.
                return false;
            }
        }

        /// <summary>
        /// Writes one object as one row to filePath. dirPath is used only as the directory to
        /// create when filePath does not exist, so filePath must already contain that directory and
        /// the extension.
        /// </summary>
        public bool Save_ObjToCsv<T>(string dirPath, string filePath, T data, bool useHeader = true)
        {
            try
            {
                if (data == null) { return false; }

                FileMode fileMode = FileMode.OpenOrCreate;
                bool isFileExists;

                if (!File.Exists(filePath)) // file is not exist
                {
                    if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    fileMode = FileMode.OpenOrCreate;
                    isFileExists = false;
                }
                else
                {
                    // An existing file is always appended to, so repeated calls add one row each
                    // and the file keeps a single header.
                    fileMode = FileMode.Append;
                    isFileExists = true;
                }

                using (FileStream fs = new FileStream(filePath, fileMode, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter wr = new StreamWriter(fs))
                    {
                        wr.AutoFlush = true;

                        PropertyInfo[] propInfos;
                        // The runtime type of data, not T, decides which properties are written
                        // and in what order.
                        propInfos = data.GetType().GetProperties();

                        //Write Header to CSV File
                        if (!isFileExists)
                        {
                            if (useHeader)
                            {
                                this._sbObjToCsvHeader.Clear();

                                foreach (PropertyInfo item in propInfos)
                                {
                                    this._sbObjToCsvHeader.Append(item.Name);
                                    this._sbObjToCsvHeader.Append(",");
                                }

                                wr.WriteLine(_sbObjToCsvHeader.ToString().TrimEnd(new char[] { ',' }));
                            }
                        }

                        #region 값 쓰기

                        // Write to the file using StreamWriter class

                        _sbObjToCsvRow.Clear();

                        foreach (PropertyInfo propInfo in propInfos)
                        {
                            _sbObjToCsvRow.Append(Convert.ToString(propInfo.GetValue(data)));
                            _sbObjToCsvRow.Append(",");
                        }

                        wr.WriteLine(_sbObjToCsvRow.ToString(0, Math.Max(0, _sbObjToCsvRow.Length - 1)));

                        // Close the Stream
                        #endregion

                        wr.Close();
                    }

                    fs.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Read Data from CSV File to List of T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath">TEST.csv</param>
        /// <returns></returns>
        public List<T> Load_ListFromCsv<T>(string filePath) where T : class
        {
            if (!File.Exists(filePath)) { return null; }

            try
            {
                string[] lines = File.ReadAllLines(filePath);

                // A file holding only a header gives null rather than an empty list, so callers
                // get null both for a missing file and for one with no data.
                if (lines.Length < 2) return null;

                List<T> returnData = new List<T>();
                string[] propNames = lines[0].Split(',');
                int arrSize = propNames.Length;

                // A header ending in a comma, as Save_DataTableToCsv writes it, splits into a
                // trailing empty name, which is dropped; "A,B," gives three parts and arrSize 2.
                if (propNames[arrSize - 1] == string.Empty) arrSize--;

                for (int i = 1; i < lines.Length; i++)
                {
                    string[] fieldValues = lines[i].Split(',');

                    // T needs a public parameterless constructor; without one CreateInstance
                    // throws and the whole load returns null.
                    T instance = Activator.CreateInstance<T>();

                    for (int j = 0; j < arrSize; j++)
                    {
                        // Header names must match property names exactly, including case; a name
                        // with no matching writable property is skipped, leaving that property at
                        // its default.
                        PropertyInfo propInfo = instance.GetType().GetProperty(propNames[j]);

                        if (propInfo != null && propInfo.CanWrite)
                        {
                            // A line with fewer fields than the header throws on fieldValues[j],
                            // and ChangeType throws for text it cannot convert, such as "abc" to
                            // int; either way the catch returns null for the whole file, not a
                            // partial list.
                            propInfo.SetValue(instance, Convert.ChangeType(fieldValues[j], propInfo.PropertyType));
                        }
                    }

                    returnData.Add(instance);
                }

                return returnData;
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// Creates the file with a header of the column names so that Save_DataRowToCsv calls,
        /// which only add to an existing file, can follow.
        /// </summary>
        public bool Save_DataColumnsToCsv(string dirPath, string fileName, System.Data.DataColumnCollection dataCols)
        {
            try
            {
                if (dataCols == null || dataCols.Count == 0) { return false; }

                string fileNameWithExt = (string.IsNullOrEmpty(dirPath)) ? (fileName + ".csv") : (dirPath + "\\" + fileName + ".csv");

                FileMode fileMode = FileMode.OpenOrCreate;
                bool isFileExists;

                if (!File.Exists(fileNameWithExt)) // file is not exist
                {
                    if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    fileMode = FileMode.OpenOrCreate;
                    isFileExists = false;
                }
                else
                {
                    fileMode = FileMode.Append;
                    isFileExists = true;
                }


                using (FileStream fs = new FileStream(fileNameWithExt, fileMode, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter wr = new StreamWriter(fs))
                    {
                        wr.AutoFlush = true;



                        #region Write Header to CSV File
                        // An existing file is opened but nothing is written to it, and the method
                        // still returns true, so calling it once per run keeps a single header.
                        if (!isFileExists)
                        {
                            _sbDataColumnsToCsvRow.Clear();

                            foreach (System.Data.DataColumn item in dataCols)
                            {
                                _sbDataColumnsToCsvRow.Append(item.ColumnName);
                                _sbDataColumnsToCsvRow.Append(",");
                            }

                            // Columns Seq and Time give "Seq,Time": the trailing comma is trimmed
                            // here, unlike in Save_DataTableToCsv.
                            wr.WriteLine(_sbDataColumnsToCsvRow.ToString().TrimEnd(new char[] { ',' }));
                        }

                        #endregion

                        wr.Close();
                    }

                    fs.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }

        }

        public bool Save_DataRowToCsv(string dirPath, string fileName, System.Data.DataRow dataRow)
        {
            try
            {
                if (dataRow == null) { return false; }

                string fileNameWithExt = (string.IsNullOrEmpty(dirPath)) ? (fileName + ".csv") : (dirPath + "\\" + fileName + ".csv");

                // Rows are added only to a file that exists, so a missing header file gives false
                // instead of a file without a header.
                if (!File.Exists(fileNameWithExt)) return false;

                using (FileStream fs = new FileStream(fileNameWithExt, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter wr = new StreamWriter(fs))
                    {
                        wr.AutoFlush = true;

                        // Each item is joined by its ToString, with DBNull giving an empty field;
                        // the row is written whether or not its width matches the header.
                        string oneLine = string.Join(",", dataRow.ItemArray);
                        wr.WriteLine(oneLine);

                        // Close The Stream
                        wr.Close();
                    }

                    fs.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// As with the list overload, a ".csv" extension is dropped from the name and added again.
        /// </summary>
        public bool Save_DataTableToCsv(string fullPath, System.Data.DataTable dataTable)
        {
            var dirPath = Path.GetDirectoryName(fullPath);
            var fileName = FileNameWithoutCsv(fullPath);

            return this.Save_DataTableToCsv(dirPath, fileName, dataTable);
        }

        /// <summary>
        /// Seq,Time,Time,IPC_X,R_PC_X,IPC_Wt,R_PC_Wt  , One property per element and one object per rows .
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="fileName"></param>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        public bool Save_DataTableToCsv(string dirPath, string fileName, System.Data.DataTable dataTable)
        {
            try
            {
                // A table with columns but no rows gives false and writes no header either.
                if (dataTable == null || dataTable.Columns.Count == 0 || dataTable.Rows.Count == 0) { return false; }

                string fileNameWithExt = (string.IsNullOrEmpty(dirPath)) ? (fileName + ".csv") : (dirPath + "\\" + fileName + ".csv");

                FileMode fileMode = FileMode.OpenOrCreate;
                bool isFileExists;

                if (!File.Exists(fileNameWithExt)) // file is not exist
                {
                    if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    fileMode = FileMode.OpenOrCreate;
                    isFileExists = false;
                }
                else
                {
                    fileMode = FileMode.Append;
                    isFileExists = true;
                }

                using (FileStream fs = new FileStream(fileNameWithExt, fileMode, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter wr = new StreamWriter(fs))
                    {
                        wr.AutoFlush = true;

                        #region Write Header to CSV File
                        if (!isFileExists)
                        {
                            string headers = string.Empty;

                            foreach (System.Data.DataColumn column in dataTable.Columns)
                            {
                                // For columns Seq and Time this builds "Seq,Time,", which is
                                // written without trimming.
                                headers = headers + column.ColumnName + ",";
                            }

                            wr.WriteLine(headers);
                        }
                        #endregion

                        // Write to the file using StreamWriter class

                        #region 값 쓰기

                        foreach (System.Data.DataRow dataRow in dataTable.Rows)
                        {
                            // This is the same row format as Save_DataRowToCsv, so this method and
                            // the Save_DataColumnsToCsv plus Save_DataRowToCsv pair produce files
                            // that differ only in the header's trailing comma.
                            string oneLine = string.Join(",", dataRow.ItemArray);
                            wr.WriteLine(oneLine);
                        }

                        // Close The Stream
                        #endregion

                        wr.Close();
                    }

                    fs.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The name of a full path without a ".csv" extension, which the name overloads add.
        /// </summary>
        private static string FileNameWithoutCsv(string fullPath)
        {
            // The extension match ignores case, so "a.CSV" gives "a"; any other extension is kept,
            // so "a.txt" gives "a.txt" and is saved as "a.txt.csv".
            return string.Equals(Path.GetExtension(fullPath), ".csv", StringComparison.OrdinalIgnoreCase) ? Path.GetFileNameWithoutExtension(fullPath) : Path.GetFileName(fullPath);
        }

        private string[] WriteSafeReadAllLines(string path)
        {
            // FileShare.ReadWrite lets the read go ahead while another handle has the file open
            // for writing, and the save methods open it with the same sharing.
            using (var csv = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var sr = new StreamReader(csv))
                {
                    List<string> file = new List<string>();
                    while (!sr.EndOfStream)
                    {
                        file.Add(sr.ReadLine());
                        // Pauses 5 ms after each line, so a file of 1,000 lines takes at least 5
                        // seconds to read.
                        Thread.Sleep(5);
                    }

                    return file.ToArray();
                }
            }
        }

        internal System.Data.DataTable Load_DataTableFromCsv(string filePath)
        {
            if (!File.Exists(filePath)) return null;

            try
            {
                string[] lines = WriteSafeReadAllLines(filePath);

                if (lines.Length < 2) return null;

                System.Data.DataTable retDataTable = new System.Data.DataTable();

                string[] colums = lines[0].Split(',');

                foreach (var col in colums)
                {
                    // Only a column named exactly "Time" is typed DateTime; every other column,
                    // "Seq" included, is double, so a non-numeric field makes the cell assignment
                    // throw and the load return null.
                    if (col == "Time")
                        retDataTable.Columns.Add(col, typeof(DateTime));
                    else
                        retDataTable.Columns.Add(col, typeof(double));
                }


                // Seq,Time,Time,IPC_X(0,1,2,3,4)  Seq,Time,IPC_X(0,1,2,
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] fieldValues = lines[i].Split(',');

                    System.Data.DataRow dataRow = retDataTable.NewRow();
                    // The last header entry is skipped when it is empty, as the header that
                    // Save_DataTableToCsv writes ends in a comma.
                    for (int j = 0; j < colums.Length - (colums[colums.Length - 1] == string.Empty ? 1 : 0); j++)
                    {
                        // An empty field leaves the cell DBNull; the DataRow setter converts a
                        // non-empty field to the column's type.
                        if (!string.IsNullOrEmpty(fieldValues[j]))
                            dataRow[retDataTable.Columns[j]] = fieldValues[j];
                    }

                    // A line with fewer fields than the header columns in use throws on
                    // fieldValues[j], and the whole load then gives null.
                    retDataTable.Rows.Add(dataRow);
                }

                return retDataTable;
            }
            catch
            {
                return null;
            }
        }
    }
}
