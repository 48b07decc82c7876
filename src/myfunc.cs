/*
 * Builds HTML and JavaScript fragments for a user's blog pages: file-extension lists, alert or
 * redirect scripts, and sidebar lists of links, posts, replies, profile data, subjects, intro text
 * and same-city users. Scripts use the message held in str, and each load method queries the
 * database for the userid given to the constructor. Each load method opens its own connection from
 * the "dsn" connection string and concatenates rows into list items. It returns the finished
 * string, or the SqlException message if the query fails. The connection is closed in finally.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Net;
using System.Web;

public class myfunc
{
    /// <summary>
    /// Message text shown by the alert methods. It stays empty unless the string constructor is
    /// used.
    /// </summary>
    string str = "";
    /// <summary>
    /// Owner whose rows every load method selects. It is 0 after the parameterless or string
    /// constructor.
    /// </summary>
    private int userid;
    public myfunc()
    {

    }
    public myfunc(int userid)
    {
        this.userid =userid ;
    }
    public myfunc(string str)
    {
        this.str = str;
    }

    /// <summary>
    /// 切割上传文件的后缀名
    /// </summary>
    /// <param name="fileExt">源字符串如"exe|bat|asp|jpg"</param>
    /// <returns>返回相应数组</returns>
    public string[] splitStr(string fileExt)
    {
        // Holds at least 10 slots, so short lists leave trailing null entries that callers must
        // skip. A null fileExt throws here.
        string[] tmp = new string[Math.Max(10, fileExt.Split('|').Length)];
        int i = fileExt.IndexOf("|");
        int j = fileExt.LastIndexOf("|");
        int count = 0;
        int end = 0;
        // Both indexes must be above 0, so a string with no '|' or with '|' at position 0 takes
        // the else branch and yields a single entry made of "." plus the whole string. An empty
        // input gives ".".
        if (i > 0 && j > 0)
        {
            while (i > 0 && i <= j)
            {

                // Example: for "exe|bat|jpg", the first pass stores ".exe" (end 0 to i 3) and
                // moves end to 4. The second stores ".bat" (4 to 7). The next search returns -1,
                // which ends the loop.
                tmp[count] = "." + fileExt.Substring(end, i-end);
                end = i + 1;
                ++count;

                try
                {
                    i = fileExt.IndexOf("|", i + 1);
                }
                catch (Exception ex)
                {
                    tmp[count] = ex.Message;
                }

            }

             // Appends the text after the last '|', giving ".jpg" in the example. A trailing '|',
             // as in "exe|", yields a final entry of just ".".
             tmp[count] = "." + fileExt.Substring(j + 1, fileExt.Length - j-1);

        }
        else
            tmp[0] = "."+fileExt;
        return tmp;

    }

    /// <summary>
    /// 返回上一页
    /// </summary>
    public string goBack()
    {
        // Returned as text for the caller to write into the page. It takes the browser back one
        // entry in its history.
        return "<script type=text/javascript>window.history.go(-1);</script>";
    }

    /// <summary>
    /// 弹出信息不做相应操作
    /// </summary>

    public string JavaMsgOnlyAlert()
    {
        // JavaScriptStringEncode escapes quotes and control characters so str stays inside the
        // single-quoted alert literal.
        return "<script type=text/javascript>alert('" + HttpUtility.JavaScriptStringEncode(str) + "');</script>";
    }

    /// <summary>
    /// 弹出信息且返回
    /// </summary>

    public string JavaMsg()
    {
        return "<script type=text/javascript>" +
               "alert('" + HttpUtility.JavaScriptStringEncode(str) + "');" +
               "window.history.go(-1);</script>";
    }

    /// <summary>
    /// 弹出信息跳转到新页
    /// </summary>

    public string JavaMsg(string location)
    {
        // The alert runs first, then the browser navigates to location, which is encoded the same
        // way as the message.
        return "<script type=text/javascript>" +
               "alert('" + HttpUtility.JavaScriptStringEncode(str) + "');" +
               "window.location='" + HttpUtility.JavaScriptStringEncode(location) + "';</script>";
    }




    public string loadFriendLink()
    {
        string friendlinkstr = "";

        string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection conn = new SqlConnection(connStr);
        conn.Open();

        // userid is an int, so the text appended to the query is always a number.
        string SQLstr = "select about,http from friendlink where userid=" + userid;

        SqlCommand myCommand = new SqlCommand(SQLstr, conn);

        try
        {
            SqlDataReader result = myCommand.ExecuteReader();

            while (result.Read())
            {
                friendlinkstr += "<li><a href='http://" + WebUtility.HtmlEncode(result["http"].ToString()) + "'>";
                friendlinkstr += WebUtility.HtmlEncode(result["about"].ToString()) + "</a></li>";
            }

            return friendlinkstr;
        }
        catch (SqlException SQLerr)
        {
            // On query failure the error text is returned in place of the list, so the page shows
            // it where the links would appear.
            return SQLerr.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    public string loadNewBlog()
    {
        string newBlogstr = "";

        string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection conn = new SqlConnection(connStr);
        conn.Open();

        // Only rows with text_folder=0 are listed, newest ten by blogid.
        string SQLstr = "select top 10 blogid,title from blog where text_folder=0 and userid=" + userid + " order by blogid desc";

        SqlCommand myCommand = new SqlCommand(SQLstr, conn);

        try
        {
            SqlDataReader result = myCommand.ExecuteReader();

            while (result.Read())
            {
                string title = result["title"].ToString();
                // Titles longer than 13 characters are cut. A 20-character title shows its first
                // 13, and shorter titles are unchanged.
                if (title.Length > 13)
                    title = title.Substring(0, 13);
                newBlogstr += "<li><a href='article.aspx?userid="+userid;
                newBlogstr += "&blogid=" + WebUtility.HtmlEncode(result["blogid"].ToString()) + "'>";
                newBlogstr += WebUtility.HtmlEncode(title) + "</a></li>";
            }

            return newBlogstr;
        }
        catch (SqlException SQLerr)
        {
            return SQLerr.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    public string loadNewReply()
    {
        string loadNewReplystr = "";

        string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection conn = new SqlConnection(connStr);
        conn.Open();
        // The inner query finds the highest replyid per blog, and the join fetches that reply's
        // title and text. The list keeps the ten most recent of these whose bloguserid matches, so
        // each blog appears at most once.
        string SQLstr = "select top 10  "
                      + "x.replyid,x.blogid,reply.title,reply.text from "
                      + "(select distinct blogid,max(replyid) replyid from reply "
                      + "group by blogid "
                      + ") x  inner join reply on x.replyid=reply.replyid  "
                      + "where reply.bloguserid=" + userid + " order by reply.replyid desc";
        SqlCommand myCommand = new SqlCommand(SQLstr, conn);

        try
        {
            SqlDataReader result = myCommand.ExecuteReader();

            while (result.Read())
            {
                string title = result["title"].ToString();
                if (title.Length > 14)
                    title = title.Substring(0, 14);
                // The full reply text goes into the tooltip, while the link text is the title cut
                // to 14 characters.
                loadNewReplystr += "<li><a title='"+WebUtility.HtmlEncode(result["text"].ToString())+"' href='article.aspx?userid=" + userid;
                loadNewReplystr += "&blogid=" + WebUtility.HtmlEncode(result["blogid"].ToString()) + "'>";
                loadNewReplystr += WebUtility.HtmlEncode(title) + "</a></li>";
            }

            return loadNewReplystr;
        }
        catch (SqlException SQLerr)
        {
            return SQLerr.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    public string loadUserInfo()
    {
        string loadUserInfostr = "";

        string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection conn = new SqlConnection(connStr);
        conn.Open();
        string SQLstr = "select username,logintimes,blog,reply,regdate,visit " 
                      + "from userinfo where userid=" + userid;
        SqlCommand myCommand = new SqlCommand(SQLstr, conn);

        try
        {
            SqlDataReader result = myCommand.ExecuteReader();

            // Only the first matching row is rendered. With no row the method returns an empty
            // string.
            if (result.Read()) {
                loadUserInfostr += "<li>姓名：<font class=data>" + WebUtility.HtmlEncode(result["username"].ToString()) + "</font></li>";
                // The numeric and date columns are written with ToString and no encoding. Only the
                // username is HTML-encoded.
                loadUserInfostr += "<li>登陆次数：<font class=data>" + result["logintimes"].ToString() + "</font></li>";
                loadUserInfostr += "<li>发表日志：<font class=data>" + result["blog"].ToString() + "</font></li>";
                loadUserInfostr += "<li>回复次数：<font class=data>" + result["reply"].ToString() + "</font></li>";
                loadUserInfostr += "<li>访问次数：<font class=data>" + result["visit"].ToString() + "</font></li>";
                loadUserInfostr += "<li>开始于：<font class=data>" + result["regdate"].ToString() + "</font></li>";
                loadUserInfostr += "<li> <a href=rss.aspx?userid="+userid+"  style =' text-decoration:none '>";
                loadUserInfostr += "<img src=images/xml.gif style='border-style: none;' /></a></li>";
            }

            return loadUserInfostr;
        }
        catch (SqlException SQLerr)
        {
            return SQLerr.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    public string loadSubject()
    {
        string loadSubjectstr = "";

        string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection conn = new SqlConnection(connStr);
        conn.Open();

        // Also includes rows with userid 0, listed together with the user's own subjects in id
        // order.
        string SQLstr = "select id,[name] from subject where userid=" + userid + " or userid=0 order by id";

        SqlCommand myCommand = new SqlCommand(SQLstr, conn);

        try
        {
            SqlDataReader result = myCommand.ExecuteReader();
            // The home-page link is emitted before any rows are read, so it appears even when no
            // subjects exist.
            loadSubjectstr += "<li><a href=read.aspx?userid=" + userid;
            loadSubjectstr += ">首页</a>";
            while (result.Read())
            {
                loadSubjectstr += "<li><a href='readSubject.aspx?userid=" + userid;
                loadSubjectstr += "&subjectid=" + WebUtility.HtmlEncode(result["id"].ToString()) + "'>";
                loadSubjectstr += WebUtility.HtmlEncode(result["name"].ToString()) + "</a></li>";
            }

            return loadSubjectstr;
        }
        catch (SqlException SQLerr)
        {
            return SQLerr.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    public string loadIntro()
    {
        string loadIntrostr = "";

        string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection conn = new SqlConnection(connStr);
        conn.Open();

        string SQLstr = "select intro from users where userid=" + userid;

        SqlCommand myCommand = new SqlCommand(SQLstr, conn);

        try
        {
            SqlDataReader result = myCommand.ExecuteReader();
            // The intro is returned exactly as read, with no encoding. It is empty when the user
            // row is missing.
            if (result.Read())
                loadIntrostr = result["intro"].ToString();
            
            return loadIntrostr;
        }
        catch (SqlException SQLerr)
        {
            return SQLerr.Message;
        }
        finally
        {
            conn.Close();
        }
    }

    public string loadSameCity()
    {
        string cityStr="select cityid from users where userid="+userid;
        // The city id comes from a separate openDb lookup before this method opens its own
        // connection.
        openDb sameCity = new openDb(cityStr);



        // Convert.ToInt32 throws if the looked-up value is not numeric.
        int cityid =Convert.ToInt32(sameCity.getValue());




        string loadSameCitystr = "";

        string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection conn = new SqlConnection(connStr);
        conn.Open();

        // Up to ten other users in the same city are listed, excluding this user, with the most
        // recent logindate first.
        string SQLstr = "select top 10 nickname,userid from users where cityid=" + cityid;
        SQLstr += " and userid!=" + userid;
        SQLstr+=" order by logindate desc";

        SqlCommand myCommand = new SqlCommand(SQLstr, conn);

        try
        {
            SqlDataReader result = myCommand.ExecuteReader();

            while (result.Read())
            {
                // The link uses a path one level up, pointing to each listed user's read page.
                loadSameCitystr += "<li><a href='../read.aspx?userid="+WebUtility.HtmlEncode(result["userid"].ToString());
                loadSameCitystr += "'>";
                loadSameCitystr += WebUtility.HtmlEncode(result["nickname"].ToString()) + "</a></li>";
            }
            return loadSameCitystr;
        }
        catch (SqlException SQLerr)
        {
            return SQLerr.Message;
        }
        finally
        {
            conn.Close();
        }
    }
}
