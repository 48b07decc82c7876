// A stand-in for SQL Server, for the tests and the example only: it is not SQL Server. It listens on
// 127.0.0.1, speaks the part of TDS 7.4 that System.Data.SqlClient uses for the library's calls, and
// hands every statement to one in-memory SQLite database a start, built from db/blog.sql.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            new Server(port).Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public class Server
    {
        const int PacketSize = 4096;
        const RegexOptions Ci = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        readonly TcpListener listener;
        readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        readonly Dictionary<string, string> procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Server(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            db.Open();
            string schema;
            using (var reader = new StreamReader(typeof(Server).Assembly.GetManifestResourceStream("blog.sql")))
                schema = reader.ReadToEnd();
            foreach (string batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                Match proc = Regex.Match(batch, @"^\s*create\s+procedure\s+(\w+).*?\bas\b(.*)$", Ci);
                if (proc.Success)
                    procedures[proc.Groups[1].Value] = proc.Groups[2].Value;
                else if (batch.Trim().Length > 0)
                    Run(batch, new List<KeyValuePair<string, object>>(), new Tokens(), false);
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() => { while (true) { TcpClient client = listener.AcceptTcpClient(); new Thread(() => Serve(client)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    while ((message = Receive(stream, out type)) != null)
                    {
                        var tokens = new Tokens();
                        // A login message is answered with success whatever user name, password or
                        // database it carries, unlike SQL Server, which checks the credentials and
                        // rejects a bad login.
                        if (type == 0x12) tokens = PreloginReply();
                        else if (type == 0x10) tokens = LoginReply();
                        else if (type == 0x01) Batch(message, tokens);
                        else if (type == 0x03) Rpc(message, tokens);
                        else throw new NotSupportedException("TDS message type " + type);
                        Send(stream, tokens.ToArray());
                    }
                }
                catch (IOException) { }
            }
        }

        // One message, put together from its packets; null when the client has gone.
        static byte[] Receive(Stream stream, out byte type)
        {
            var message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFull(stream, header, 8)) return null;
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFull(stream, body, body.Length)) return null;
                message.Write(body, 0, body.Length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        static bool ReadFull(Stream stream, byte[] buffer, int count)
        {
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) == 0) return false;
            return true;
        }

        // The reply as type 4 packets, written at once.
        static void Send(Stream stream, byte[] data)
        {
            var packets = new MemoryStream();
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + length == data.Length;
                packets.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 }, 0, 8);
                packets.Write(data, offset, length);
                offset += length;
            } while (offset < data.Length);
            packets.WriteTo(stream);
        }

        static Tokens PreloginReply()
        {
            // Options VERSION, ENCRYPTION (2: not supported), INSTOPT, THREADID and MARS, then their data.
            byte[][] data = { new byte[] { 14, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            var tokens = new Tokens();
            int offset = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++)
            {
                tokens.W.Write((byte)i);
                tokens.BigEndian16(offset);
                tokens.BigEndian16(data[i].Length);
                offset += data[i].Length;
            }
            tokens.W.Write((byte)0xFF);
            foreach (byte[] d in data) tokens.W.Write(d);
            return tokens;
        }

        static Tokens LoginReply()
        {
            var tokens = new Tokens();
            // The current database is always reported as blog, unlike SQL Server, which reports
            // the database the login named or the login's default.
            tokens.EnvChange(1, Tokens.BVarChar("blog"));
            tokens.EnvChange(7, Tokens.BVarByte(Tokens.Collation));
            byte[] name = Tokens.BVarChar("SQL Server stand-in");
            tokens.W.Write((byte)0xAD);
            tokens.W.Write((ushort)(1 + 4 + name.Length + 4));
            tokens.W.Write((byte)1);
            tokens.W.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            tokens.W.Write(name);
            tokens.W.Write(new byte[] { 14, 0, 0, 0 });
            tokens.EnvChange(4, Tokens.BVarChar(PacketSize.ToString(CultureInfo.InvariantCulture)));
            tokens.Done(0xFD, 0, 0);
            return tokens;
        }

        static int SkipAllHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        void Batch(byte[] message, Tokens tokens)
        {
            int start = SkipAllHeaders(message);
            Run(Encoding.Unicode.GetString(message, start, message.Length - start), new List<KeyValuePair<string, object>>(), tokens, false);
        }

        void Rpc(byte[] message, Tokens tokens)
        {
            var r = new BinaryReader(new MemoryStream(message));
            r.BaseStream.Position = SkipAllHeaders(message);
            int nameLength = r.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
            r.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            while (r.BaseStream.Position < message.Length)
            {
                string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                r.ReadByte();
                values.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
            }
            string sql;
            if (procedure == "#10")
            {
                // sp_executesql: the statement, its declarations, then the parameters.
                sql = (string)values[0].Value;
                values.RemoveRange(0, 2);
            }
            else
                sql = procedures[procedure];
            Run(sql, values, tokens, true);
        }

        static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                    r.ReadByte();
                    switch (r.ReadByte())
                    {
                        case 0: return DBNull.Value;
                        case 1: return (long)r.ReadByte();
                        case 2: return (long)r.ReadInt16();
                        case 4: return (long)r.ReadInt32();
                        default: return r.ReadInt64();
                    }
                case 0xE7: // NVARCHAR
                {
                    r.ReadUInt16();
                    r.ReadBytes(5);
                    int length = r.ReadUInt16();
                    return length == 0xFFFF ? (object)DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
                }
                case 0x63: // NTEXT
                {
                    r.ReadInt32();
                    r.ReadBytes(5);
                    int length = r.ReadInt32();
                    return length == -1 ? (object)DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
                }
                case 0x6F: // DATETIMN: days since 1900-01-01, then 1/300 seconds
                    r.ReadByte();
                    if (r.ReadByte() == 0) return DBNull.Value;
                    int days = r.ReadInt32();
                    uint ticks = r.ReadUInt32();
                    return new DateTime(1900, 1, 1).AddDays(days).AddTicks(ticks * TimeSpan.TicksPerSecond / 300);
                default:
                    throw new NotSupportedException("TDS type 0x" + type.ToString("X2"));
            }
        }

        // T-SQL that SQLite lacks: identity keys, and "top N" as a limit at the end.
        static string Translate(string sql)
        {
            // Only these two rewrites are made; any other T-SQL goes to SQLite as written and is
            // run, or rejected, by SQLite's rules rather than SQL Server's.
            sql = Regex.Replace(sql, @"\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)\s+primary\s+key", "integer primary key autoincrement", Ci);
            Match top = Regex.Match(sql, @"\bselect\s+top\s+(\(\s*@?\w+\s*\)|\d+)", Ci);
            if (top.Success)
                sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "select").Trim().TrimEnd(';') + " limit " + top.Groups[1].Value;
            return sql;
        }

        void Run(string sql, List<KeyValuePair<string, object>> parameters, Tokens tokens, bool rpc)
        {
            byte done = rpc ? (byte)0xFE : (byte)0xFD;
            // Every statement from every connection runs on one shared SQLite connection, one at a
            // time, so nothing here keeps one client's transaction apart from another's as SQL
            // Server does.
            lock (db)
            {
                try
                {
                    using (var command = new SqliteCommand(Translate(sql), db))
                    {
                        foreach (var parameter in parameters) command.Parameters.Add(new SqliteParameter(parameter.Key, parameter.Value));
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0) tokens.Done(0xFD, 0x11, tokens.Rows(reader));
                            } while (reader.NextResult());
                            tokens.Done(done, 0x10, Math.Max(0, reader.RecordsAffected));
                        }
                    }
                }
                catch (SqliteException e)
                {
                    tokens.Error(e.Message);
                    tokens.Done(done, 0x02, 0);
                }
            }
        }
    }

    // The reply's token stream.
    class Tokens
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly MemoryStream stream = new MemoryStream();
        public readonly BinaryWriter W;

        public Tokens() { W = new BinaryWriter(stream); }

        public byte[] ToArray() { return stream.ToArray(); }

        public static byte[] BVarChar(string s)
        {
            var bytes = new List<byte> { (byte)s.Length };
            bytes.AddRange(Encoding.Unicode.GetBytes(s));
            return bytes.ToArray();
        }

        public static byte[] BVarByte(byte[] value)
        {
            var bytes = new List<byte> { (byte)value.Length };
            bytes.AddRange(value);
            return bytes.ToArray();
        }

        public void BigEndian16(int value)
        {
            W.Write((byte)(value >> 8));
            W.Write((byte)value);
        }

        // ENVCHANGE with a new value and an empty old one.
        public void EnvChange(byte type, byte[] newValue)
        {
            W.Write((byte)0xE3);
            W.Write((ushort)(1 + newValue.Length + 1));
            W.Write(type);
            W.Write(newValue);
            W.Write((byte)0);
        }

        public void Done(byte token, ushort status, long count)
        {
            W.Write(token);
            W.Write(status);
            W.Write((ushort)0);
            W.Write(count);
        }

        /// <summary>
        /// Any SQLite failure becomes error number 50000, state 1, class 16 with SQLite's message,
        /// unlike SQL Server, which reports each error under its own number.
        /// </summary>
        public void Error(string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = BVarChar("stand-in");
            W.Write((byte)0xAA);
            W.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
            W.Write(50000);
            W.Write((byte)1);
            W.Write((byte)16);
            W.Write((ushort)message.Length);
            W.Write(text);
            W.Write(server);
            W.Write((byte)0);
            W.Write(1);
        }

        // COLMETADATA with every column as nvarchar(max), then a ROW for each row; returns the row count.
        public long Rows(SqliteDataReader reader)
        {
            // Column types are not passed on: numbers and dates reach SqlDataReader as strings, so
            // GetInt32 or GetDateTime on a column fails where SQL Server's typed columns would
            // work.
            W.Write((byte)0x81);
            W.Write((ushort)reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                W.Write(0);
                W.Write((ushort)1);
                W.Write((byte)0xE7);
                W.Write((ushort)0xFFFF);
                W.Write(Collation);
                W.Write(BVarChar(reader.GetName(i)));
            }
            long rows = 0;
            for (; reader.Read(); rows++)
            {
                W.Write((byte)0xD1);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    object value = reader.GetValue(i);
                    if (value is DBNull)
                    {
                        W.Write(ulong.MaxValue);
                        continue;
                    }
                    // Dates are written to the whole second, so fractions are dropped, while SQL
                    // Server's datetime keeps steps of about 1/300 second.
                    string text = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
                    byte[] bytes = Encoding.Unicode.GetBytes(text);
                    W.Write((long)bytes.Length);
                    if (bytes.Length > 0)
                    {
                        W.Write(bytes.Length);
                        W.Write(bytes);
                    }
                    W.Write(0);
                }
            }
            return rows;
        }
    }
}
