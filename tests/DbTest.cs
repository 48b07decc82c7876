/*
 * Base class for the test classes: its static constructor starts the in-process server once on the
 * port of the dsn data source, each instance empties every table the tests use, and the helpers
 * insert rows with parameters and read back keys and first rows. The assembly attribute runs tests
 * one after another, since all of them share one database.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from empty tables in the SQL Server stand-in, which the first test starts on the
// port of the "dsn" in App.config, and inserts the rows it needs with parameters.
public abstract class DbTest
{
    static readonly string Dsn = ConfigurationManager.ConnectionStrings["dsn"].ToString();

    static DbTest()
    {
        string source = new SqlConnectionStringBuilder(Dsn).DataSource;
        new Server(int.Parse(source.Substring(source.IndexOf(',') + 1))).Start();
    }

    /// <summary>
    /// xunit makes a new instance for every test, so this runs before each one and no rows carry
    /// over from an earlier test.
    /// </summary>
    protected DbTest()
    {
        foreach (string table in new[] { "setting", "users", "blog", "reply", "class", "subject", "friendlink", "blogfriendlink", "badwords" })
            Exec("delete from " + table);
    }

    protected static void Exec(string sql, params object[] values)
    {
        using (var conn = new SqlConnection(Dsn))
        {
            conn.Open();
            var cmd = new SqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            cmd.ExecuteNonQuery();
        }
    }

    protected static int LastId(string column, string table)
    {
        return int.Parse(new openDb("select max(" + column + ") from " + table).getValue());
    }

    // A user whose nickname is "nick-" and the name.
    protected static int User(string name, int cityid = 1, int logintimes = 0, int visit = 0, int daysAgo = 0, string intro = "")
    {
        // regdate and logindate both become now minus daysAgo days; the new userid comes back as
        // the column's maximum.
        DateTime date = DateTime.Now.AddDays(-daysAgo);
        Exec("insert into users (username, nickname, intro, cityid, regdate, logindate, logintimes, visit) values (@p0, @p1, @p2, @p3, @p4, @p4, @p5, @p6)",
            name, "nick-" + name, intro, cityid, date, logintimes, visit);
        return LastId("userid", "users");
    }

    protected static int Post(int userid, string title, int classid = 0, int subjectid = 0, int readCount = 0, int readLevel = 0, int textFolder = 0, int daysAgo = 0)
    {
        // @p1 fills title, text and puretext with the same string, and blogpassword is left empty.
        Exec("insert into blog (userid, title, text, puretext, add_date, classid, subjectid, read_count, read_level, text_folder, blogpassword) values (@p0, @p1, @p1, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
            userid, title, DateTime.Now.AddDays(-daysAgo), classid, subjectid, readCount, readLevel, textFolder, "");
        return LastId("blogid", "blog");
    }

    protected static void Reply(int blogid, int bloguserid, int userid, string title, string text)
    {
        Exec("insert into reply (blogid, bloguserid, userid, title, text) values (@p0, @p1, @p2, @p3, @p4)", blogid, bloguserid, userid, title, text);
    }

    // The first row's columns as text.
    protected static string[] Row(string sql)
    {
        // Reads only the first row, failing the test when there is none, and turns each value to
        // text with ToString.
        using (var conn = new SqlConnection(Dsn))
        {
            conn.Open();
            SqlDataReader reader = new SqlCommand(sql, conn).ExecuteReader();
            Assert.True(reader.Read());
            var row = new string[reader.FieldCount];
            for (int i = 0; i < row.Length; i++)
                row[i] = reader[i].ToString();
            return row;
        }
    }
}
