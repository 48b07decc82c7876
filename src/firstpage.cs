/*
 * Builds the HTML fragments for a blog front page from SQL Server data, using the connection
 * string named "dsn". Creating an instance first loads a settings row, and its counts become the
 * TOP N limits of the list queries, so the settings must be loaded before any list method runs.
 * Each list method opens its own connection, reads rows with a data reader, appends li and div
 * markup that links to pages such as article.aspx and read.aspx, and closes the connection in a
 * finally block. The methods share no state other than the setting fields. On a SqlException,
 * every method except getSetting returns the exception message in place of markup.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;


/// <summary>
/// Holds the display limits and upload settings and renders each front-page block as a string.
/// Callers place the returned string directly into the page.
/// </summary>
public class firstpage
{
    //头条数量
    public  int newBlogCount;
    //回复数量
    public int newReplyCount;
    //热门数量
    public int hotBlogCount;
    //日志标签数量
    public int BlogSubjectCount;
    //精华日志数量
    public int goodBlogCount;
    //日志达人数量
    public int userByBlogCount;
    //活跃用户数量
    public int userByActiveCount;
    //认识新人数量
    public int newUserCount;
    //可以注册好友
    public  int  canreg;
    //是否需要审核
    public  int needcheck;
    //每个图片文件大小
    public int  perFileSize;
    //每个上传目录总共大小
    public  int totalFileSize;
    //文件后缀名
    public   string fileExt;
    //博客标题
    public string   blogTitle;
    /// <summary>
    /// Loads the settings at construction, so every count field is filled before any method that
    /// splices it into a TOP clause is called.
    /// </summary>
    public firstpage()
    {
        getSetting();
    }
    //将文本编码为HTML（含单引号）
    private static string htmlEncode(string s)
    {
        // HtmlEncode escapes the text, and the Replace then turns any single quote that is left
        // into &#39;. This matters because several attributes below are wrapped in single quotes,
        // such as title='...' and href='...'. For example, it's becomes it&#39;s.
        return HttpUtility.HtmlEncode(s).Replace("'", "&#39;");
    }
    //取得前台显示信息
    public void  getSetting()
    {
        // Copies the first row of the setting table into the public fields. If the table is empty
        // it uses built-in defaults. Only SqlException is caught, and it is ignored, so after a
        // failed query the fields keep their previous values, which are 0 or null on a new
        // instance. A zero count then turns into TOP 0, and that list renders as an empty string.
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        // The connection is opened before the try, and the finally block below is what closes it
        // once the query has started.
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        // Reads every column, but only the first row returned is used.
        sqlId = "select * from setting";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
//如果数据存在就将值赋给变量，不存在，则使用默认值
            if (dr.Read())
            {
                // Each number is read as text and then converted, so "10" becomes 10. A DBNull
                // column gives "", and "" or any non-numeric text throws FormatException, which
                // the SqlException handler does not catch. That exception leaves getSetting and
                // also the constructor.
                newBlogCount = Convert.ToInt32(dr["newblog"].ToString());
                newReplyCount=Convert.ToInt32(dr["newreply"].ToString());
                hotBlogCount = Convert.ToInt32(dr["hotblog"].ToString());
                BlogSubjectCount = Convert.ToInt32(dr["blogsubjectcount"].ToString());
                userByBlogCount = Convert.ToInt32(dr["userByBlog"].ToString());
                goodBlogCount = Convert.ToInt32(dr["goodblog"].ToString());
                userByActiveCount = Convert.ToInt32(dr["userByActive"].ToString());
                newUserCount = Convert.ToInt32(dr["newuser"].ToString());
canreg=Convert.ToInt32(dr["canreg"].ToString());
needcheck=Convert.ToInt32(dr["needcheck"].ToString());
 perFileSize=Convert.ToInt32(dr["perFileSize"].ToString());
 totalFileSize=Convert.ToInt32(dr["totalFileSize"].ToString());
 // Stored as the raw text, with no splitting. The default below shows the pipe-separated form.
 fileExt=dr["fileExt"].ToString();
 blogTitle = dr["blogTitle"].ToString();
            }
            else
            {
                  // Used only when the setting table has no rows. These values then drive the TOP
                  // limits, for example TOP 10 for the newest posts and TOP 5 for subjects.
                  newBlogCount =10;
newReplyCount=10;
 hotBlogCount = 10;
 BlogSubjectCount = 5;
 userByBlogCount =10 ;
 goodBlogCount = 10;
userByActiveCount = 10;
 newUserCount = 5;
canreg=1;
needcheck=0;
 perFileSize=1000;
totalFileSize=20000;
 // Extensions separated by |, without dots.
 fileExt="jpg|png|doc|gif";
blogTitle="我们的好生活";
            }
        }
        catch (SqlException)
        {
        }
        finally
        {
            // Runs on success, on a caught error, and on any other exception raised inside the
            // try.
            con.Close();
        }
    }

    /// <summary>
    /// Returns the announce column of the first setting row. It returns "" when there is no row and
    /// the SqlException message when the query fails. The text is returned without HTML encoding.
    /// </summary>
    public string getAnnounce()
    {
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        // TOP 1 together with a single Read means any extra rows are ignored.
        sqlId = "select top 1 announce from setting ";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
           SqlDataReader dr = cmd.ExecuteReader();

            //读取值
            if (dr.Read())
            {
                return dr["announce"].ToString();
            }
            else
            {
                return "";
            }
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //取得分类信息
    public string getBlogClass()
    {
        // Builds one div and li per row of classcount, linking to goodblog.aspx with the row id.
        // For example, id 3, name A and count 12 gives a link to goodblog.aspx?classid=3 with text
        // A, followed by 12 in an aname anchor. With no rows it returns "".
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        // Ordering by id keeps the categories in a stable order between requests.
        sqlId = "select [id],[name],[count] from [classcount] order by id";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                a += "<div class=leftli2Color1><li>|<a href='goodblog.aspx?";
                a = a + "classid=" + dr["id"].ToString() + "'>";
                a = a + dr["name"].ToString() + "</a><a class=aname>" + dr["count"].ToString() + "</a></li></div>";
            }
            return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //取得标签信息
    public string getBlogSubject()
    {
        // Lists the most-used subjects, up to BlogSubjectCount of them. Each one links to
        // readSubject.aspx with both its id and the userid of its owner.
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        // The count is concatenated into the text, so with the default of 5 the query is "select
        // top 5 ...". Rows with count 0 are excluded, and the highest counts come first.
        sqlId = "select top " + BlogSubjectCount + "  [id],userid,[name],[count] from [subjectcount] where count>0 order by count desc";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                a += "<li><a href='readSubject.aspx?";
                a = a + "subjectid=" + dr["id"].ToString() +"&userid="+dr["userid"].ToString()+ "'>";
                // Only the subject name is HTML-encoded here. The id, userid and count are written
                // as returned.
                a = a + htmlEncode(dr["name"].ToString()) + "</a><a class=aname>" + dr["count"].ToString() + "</a></li>";
            }
            return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //友情链接
    public string getFriendLink()
    {
        // Renders every row of blogfriendlink as a link that opens in a new window. There is no
        // limit and no ordering, so rows appear in the order the database returns them.
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        sqlId = "select about,http from blogfriendlink ";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                a = a + "<li><a target=_blank href='http://" + dr["http"].ToString() + "'>";
                a = a + dr["about"].ToString() + "</a></li>";
            }
            return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //显示最新日志
    public  string getNewBlog()
    {
        // Shows the newest newBlogCount posts that have text_folder=0. The largest blogid comes
        // first, and each post is paired with its author's nickname through a join on userid.
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        sqlId = "select top " + newBlogCount + " nickname,blog.userid,blogid,title from blog,users where blog.userid=users.userid and text_folder=0 order by blogid desc";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                string s = dr["title"].ToString();
                // Titles are cut to their first 10 characters before encoding, so a 15-character
                // title keeps characters 0 to 9. Shorter titles are left unchanged.
                if (s.Length > 10)
                {
                    s = s.Substring(0, 10);
                }
                a = a + "<div class=leftliColor2><li>|<a target=_blank  href='article.aspx?userid=" + dr["userid"].ToString();
                a = a + "&blogid=" + dr["blogid"].ToString() + "'>";
                a = a + htmlEncode(s) + "</a> ";
                // A second anchor links the nickname to the author's read.aspx page.
                a = a + "<a class=aname href=read.aspx?userid=" + dr["userid"].ToString();
                a = a + ">" + htmlEncode(dr["nickname"].ToString()) + "</a></li></div>";
            }
            return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //显示最新回复
    public  string getNewReply()
    {
        // Lists the blogs that have the most recent replies, up to newReplyCount of them. Each
        // blog appears once, shown with its latest reply. The reply text becomes a hover tooltip,
        // and the link goes to the blog's article.aspx page.
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        // The derived table x keeps one row per blogid with its highest replyid. Joining it back
        // to reply takes the title and text from that latest reply only, and the users join
        // supplies the nickname of whoever replied. Ordering by replyid desc puts the most
        // recently answered blog first.
        sqlId = "select top  " + newReplyCount + "  x.replyid,x.blogid,reply.title,reply.bloguserid , reply.text ,nickname from ";
        sqlId += "(select distinct blogid,max(replyid) replyid from reply group by blogid ) x ";
        sqlId += "inner join reply on x.replyid=reply.replyid,users where users.userid=reply.userid order by reply.replyid desc";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                string s = dr["title"].ToString();
                if (s.Length > 10)
                {
                    s = s.Substring(0, 10);
                }
                // The reply text is cut to 100 characters for the tooltip, while the title is cut
                // to 10 characters for the link text.
                string s1 = dr["text"].ToString();
                if (s1.Length > 100)
                {
                    s1 = s1.Substring(0, 100);
                }
                // The link points to the blog owner (bloguserid), not to the person who replied.
                // The tooltip is encoded so that quotes cannot end the single-quoted title
                // attribute.
                a = a + "<div class=leftliColor3><li><a target=_blank title='" + htmlEncode(s1) + "' href='article.aspx?userid=" + dr["bloguserid"].ToString();
                a = a + "&blogid=" + dr["blogid"].ToString() + "'>";
                a = a + htmlEncode(s) + "</a>";
                a += "<a class=aname";
                // Appends the literal 回复 after the encoded nickname.
                a = a + ">" + htmlEncode(dr["nickname"].ToString()) + "回复</a></li></div>";

            }
            return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //显示热门日志   x 为天数
    public String getHotBlog(int x)
    {
        // The cutoff is now plus x days, so the caller passes a negative number to look back. For
        // example, x = -7 keeps posts added in the last week. A positive x moves the cutoff into
        // the future, which normally matches nothing.
        DateTime t = System.DateTime.Now;
        t = t.AddDays(x);
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        // Of the posts newer than the cutoff, takes hotBlogCount of them ordered by read_count,
        // highest first.
        sqlId = "select top  " + hotBlogCount + "  nickname,";
        sqlId += "blog.userid,blogid,title from blog,users ";
        sqlId += "where blog.userid=users.userid and text_folder=0 and ";
        sqlId += "add_date>@adddate";
        sqlId += " order by read_count desc";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        // The date is sent as a typed DateTime parameter rather than being concatenated into the
        // SQL text.
        cmd.Parameters.Add("@adddate", SqlDbType.DateTime);
        cmd.Parameters["@adddate"].Value = t;
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                string s = dr["title"].ToString();
                if (s.Length > 10)
                {
                    s = s.Substring(0, 10);
                }
                // Uses the same markup as getNewBlog, but with the leftliColor4 class.
                a = a + "<div class=leftliColor4><li>|<a target=_blank  href='article.aspx?userid=" + dr["userid"].ToString();
                a = a + "&blogid=" + dr["blogid"].ToString() + "'>";
                a =a+ htmlEncode(s) + "</a>";
                a = a + "<a class=aname href=read.aspx?userid=" + dr["userid"].ToString();
                a=a+ ">" + htmlEncode(dr["nickname"].ToString()) + "</a></li></div>";
            }
            return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //显示活跃用户
    public String getBlogUser()
    {
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //SQL语句
        
        SqlCommand cmd = new SqlCommand("userActive", con);
        //设置
        cmd.CommandType = CommandType.StoredProcedure;
        // Calls the stored procedure userActive and passes userByActiveCount as @count. The
        // procedure must return the columns userid, nickname and x.
        cmd.Parameters.Add("@count", SqlDbType.Int);
        cmd.Parameters["@count"].Value = userByActiveCount;

        try
        {
        //得到DateReader对象
         SqlDataReader dr = cmd.ExecuteReader();
       while(dr.Read ())
          
       {
               // The x column is trimmed and written unencoded after the nickname in an aname
               // anchor.
               string x = dr["x"].ToString();
               x = x.Trim();
               a = a + "<li><a target=_blank  href=read.aspx?userid=" + dr["userid"].ToString();
               a = a + ">" + htmlEncode(dr["nickname"].ToString())+ "</a>";
               a = a + "<a class=aname>" + x + "</a></li>";
           }
       return a;
        }
        catch (SqlException ex)
        {
            return  ex.Message ;
        }
        finally
        {
            con.Close();
        }
    }
    //显示日志达人
    public String getMaxBlogUser()
    {
        // Ranks userinfo rows by the blog column, highest first, and shows userByBlogCount of them
        // with that value beside each name.
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        sqlId = "select top  " + userByBlogCount + "  username,nickname,userid,blog from userinfo order by blog desc";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
      while(dr.Read ())
          
       {
           string s = dr["nickname"].ToString();
           // Nicknames are cut to 7 characters, so an 8-character nickname loses its last
           // character.
           if (s.Length> 7)
           {
               s = s.Substring(0, 7);
           }
           a = a + "<div class=leftli2><li>|<a target=_blank  href=read.aspx?userid=" + dr["userid"].ToString();
           a = a + ">" + htmlEncode(s) + "</a>";
           a = a + "<a class=aname>" + dr["blog"].ToString() + "</a></li></div>";
       }
      return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //显示新人
    public  String getNewUser()
    {
        // Shows the newUserCount most recently registered users by regdate. It displays username
        // rather than nickname, along with their blog value.
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        sqlId = "select top  " + newUserCount + "  username,userid,blog from userinfo order by regdate desc";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
      while(dr.Read ())
          
       {
           a = a + "<li><a target=_blank  href=read.aspx?userid=" + dr["userid"].ToString();
           a = a + ">" + htmlEncode(dr["username"].ToString()) + "</a>";
           a = a + "<a class=aname>" + dr["blog"].ToString() + "</a></li>";
       }
      return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //显示动态信息（在线人数，日志数量，回复数量）
    public  string getBlogInfo()
    {
        // Builds the site statistics list from a single aggregate query over userinfo, followed by
        // an RSS icon link.
        string a = "";
        //获取连接数据库的连接字符串
        string conString;
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        // An aggregate with no GROUP BY always returns exactly one row, so Read succeeds even on
        // an empty table. In that case usern is 0, and the SUM columns are NULL and render as
        // empty text.
        sqlId = "select count(userid) as usern,sum(blog) as blogn,";
        // The visit total is doubled before display, so stored visits adding up to 50 show as 100.
        sqlId+="sum(reply) as replyn ,min(regdate) as begindate,sum(visit)*2 as visit from userinfo";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                a = a + "<li>会员：<font class=data>" + dr["usern"].ToString() + "</font></li>";
                a = a + "<li>日志：<font class=data>" + dr["blogn"].ToString() + "</font></li>";
                a = a + "<li>回复：<font class=data>" + dr["replyn"].ToString() + "</font></li>";
                a = a + "<li>刷新：<font class=data>" + dr["visit"].ToString() + "</font></li>";
                // The RSS link to rss.aspx is appended only inside the Read branch, after the four
                // counters.
                a +="<li> <a href=rss.aspx style =' text-decoration:none '>";
                a +="<img src=images/xml.gif style='border-style: none;' /></a></li>";

            }
            return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }

    }
    //最近更新
    public String zuiJinGengXin()
    {
        // Lists the users who posted most recently, each linked to their read.aspx page. Unlike
        // the other lists, the limit is fixed at 15 and is not taken from the settings.
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        // The derived table keeps each user's highest blogid. Ordering those by blogid desc ranks
        // users by their latest post, and each user appears once.
        sqlId = "select top 15  x.userid,x.blogid,nickname from ";
        sqlId += " (select distinct userid,max(blogid) blogid from blog group by userid ) x ";
        sqlId += "inner join blog on x.blogid=blog.blogid,users where users.userid=blog.userid order by blog.blogid desc";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                a = a + "<li><a href=read.aspx?userid=" + dr["userid"].ToString();
                a = a + ">" + htmlEncode(dr["nickname"].ToString()) + "</a></li>";
            }
            return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
    //显示最新精华日志   
    public  string getGoodBlog()
    {
        // Same as getNewBlog, but also restricted to read_level=1 and limited to goodBlogCount
        // rows, newest blogid first.
        string a = "";
        string conString;
        //获取连接数据库的连接字符串
        conString = ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection con = new SqlConnection(conString);
        //打开数据库

        con.Open();
        //创建SQL语句
        string sqlId;
        sqlId = "select top " + goodBlogCount + " nickname,blog.userid,blogid,title ";
        sqlId+=" from blog,users where blog.userid=users.userid  and text_folder=0 and ";
        sqlId +="read_level=1";
        sqlId +=" order by blogid desc";
        //创建Command对象
        SqlCommand cmd = new SqlCommand(sqlId, con);
        try
        {
            //得到DateReader对象
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                string s = dr["title"].ToString();
                // The same 10-character title cut as the other post lists.
                if (s.Length > 10)
                {
                    s = s.Substring(0, 10);
                }
                // The div is opened before the link and closed after the nickname, so every row is
                // one self-contained block.
                a +="<div class=leftliColor1><li>";
                a = a + "<a target=_blank  href='article.aspx?userid=" + dr["userid"].ToString();
                a = a + "&blogid=" + dr["blogid"].ToString() + "'>";
                a = a + htmlEncode(s) + "</a>";
                a = a + "<a class=aname href=read.aspx?userid=" + dr["userid"].ToString();
                a = a + ">" + htmlEncode(dr["nickname"].ToString()) + "</a>";
                a +="</li></div>";
            }
            return a;
        }
        catch (SqlException ex)
        {
            return ex.Message;
        }
        finally
        {
            con.Close();
        }
    }
}
