// Stand-in for the Jet OLE DB 4.0 provider (Provider=Microsoft.Jet.OleDb.4.0; Extended Properties=Excel 8.0),
// which does not exist here: Mono's System.Data.OleDb throws NotImplementedException and its finalizer then
// ends the process. Compiled into dangan.dll, these System.Data.OleDb types win over the framework's (CS0436).
// Only what system/zhigonginto.aspx.cs calls: the workbook (.xls) is read with ExcelDataReader, as Jet shows it:
// each sheet a table named "<sheet>$", the first row the column names (blank ones F1, F2, ...).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public class OleDbConnection : IDisposable
    {
        private readonly string dataSource;
        internal DataSet Workbook;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object value;
            // Only Data Source is read; Extended Properties such as HDR or IMEX are ignored. The
            // first row therefore always names the columns, where Jet would honour HDR=No.
            dataSource = builder.TryGetValue("Data Source", out value) ? value.ToString() : "";
        }

        public void Open()
        {
            Workbook = new DataSet();
            using (FileStream stream = File.Open(dataSource, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (IExcelDataReader reader = CreateReader(stream))
            {
                do
                {
                    DataTable table = new DataTable(reader.Name + "$");
                    bool heading = true;
                    while (reader.Read())
                    {
                        if (heading)
                        {
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                string name = Convert.ToString(reader.GetValue(i)).Trim();
                                if (name == "" || table.Columns.Contains(name)) name = "F" + (i + 1);
                                // Every column is typed object and keeps each cell's own value
                                // type, whereas Jet picks one type per column.
                                table.Columns.Add(name, typeof(object));
                            }
                            heading = false;
                            continue;
                        }
                        object[] row = new object[table.Columns.Count];
                        for (int i = 0; i < row.Length; i++)
                        {
                            row[i] = i < reader.FieldCount && reader.GetValue(i) != null ? reader.GetValue(i) : DBNull.Value;
                        }
                        table.Rows.Add(row);
                    }
                    Workbook.Tables.Add(table);
                } while (reader.NextResult());
            }
        }

        // a file that is no workbook gets Jet's message
        private static IExcelDataReader CreateReader(Stream stream)
        {
            try
            {
                return ExcelReaderFactory.CreateReader(stream);
            }
            catch (ExcelDataReader.Exceptions.ExcelReaderException e)
            {
                throw new InvalidOperationException("外部表不是预期的格式。", e);
            }
        }

        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            if (schema != OleDbSchemaGuid.Tables) throw new NotSupportedException(schema.ToString());
            if (Workbook == null) throw new InvalidOperationException("连接未打开。");
            DataTable tables = new DataTable("Tables");
            // Only these two columns are filled and the restrictions are ignored; the provider's
            // table also has TABLE_CATALOG, TABLE_SCHEMA and more.
            tables.Columns.Add("TABLE_NAME", typeof(string));
            tables.Columns.Add("TABLE_TYPE", typeof(string));
            List<string> names = new List<string>();
            foreach (DataTable table in Workbook.Tables) names.Add(table.TableName);
            names.Sort(StringComparer.OrdinalIgnoreCase);
            foreach (string name in names) tables.Rows.Add(name, "TABLE");
            return tables;
        }

        public void Close()
        {
            Workbook = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class OleDbDataAdapter : IDisposable
    {
        private readonly string selectCommandText;
        private readonly OleDbConnection connection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            this.selectCommandText = selectCommandText;
            connection = selectConnection;
        }

        // SELECT * FROM [Sheet1$]
        public int Fill(DataSet dataSet, string srcTable)
        {
            Match m = Regex.Match(selectCommandText, @"^\s*SELECT\s+\*\s+FROM\s+\[([^\]]+)\]\s*$", RegexOptions.IgnoreCase);
            if (!m.Success) throw new NotSupportedException(selectCommandText);
            // This needs the connection already open, unlike DbDataAdapter.Fill, which opens a
            // closed connection itself.
            if (connection.Workbook == null) throw new InvalidOperationException("连接未打开。");
            if (!connection.Workbook.Tables.Contains(m.Groups[1].Value)) throw new ArgumentException("找不到表 " + m.Groups[1].Value);
            DataTable table = connection.Workbook.Tables[m.Groups[1].Value].Copy();
            table.TableName = srcTable;
            dataSet.Tables.Add(table);
            return table.Rows.Count;
        }

        public void Dispose()
        {
        }
    }
}
