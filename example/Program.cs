/*
 * Seeds one user and one category with parameterized inserts, reads each new key back as the
 * column's maximum, publishes two posts through myblog and recommends the later one, then prints
 * three front-page lists and the user's newest posts.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

// What the site's pages do with the library: a user and a category, two posts, one recommended,
// then the front page's lists and the user's own.
public static class Program
{
    static void Exec(string sql, params object[] values)
    {
        using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["dsn"].ToString()))
        {
            conn.Open();
            var cmd = new SqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            cmd.ExecuteNonQuery();
        }
    }

    public static void Main()
    {
        // @p4 is used twice, so regdate and logindate get the same DateTime.Now; 1 is logintimes
        // and 0 is visit.
        Exec("insert into users (username, nickname, intro, cityid, regdate, logindate, logintimes, visit) values (@p0, @p1, @p2, @p3, @p4, @p4, @p5, @p6)",
            "ann", "Ann", "", 1, DateTime.Now, 1, 0);
        int userid = int.Parse(new openDb("select max(userid) from users").getValue());
        Exec("insert into class (name) values (@p0)", "travel");
        int classid = int.Parse(new openDb("select max(id) from class").getValue());

        Console.WriteLine(new myblog("First post", "<p>Hello</p>", "Hello", userid, DateTime.Now, "127.0.0.1", 0, classid, 0, 0, 0, "").add());
        Console.WriteLine(new myblog("Second post", "<p>Again</p>", "Again", userid, DateTime.Now, "127.0.0.1", 0, classid, 0, 0, 0, "").add());
        int blogid = int.Parse(new openDb("select max(blogid) from blog").getValue());
        // The highest blogid is the second post when keys grow with each insert, so good(1)
        // recommends that one.
        Console.WriteLine(new myblog(blogid).good(1));

        var page = new firstpage();
        Console.WriteLine("getNewBlog:   " + page.getNewBlog());
        Console.WriteLine("getGoodBlog:  " + page.getGoodBlog());
        Console.WriteLine("getBlogClass: " + page.getBlogClass());
        Console.WriteLine("loadNewBlog:  " + new myfunc(userid).loadNewBlog());
    }
}
