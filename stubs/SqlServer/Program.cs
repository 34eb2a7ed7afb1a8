// Stand-in for Microsoft SQL Server, which cannot be installed here.
// It speaks the part of the TDS protocol that System.Data.SqlClient uses (PRELOGIN, LOGIN7, SQL batches,
// sp_executesql calls, ATTENTION) on 127.0.0.1, translates each T-SQL statement into SQLite and runs it on one SQLite file
// (Mono.Data.Sqlite), sending back result sets, row counts and errors the way SQL Server does.
// Usage: mono SqlServer.exe <port> <sqlite-db-file> <schema.sql>
// (the schema, T-SQL with optional GO lines, is run when the db file does not exist yet).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    class Node
    {
        public string T;        // a token, or null for a parenthesized group
        public List<Node> K;    // the group's content
        public string U { get { return K == null ? T.ToUpperInvariant() : "()"; } }
        public override string ToString() { return K == null ? T : "(" + Program.Join(K) + ")"; }
    }

    static class Program
    {
        static SqliteConnection Db;
        static readonly object Lock = new object();
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static int Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string file = args[1];
            SqliteFunction.RegisterFunction(typeof(SsInt));
            SqliteFunction.RegisterFunction(typeof(SsDt));
            SqliteFunction.RegisterFunction(typeof(SsDate));
            bool fresh = !File.Exists(file);
            Db = new SqliteConnection("Data Source=" + file + ";Version=3");
            Db.Open();
            if (fresh)
            {
                try
                {
                    Exec("BEGIN");
                    var w = new BinaryWriter(new MemoryStream());
                    foreach (string batch in Regex.Split(File.ReadAllText(args[2]), @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                        foreach (var st in Split(Parse(batch)))
                        {
                            try { Run(st, w, true); }
                            catch (Exception e) { throw new Exception(e.Message + "\nin: " + Join(st), e); }
                        }
                    Exec("COMMIT");
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("schema failed: " + e.Message);
                    Db.Close();
                    File.Delete(file);
                    return 1;
                }
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening");
            while (true)
            {
                TcpClient c = listener.AcceptTcpClient();
                new Thread(() => Serve(c)) { IsBackground = true }.Start();
            }
        }

        // ---------------------------------------------------------------- TDS
        static void Serve(TcpClient client)
        {
            int packetSize = 4096;
            try
            {
                using (client)
                {
                    NetworkStream s = client.GetStream();
                    byte type;
                    byte[] msg;
                    while ((msg = Read(s, out type)) != null)
                    {
                        var o = new MemoryStream();
                        var w = new BinaryWriter(o);
                        if (type == 0x12) PreLogin(w);
                        else if (type == 0x10)
                        {
                            // Any login succeeds. Of the LOGIN7 packet only the packet size at
                            // byte 8 is read, so the user name, password and database are ignored,
                            // whereas SQL Server authenticates the login.
                            packetSize = Math.Max(512, BitConverter.ToInt32(msg, 8));
                            LoginAck(w);
                            Done(w, 0, 0, 0);
                        }
                        else if (type == 0x01) Batch(w, Encoding.Unicode.GetString(msg, BitConverter.ToInt32(msg, 0), msg.Length - BitConverter.ToInt32(msg, 0)));
                        else if (type == 0x03) Rpc(w, msg);
                        else if (type == 0x06) Done(w, 0x20, 0, 0);
                        else
                        {
                            // Request types other than pre-login, login, SQL batch, RPC and
                            // attention get error 50000 here, including transaction manager and
                            // bulk load requests, which SQL Server carries out.
                            Error(w, 50000, "This server accepts only SQL batches and sp_executesql.");
                            Done(w, 0x02, 0, 0);
                        }
                        Send(s, o.ToArray(), packetSize);
                    }
                }
            }
            catch (Exception) { }   // a broken or closed connection ends only its own thread
        }

        static byte[] Read(Stream s, out byte type)
        {
            var body = new MemoryStream();
            byte[] h = new byte[8];
            type = 0;
            do
            {
                if (!Fill(s, h)) return null;
                if (body.Length == 0) type = h[0];
                byte[] p = new byte[(h[2] << 8 | h[3]) - 8];
                if (!Fill(s, p)) return null;
                body.Write(p, 0, p.Length);
            } while ((h[1] & 1) == 0);
            return body.ToArray();
        }

        static bool Fill(Stream s, byte[] b)
        {
            for (int n = 0, r; n < b.Length; n += r)
                if ((r = s.Read(b, n, b.Length - n)) <= 0) return false;
            return true;
        }

        static void Send(Stream s, byte[] data, int packetSize)
        {
            int max = packetSize - 8, off = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(max, data.Length - off);
                bool last = off + n == data.Length;
                byte[] p = new byte[n + 8];
                p[0] = 0x04;
                p[1] = (byte)(last ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8);
                p[3] = (byte)(n + 8);
                p[6] = id++;
                Buffer.BlockCopy(data, off, p, 8, n);
                s.Write(p, 0, p.Length);
                off += n;
            } while (off < data.Length);
        }

        static void PreLogin(BinaryWriter w)
        {
            // VERSION, ENCRYPTION (0x02: not supported, so the client does not start TLS), INSTOPT, MARS
            w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
                11, 0, 0, 0, 0, 0, 2, 0, 0 });
        }

        static void LoginAck(BinaryWriter w)
        {
            const string prog = "Microsoft SQL Server";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0, 0, 4 });
            BVarChar(w, prog);
            w.Write(new byte[] { 11, 0, 0, 0 });
            w.Write(new byte[] { 0xE3, 8, 0, 7, 5, 4, 8, 0xD0, 0, 0, 0 });   // ENVCHANGE: the default collation
        }

        static void BVarChar(BinaryWriter w, string s)
        {
            if (s.Length > 255) s = s.Substring(0, 255);
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        static void Done(BinaryWriter w, int status, int cmd, long count)
        {
            w.Write((byte)0xFD);
            w.Write((ushort)status);
            w.Write((ushort)cmd);
            w.Write(count);
        }

        static void Error(BinaryWriter w, int number, string msg)
        {
            const string server = "SQLSERVER";
            if (msg.Length > 2000) msg = msg.Substring(0, 2000);
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            w.Write(number);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((ushort)msg.Length);
            w.Write(Encoding.Unicode.GetBytes(msg));
            BVarChar(w, server);
            w.Write((byte)0);
            w.Write(1);
        }

        static void Batch(BinaryWriter w, string sql)
        {
            List<List<Node>> sts;
            try { sts = Split(Parse(sql)); }
            catch (Exception e) { Fail(w, e); return; }
            // All connections share the one SQLite connection and this lock. Batches from
            // different sessions therefore run one after another, and no session has a transaction
            // of its own, unlike SQL Server's concurrent sessions.
            lock (Lock)
            {
                for (int i = 0; i < sts.Count; i++)
                {
                    // The first failing statement ends the batch with its error and leaves earlier
                    // statements applied. SQL Server instead rejects a batch with a syntax error
                    // before running any of it, and goes on past most run-time errors such as a
                    // duplicate key.
                    try { Run(sts[i], w, i == sts.Count - 1); }
                    catch (Exception e) { Fail(w, e); return; }
                }
            }
            if (sts.Count == 0) Done(w, 0, 0, 0);
        }

        // sp_executesql, as SqlCommand sends a statement with parameters: each @name in the statement becomes
        // its value as a literal, and the statement runs as a batch.
        static void Rpc(BinaryWriter w, byte[] msg)
        {
            string sql;
            var args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var r = new BinaryReader(new MemoryStream(msg));
                r.ReadBytes(r.ReadInt32() - 4);     // ALL_HEADERS
                int n = r.ReadUInt16();
                string proc = n == 0xFFFF ? r.ReadUInt16().ToString(Inv) : Encoding.Unicode.GetString(r.ReadBytes(n * 2));
                if (proc != "10" && !proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new Exception("Could not find stored procedure '" + proc + "'.");
                r.ReadUInt16();                     // option flags
                var values = new List<object>();
                var names = new List<string>();
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    names.Add(Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)));
                    r.ReadByte();                   // status flags
                    values.Add(Param(r));
                }
                sql = (string)values[0];
                for (int i = 2; i < values.Count; i++)
                {
                    object v = values[i];
                    // Parameters are pasted into the text as literals rather than bound as typed
                    // values, as SQL Server binds them. A string gets single quotes with its inner
                    // quotes doubled, numbers use invariant formatting, and the first two values,
                    // the statement and its parameter list, are skipped.
                    args[names[i]] = v == null ? "NULL" : v is string ? "'" + ((string)v).Replace("'", "''") + "'" : Convert.ToString(v, Inv);
                }
            }
            catch (Exception e) { Fail(w, e); return; }
            string a;
            Batch(w, string.Join(" ", Tokens(sql).Select(t => args.TryGetValue(t, out a) ? a : t)));
        }

        // One parameter's value: int, bit and float types, and Unicode strings (nvarchar, nchar, ntext).
        static object Param(BinaryReader r)
        {
            byte t = r.ReadByte();
            if (t == 0x26 || t == 0x68 || t == 0x6D)
            {
                r.ReadByte();
                byte[] b = r.ReadBytes(r.ReadByte());
                if (b.Length == 0) return null;
                if (t == 0x6D) return b.Length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
            }
            if (t == 0x63)
            {
                r.ReadBytes(4 + 5);                 // max length, collation
                int len = r.ReadInt32();
                return len < 0 ? null : Encoding.Unicode.GetString(r.ReadBytes(len));
            }
            // Only integer, bit, float and Unicode string parameters are read. A datetime,
            // decimal, money, binary or varchar parameter makes the call fail here, where SQL
            // Server accepts it.
            if (t != 0xE7 && t != 0xEF) throw new Exception("This server takes no parameters of type 0x" + t.ToString("X2") + ".");
            int max = r.ReadUInt16();
            r.ReadBytes(5);                         // collation
            if (max != 0xFFFF)
            {
                int len = r.ReadUInt16();
                return len == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(len));
            }
            if (r.ReadUInt64() == ulong.MaxValue) return null;   // nvarchar(max): chunks up to an empty one
            var m = new MemoryStream();
            for (int c; (c = r.ReadInt32()) > 0; ) m.Write(r.ReadBytes(c), 0, c);
            return Encoding.Unicode.GetString(m.ToArray());
        }

        static readonly string[][] Errors =
        {
            new[] { @"no such table: (?:\w+\.)?(.*)", "208", "Invalid object name '{0}'." },
            new[] { @"no such column: (.*)", "207", "Invalid column name '{0}'." },
            new[] { @"(?:table|view|index|trigger) (.*) already exists", "2714", "There is already an object named '{0}' in the database." },
            new[] { @"duplicate column name: (.*)", "2705", "Column names in each table must be unique. Column name '{0}' is specified more than once." },
            new[] { @"UNIQUE constraint failed: (\w+)", "2627", "Violation of UNIQUE KEY constraint. Cannot insert duplicate key in object 'dbo.{0}'." },
            new[] { @"NOT NULL constraint failed: (\w+)\.(\w+)", "515", "Cannot insert the value NULL into column '{1}', table '{0}'; column does not allow nulls." },
            new[] { @"near ""(.*)"": syntax error", "102", "Incorrect syntax near '{0}'." },
            new[] { @"incomplete input", "102", "Incorrect syntax near the end of the batch." },
            new[] { @"(Conversion failed when converting date.*)", "241", "{0}" },
            new[] { @"(Conversion failed .*)", "245", "{0}" },
        };

        static void Fail(BinaryWriter w, Exception e)
        {
            string m = e.Message.Replace("\r", "");
            if (m.StartsWith("SQLite error\n")) m = m.Substring(13);
            int number = 50000;
            foreach (string[] x in Errors)
            {
                Match g = Regex.Match(m, x[0]);
                if (!g.Success) continue;
                number = int.Parse(x[1]);
                m = string.Format(x[2], g.Groups[1].Value, g.Groups[2].Value);
                break;
            }
            Error(w, number, m);
            Done(w, 0x02, 0, 0);
        }

        // Runs one T-SQL statement and writes its result set (if any) and its DONE token.
        static void Run(List<Node> st, BinaryWriter w, bool last)
        {
            int more = last ? 0 : 1;
            string k = st[0].U;
            // USE and SET do nothing here: there is only the one SQLite file, and settings such as
            // SET NOCOUNT ON do not remove the row counts that SQL Server would then leave out.
            if (k == "USE" || k == "SET")   // session settings: nothing to do here
            {
                Done(w, more, 0, 0);
                return;
            }
            string table;
            List<string> sqls = Translate(st, out table);
            if (sqls.Count > 1)
            {
                Exec("SAVEPOINT st");
                try { foreach (string q in sqls) Exec(q); }
                catch { Exec("ROLLBACK TO st"); Exec("RELEASE st"); throw; }
                Exec("RELEASE st");
            }
            else
            {
                using (var cmd = new SqliteCommand(sqls[0], Db))
                using (var r = cmd.ExecuteReader())
                {
                    if (r.FieldCount > 0)
                    {
                        long n = Rows(w, r);
                        Done(w, 0x10 | more, 0xC1, n);
                        return;
                    }
                    r.Close();
                    int c = k == "INSERT" ? 0xC3 : k == "DELETE" ? 0xC4 : k == "UPDATE" ? 0xC5 : 0;
                    if (c != 0)
                    {
                        Done(w, 0x10 | more, c, r.RecordsAffected);
                        return;
                    }
                }
            }
            if (table != null) Triggers(table);
            Done(w, more, 0, 0);
        }

        static void Exec(string sql)
        {
            using (var cmd = new SqliteCommand(sql, Db)) cmd.ExecuteNonQuery();
        }

        // Writes COLMETADATA and the ROWs; the column types come from the declared types, else from the values.
        static long Rows(BinaryWriter w, SqliteDataReader r)
        {
            int nc = r.FieldCount;
            var rows = new List<object[]>();
            while (r.Read())
            {
                var v = new object[nc];
                for (int i = 0; i < nc; i++)
                {
                    try { v[i] = r.GetValue(i); }
                    catch (FormatException) { v[i] = r.GetString(i); }
                }
                rows.Add(v);
            }
            var kind = new char[nc];
            w.Write((byte)0x81);
            w.Write((ushort)nc);
            for (int i = 0; i < nc; i++)
            {
                string d = (r.GetDataTypeName(i) ?? "").ToUpperInvariant();
                object first = rows.Select(x => x[i]).FirstOrDefault(x => x != null && !(x is DBNull));
                kind[i] = d.Contains("INT") || d.Contains("BIT") ? 'i'
                    : d.Contains("DATE") || d.Contains("TIME") ? 'd'
                    : d.Contains("FLOA") || d.Contains("REAL") || d.Contains("DOUB") || d.Contains("DEC") || d.Contains("NUM") || d.Contains("MONEY") ? 'f'
                    : d.Contains("CHAR") || d.Contains("TEXT") || d.Contains("CLOB") ? 's'
                    : first is long || first is int || first is short || first is bool ? 'i'
                    : first is double || first is float || first is decimal ? 'f'
                    : first is DateTime ? 'd' : 's';
                if (kind[i] == 's' && rows.Any(x => x[i] != null && Convert.ToString(x[i], Inv).Length > 4000)) kind[i] = 'm';
                w.Write(0);                 // user type
                w.Write((ushort)1);         // flags: nullable
                // Only four wire types are sent: every integer or bit column as bigint, every
                // decimal, money or float as float, dates as datetime, and text as nvarchar. So
                // SqlDataReader.GetInt32 or GetBoolean fails here on a column that SQL Server
                // would send as int or bit.
                if (kind[i] == 'i') w.Write(new byte[] { 0x26, 8 });
                else if (kind[i] == 'f') w.Write(new byte[] { 0x6D, 8 });
                else if (kind[i] == 'd') w.Write(new byte[] { 0x6F, 8 });
                else w.Write(new byte[] { 0xE7, kind[i] == 'm' ? (byte)0xFF : (byte)0x40, kind[i] == 'm' ? (byte)0xFF : (byte)0x1F, 4, 8, 0xD0, 0, 0 });
                BVarChar(w, r.GetName(i));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < nc; i++)
                {
                    object v = row[i] is DBNull ? null : row[i];
                    double f;
                    if (kind[i] == 'i') v = v == null ? null : v is string ? SsInt.ToLong(v) : Convert.ToInt64(v, Inv);
                    else if (kind[i] == 'f') v = v == null ? null : v is string ? (double.TryParse((string)v, NumberStyles.Float, Inv, out f) ? (object)f : null) : Convert.ToDouble(v, Inv);
                    else if (kind[i] == 'd') { DateTime t; v = v is DateTime ? v : v != null && SsDt.Date(Convert.ToString(v, Inv), out t) ? (object)t : null; }
                    if (v == null)
                    {
                        if (kind[i] == 's') w.Write((ushort)0xFFFF);
                        else if (kind[i] == 'm') w.Write(ulong.MaxValue);
                        else w.Write((byte)0);
                    }
                    else if (kind[i] == 'i') { w.Write((byte)8); w.Write((long)v); }
                    else if (kind[i] == 'f') { w.Write((byte)8); w.Write((double)v); }
                    else if (kind[i] == 'd')
                    {
                        DateTime t = (DateTime)v;
                        w.Write((byte)8);
                        w.Write((t.Date - new DateTime(1900, 1, 1)).Days);
                        w.Write((uint)Math.Min(25919999, Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3)));
                    }
                    else
                    {
                        byte[] b = Encoding.Unicode.GetBytes(Convert.ToString(v, Inv));
                        if (kind[i] == 's') w.Write((ushort)b.Length);
                        else
                        {
                            w.Write((ulong)b.Length);
                            if (b.Length > 0) w.Write(b.Length);
                            w.Write(b);
                            w.Write(0);
                            continue;
                        }
                        w.Write(b);
                    }
                }
            }
            return rows.Count;
        }

        // After CREATE TABLE / ALTER TABLE: triggers that convert what is written into int and datetime
        // columns the way SQL Server converts it ('' is 0, '3' is 3; any date form becomes 'yyyy-MM-dd HH:mm:ss').
        static void Triggers(string table)
        {
            var cols = new List<string[]>();
            using (var cmd = new SqliteCommand("PRAGMA table_info([" + table + "])", Db))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    string n = Convert.ToString(r[1]), t = Convert.ToString(r[2]).ToUpperInvariant();
                    if (t.Contains("INT") && Convert.ToInt64(r[5]) == 0) cols.Add(new[] { n, "ss_int", "Conversion failed when converting a value to data type int." });
                    else if (t.Contains("DATE") || t.Contains("TIME")) cols.Add(new[] { n, "ss_dt", "Conversion failed when converting date and/or time from character string." });
                }
            foreach (string ev in new[] { "INSERT", "UPDATE" })
            {
                string name = "[ss_" + ev + "_" + table + "]";
                Exec("DROP TRIGGER IF EXISTS " + name);
                if (cols.Count == 0) continue;
                var sb = new StringBuilder("CREATE TRIGGER " + name + " AFTER " + ev + " ON [" + table + "] BEGIN ");
                foreach (string[] c in cols)
                    sb.Append("SELECT RAISE(ABORT,'" + c[2] + "') WHERE NEW.[" + c[0] + "] IS NOT NULL AND " + c[1] + "(NEW.[" + c[0] + "]) IS NULL; ");
                sb.Append("UPDATE [" + table + "] SET " + string.Join(",", cols.Select(c => "[" + c[0] + "]=" + c[1] + "([" + c[0] + "])")));
                sb.Append(" WHERE rowid=NEW.rowid; END");
                Exec(sb.ToString());
            }
        }

        // ---------------------------------------------------------------- T-SQL -> SQLite
        public static string Join(IEnumerable<Node> ns) { return string.Join(" ", ns.Select(n => n.ToString())); }

        static List<Node> Parse(string sql)
        {
            int i = 0;
            return Tree(Tokens(sql), ref i, 0);
        }

        static char At(string s, int i) { return i < s.Length ? s[i] : '\0'; }

        static List<string> Tokens(string s)
        {
            var r = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && At(s, i + 1) == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
                if (c == '/' && At(s, i + 1) == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? s.Length : e + 2; continue; }
                if ((c == 'N' || c == 'n') && At(s, i + 1) == '\'') c = s[++i];   // N'..' is a plain string here
                int j = i + 1;
                if (c == '\'')
                    while (j < s.Length) { if (s[j++] == '\'') { if (At(s, j) == '\'') j++; else break; } }
                else if (c == '[' || c == '"') { j = s.IndexOf(c == '[' ? ']' : '"', j) + 1; if (j == 0) j = s.Length; }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
                    while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '@' || s[j] == '#' || s[j] == '$' || (char.IsDigit(c) && s[j] == '.'))) j++;
                else if ("<>!|".IndexOf(c) >= 0 && "=>|".IndexOf(At(s, j)) >= 0) j++;
                r.Add(s.Substring(i, j - i));
                i = j;
            }
            return r;
        }

        static List<Node> Tree(List<string> t, ref int i, int depth)
        {
            var r = new List<Node>();
            while (i < t.Count)
            {
                string x = t[i++];
                if (x == "(") r.Add(new Node { K = Tree(t, ref i, depth + 1) });
                else if (x == ")" && depth > 0) return r;
                else r.Add(new Node { T = x });
            }
            return r;
        }

        // T-SQL needs no ';' between statements: a new one starts at these words (at the outer level).
        static readonly string[] Starts = { "CREATE", "INSERT", "UPDATE", "DELETE", "ALTER", "DROP", "USE", "SET", "SELECT" };
        static readonly string[] SetOps = { "UNION", "ALL", "EXCEPT", "INTERSECT", "AS" };

        static List<List<Node>> Split(List<Node> all)
        {
            var r = new List<List<Node>>();
            List<Node> cur = null;
            foreach (Node n in all)
            {
                string u = n.U;
                if (u == ";") { cur = null; continue; }
                if (cur != null && Starts.Contains(u))
                {
                    string first = cur[0].U;
                    bool goesOn = u == "SET" ? first == "UPDATE"
                        : u == "DROP" ? first == "ALTER"
                        : u == "SELECT" && (SetOps.Contains(cur[cur.Count - 1].U) || first == "INSERT" && !cur.Any(x => x.U == "VALUES"));
                    if (!goesOn) cur = null;
                }
                if (cur == null) r.Add(cur = new List<Node>());
                cur.Add(n);
            }
            return r;
        }

        static readonly string[] ListEnd = { "FROM", "WHERE", "GROUP", "ORDER", "UNION", "HAVING", "INTO", "EXCEPT", "INTERSECT" };

        // Rewrites one level (and the groups in it): dbo. prefixes, getdate(), isnull(), TOP n, alias=expr select items.
        static List<Node> Rewrite(List<Node> ns)
        {
            var r = new List<Node>();
            string limit = null;
            for (int i = 0; i < ns.Count; i++)
            {
                Node n = ns[i], nx = i + 1 < ns.Count ? ns[i + 1] : null;
                string u = n.U;
                if ((u == "DBO" || u == "[DBO]") && nx != null && nx.T == ".") { i++; continue; }
                if (n.K != null) { r.Add(new Node { K = Rewrite(n.K) }); continue; }
                // GETDATE() becomes local time as text with whole seconds, while SQL Server's
                // datetime carries fractions of a second.
                if (u == "GETDATE" && nx != null && nx.K != null) { r.Add(new Node { T = "(datetime('now','localtime'))" }); i++; continue; }
                if (u == "ISNULL" && nx != null && nx.K != null) n = new Node { T = "ifnull" };
                if (u == "CAST" && nx != null && nx.K != null && nx.K.Count > 2 && nx.K[nx.K.Count - 2].U == "AS" && Regex.IsMatch(nx.K[nx.K.Count - 1].U, "DATE|TIME"))
                {   // CAST(x AS datetime): SQLite would turn the text into a number
                    r.Add(new Node { T = "ss_dt" });
                    r.Add(new Node { K = Rewrite(nx.K.Take(nx.K.Count - 2).ToList()) });
                    i++;
                    continue;
                }
                if (u == "TOP" && nx != null && r.Count > 0 && (r[r.Count - 1].U == "SELECT" || r[r.Count - 1].U == "DISTINCT"))
                {
                    i++;
                    // TOP n PERCENT is dropped without a LIMIT, so all rows come back, where SQL
                    // Server returns only that share of them.
                    if (i + 1 < ns.Count && ns[i + 1].U == "PERCENT") i++;
                    else limit = nx.ToString();
                    continue;
                }
                r.Add(n);
            }
            if (limit != null) r.Add(new Node { T = "LIMIT " + limit });
            for (int s = 0; s < r.Count; s++)
            {
                if (r[s].U != "SELECT") continue;
                var items = new List<int> { s + 1 };
                int e = s + 1;
                for (; e < r.Count && !ListEnd.Contains(r[e].U); e++)
                    if (r[e].T == ",") items.Add(e + 1);
                items.Add(e + 1);
                for (int k = items.Count - 2; k >= 0; k--)
                {
                    int a = items[k], b = items[k + 1] - 1;
                    if (b - a >= 3 && r[a].K == null && Regex.IsMatch(r[a].T, @"^[\w\[""]") && r[a + 1].T == "=")
                    {
                        Node name = r[a];
                        r.Insert(b, name);
                        r.Insert(b, new Node { T = "AS" });
                        r.RemoveRange(a, 2);
                    }
                }
            }
            return r;
        }

        static List<List<Node>> Items(List<Node> ns, int from)
        {
            var r = new List<List<Node>> { new List<Node>() };
            for (int i = from; i < ns.Count; i++)
                if (ns[i].T == ",") r.Add(new List<Node>());
                else r[r.Count - 1].Add(ns[i]);
            return r;
        }

        static List<string> Translate(List<Node> st, out string table)
        {
            st = Rewrite(st);
            table = null;
            string k = st[0].U, k2 = st.Count > 1 ? st[1].U : "";
            if (k == "CREATE" && k2 == "TABLE" && st.Count > 3 && st[3].K != null)
            {
                table = st[2].T.Trim('[', ']', '"');
                var items = Items(st[3].K, 0);
                bool identity = items.Any(it => it.Any(n => n.U == "IDENTITY"));
                var defs = new List<string>();
                foreach (var it in items)
                {
                    if (!new[] { "CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK" }.Contains(it[0].U)) defs.Add(Column(it));
                    else if (!identity || !it.Any(n => n.U == "PRIMARY")) defs.Add(Clean(it));
                }
                return new List<string> { "CREATE TABLE " + st[2] + " (" + string.Join(", ", defs) + ")" };
            }
            if (k == "ALTER" && k2 == "TABLE" && st.Count > 4 && st[3].U == "ADD")
            {
                table = st[2].T.Trim('[', ']', '"');
                var r = new List<string>();
                foreach (var it in Items(st, 4))
                {
                    r.Add("ALTER TABLE " + st[2] + " ADD COLUMN " + Column(it));
                    // SQL Server leaves a new nullable column NULL in the existing rows, default or not
                    bool notNull = it.Where((n, i) => n.U == "NOT" && i + 1 < it.Count && it[i + 1].U == "NULL").Any();
                    if (it.Any(n => n.U == "DEFAULT") && !notNull) r.Add("UPDATE " + st[2] + " SET " + it[0] + " = NULL");
                }
                return r;
            }
            if (k == "INSERT" && k2 != "INTO") st.Insert(1, new Node { T = "INTO" });
            return new List<string> { Join(st) };
        }

        static string Column(List<Node> it)
        {
            // An IDENTITY column's seed and increment are ignored: AUTOINCREMENT numbers from 1 in
            // steps of 1, whatever IDENTITY(seed, step) says.
            if (it.Any(n => n.U == "IDENTITY")) return it[0] + " INTEGER PRIMARY KEY AUTOINCREMENT";
            string type = it.Count > 1 ? it[1].T.Trim('[', ']') : "";
            int rest = 2;
            if (it.Count > 2 && it[2].K != null)
            {
                if (it[2].ToString().ToUpperInvariant() != "(MAX)") type += it[2];
                rest = 3;
            }
            string t = type.ToUpperInvariant();
            // Every char or text column gets SQLite's NOCASE, which folds only ASCII letters, and
            // Clean drops any declared COLLATE. Comparisons therefore differ from a SQL Server
            // case-insensitive collation for other letters, and from any case-sensitive collation.
            string coll = t.Contains("CHAR") || t.Contains("TEXT") ? " COLLATE NOCASE" : t.Contains("DATE") || t.Contains("TIME") ? " COLLATE SSDATE" : "";
            return it[0] + " " + type + " " + Clean(it.Skip(rest).ToList()) + coll;
        }

        // Drops what SQLite does not know: CLUSTERED, COLLATE x, WITH (...), ON [PRIMARY].
        static string Clean(List<Node> it)
        {
            var r = new List<Node>();
            for (int i = 0; i < it.Count; i++)
            {
                string u = it[i].U, nx = i + 1 < it.Count ? it[i + 1].U : "";
                if (u == "CLUSTERED" || u == "NONCLUSTERED") continue;
                if (u == "COLLATE" || u == "WITH" && nx == "()" || u == "ON" && (nx == "[PRIMARY]" || nx == "PRIMARY")) { i++; continue; }
                r.Add(it[i]);
            }
            return Join(r);
        }
    }

    [SqliteFunction(Name = "ss_int", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class SsInt : SqliteFunction
    {
        public static object ToLong(object v)
        {
            if (v == null || v is DBNull) return null;
            if (v is double) return (long)(double)v;
            if (!(v is string)) return Convert.ToInt64(v);
            string s = ((string)v).Trim();
            long n;
            // Any value within long range passes, so a number beyond int range written into an int
            // column is kept here, where SQL Server raises an overflow error.
            return s == "" ? 0L : long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out n) ? (object)n : null;
        }

        public override object Invoke(object[] args) { return ToLong(args[0]); }
    }

    [SqliteFunction(Name = "ss_dt", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class SsDt : SqliteFunction
    {
        static readonly CultureInfo[] Cultures = { CultureInfo.InvariantCulture, new CultureInfo("en-US"), new CultureInfo("zh-CN"), CultureInfo.CurrentCulture };

        public static bool Date(string s, out DateTime d)
        {
            s = s.Trim();
            if (s == "") { d = new DateTime(1900, 1, 1); return true; }   // as SQL Server converts ''
            if (DateTime.TryParseExact(s, new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss.fff" }, Cultures[0], DateTimeStyles.None, out d)) return true;
            foreach (CultureInfo c in Cultures)
                if (DateTime.TryParse(s, c, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
            return false;
        }

        public override object Invoke(object[] args)
        {
            object v = args[0];
            DateTime d;
            if (v == null || v is DBNull) return null;
            if (v is long || v is double) d = new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v));
            else if (!Date(Convert.ToString(v, CultureInfo.InvariantCulture), out d)) return null;
            return d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }
    }

    // Collation of datetime columns: compares as dates, so '2026-12-31' equals '2026-12-31 00:00:00'.
    [SqliteFunction(Name = "SSDATE", FuncType = FunctionType.Collation)]
    public class SsDate : SqliteFunction
    {
        public override int Compare(string a, string b)
        {
            DateTime x, y;
            return SsDt.Date(a, out x) && SsDt.Date(b, out y) ? x.CompareTo(y) : string.CompareOrdinal(a, b);
        }
    }
}
