/*
 * Represents one blog entry and writes it to SQL Server. A constructor fills the fields one
 * operation needs, then good, delete, add or update opens a connection from the "dsn" connection
 * string and runs one command. Each closes the connection in finally and returns a fixed message
 * on success or the SqlException text on failure. Fields a constructor leaves unset keep their
 * defaults (0, null, DateTime.MinValue). Exceptions from Open, or of other types, are not caught
 * and reach the caller.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
	public class myblog
	{
		/// <summary>
		/// 成员变量声明
		/// </summary>
		private string title;
		private string text;
		private string puretext;
		private int userid;
		private int blogid;
		private DateTime add_date;
		private string add_ip;
		private int read_count;
		private int classid;
		private int subjectid;
		private int read_level;
		private int text_folder;
		private string blogpassword;

		/// <summary>
		/// 构造函数
		/// </summary>
		public myblog()
		{
				
		}
		/// <summary>
		/// Sets only blogid, which is the one field that good and delete read.
		/// </summary>
		public myblog(int blogid)
		{
			this.blogid=blogid;
		}
		/// <summary>
		/// Fills the fields update sends. read_count and read_level stay 0, which update never
		/// passes.
		/// </summary>
		public myblog(int userid,int blogid, string title, string text, string puretext, DateTime add_date,string add_ip, int classid,int subjectid,int text_folder,string password)
		{
			this.blogid=blogid;
			this.puretext=puretext;
			this.userid=userid;
			this.title=title;
			this.text=text;
			this.add_date=add_date;
			this.add_ip=add_ip;
			this.classid=classid;
			this.subjectid=subjectid;
			this.text_folder=text_folder;
			this.blogpassword=password;
		}
		/// <summary>
		/// Fills the fields add sends. blogid stays 0, since add does not pass it.
		/// </summary>
		public myblog(string title, string text, string puretext,int userid, DateTime add_date,string add_ip, int read_count, int classid,int subjectid,int read_level,int text_folder,string password)
		{
			this.title=title;
			this.text=text;
			this.puretext=puretext;
			this.userid=userid;
			this.add_date=add_date;
			this.add_ip=add_ip;
			this.read_count=read_count;
			this.classid=classid;
			this.subjectid=subjectid;
			this.read_level=read_level;
			this.text_folder=text_folder;
			this.blogpassword=password;
		}
		/// <summary>
		/// 推荐博客
		/// </summary>
		/// <returns></returns>
		public string good(int level)
		{
			string connstring = ConfigurationManager.ConnectionStrings["dsn"].ToString();
			SqlConnection conn=new SqlConnection(connstring);
			conn.Open();
			// Sets read_level of the row with this blogid to level. If no row matches,
			// ExecuteNonQuery still succeeds and the success message is returned.
			string sqlstring="update blog set read_level=@level where blogid=@blogid";
			SqlCommand sc=new SqlCommand(sqlstring,conn);
			sc.Parameters.Add("@level",SqlDbType.Int).Value=level;
			sc.Parameters.Add("@blogid",SqlDbType.Int).Value=blogid;
			try
			{
			   sc.ExecuteNonQuery();
			   return "推荐成功";
			}
			catch(SqlException e)
			{
			   // Success and failure both come back as a string, so only the text of the return
			   // value tells them apart.
			   return e.Message;
			}
			finally
			{
				conn.Close();
			}
		}
		/// <summary>
		/// 删除博客
		/// </summary>
		/// <returns></returns>
		public string delete()
		{
			string connstring = ConfigurationManager.ConnectionStrings["dsn"].ToString();
			SqlConnection conn=new SqlConnection(connstring);
			conn.Open();
			string sqlstring="delete from blog where blogid=@blogid";
			// Appending the second statement lets one ExecuteNonQuery remove the entry row and
			// every reply row with the same blogid. Both statements bind the single @blogid
			// parameter.
			sqlstring=sqlstring+";delete from reply where blogid=@blogid";
			SqlCommand sc=new SqlCommand(sqlstring,conn);
			sc.Parameters.Add("@blogid",SqlDbType.Int).Value=blogid;
			try
			{
			   sc.ExecuteNonQuery();
			   return "成功删除";
			}
			catch(SqlException e)
			{
			   return e.Message;
			}
			finally
			{
				conn.Close();
			}
		}

		/// <summary>
		/// 添加新条目
		/// </summary>
		/// <returns></returns>
		public string add()
		{
			string connstring = ConfigurationManager.ConnectionStrings["dsn"].ToString();
			SqlConnection conn = new SqlConnection(connstring);
			//数据库连接打开
			conn.Open();
			SqlCommand sc=new SqlCommand("addBlog",conn);
			sc.CommandType = CommandType.StoredProcedure;
			// Caps puretext at 3800 characters before sending; for example, a 5000-character text
			// keeps its first 3800. The field itself is overwritten, and puretext must not be null
			// because its Length is read.
			if(puretext.Length>3800)
			{
			    puretext=puretext.Substring(0,3800);
			}
			//存储过程中各参数声明
			sc.Parameters.Add("@title",SqlDbType.NVarChar);
			sc.Parameters.Add("@text",SqlDbType.NText);
			sc.Parameters.Add("@puretext",SqlDbType.NText);
			sc.Parameters.Add("@userid",SqlDbType.Int);
			sc.Parameters.Add("@add_date",SqlDbType.DateTime);
			sc.Parameters.Add("@add_ip",SqlDbType.NVarChar);
			sc.Parameters.Add("@read_count",SqlDbType.Int);
			sc.Parameters.Add("@classid",SqlDbType.Int);
			sc.Parameters.Add("@subjectid",SqlDbType.Int);
			sc.Parameters.Add("@read_level",SqlDbType.Int);
			sc.Parameters.Add("@text_folder",SqlDbType.Int);
			sc.Parameters.Add("@blogpassword",SqlDbType.NVarChar);

			//参数值传递
			sc.Parameters["@title"].Value=title;
			sc.Parameters["@text"].Value=text;
			sc.Parameters["@puretext"].Value=puretext;
			sc.Parameters["@userid"].Value=userid;
			sc.Parameters["@add_date"].Value=add_date;
			sc.Parameters["@add_ip"].Value=add_ip;
			sc.Parameters["@read_count"].Value=read_count;
			sc.Parameters["@classid"].Value=classid;
			sc.Parameters["@subjectid"].Value=subjectid;
			sc.Parameters["@read_level"].Value=read_level;
			sc.Parameters["@text_folder"].Value=text_folder;
			sc.Parameters["@blogpassword"].Value=blogpassword;

			//数据库执行
			try
			{
			  sc.ExecuteNonQuery();
			  return "日志已成功发布！";
			}
			catch(SqlException e)
			{
			  return e.Message;
			}
			finally
			{
				conn.Close();
			}
		}
		/// <summary>
		/// 更新首页条目
		/// </summary>
		/// <returns></returns>
		public string update()
		{
			string connstring = ConfigurationManager.ConnectionStrings["dsn"].ToString();
			SqlConnection conn = new SqlConnection(connstring);
			conn.Open();
			SqlCommand sc=new SqlCommand("updateBlog",conn);
			sc.CommandType = CommandType.StoredProcedure;
			// Same 3800-character cap as in add, also overwriting the field.
			if(puretext.Length>3800)
			{
			    puretext=puretext.Substring(0,3800);
			}
			//存储过程中的各参数声明
			sc.Parameters.Add("@title",SqlDbType.NVarChar);
			sc.Parameters.Add("@text",SqlDbType.NText);
			sc.Parameters.Add("@puretext",SqlDbType.NText);
			sc.Parameters.Add("@add_date",SqlDbType.DateTime);
			sc.Parameters.Add("@add_ip",SqlDbType.NVarChar);
			sc.Parameters.Add("@classid",SqlDbType.Int);
			sc.Parameters.Add("@subjectid",SqlDbType.Int);
			sc.Parameters.Add("@text_folder",SqlDbType.Int);
			sc.Parameters.Add("@blogpassword",SqlDbType.NVarChar);
			sc.Parameters.Add("@userid",SqlDbType.Int);
			sc.Parameters.Add("@blogid",SqlDbType.Int);

			//参数值传递
			sc.Parameters["@title"].Value=title;
			sc.Parameters["@text"].Value=text;
			sc.Parameters["@puretext"].Value=puretext;
			sc.Parameters["@add_date"].Value=add_date;
			sc.Parameters["@add_ip"].Value=add_ip;
			sc.Parameters["@classid"].Value=classid;
			sc.Parameters["@subjectid"].Value=subjectid;
			sc.Parameters["@text_folder"].Value=text_folder;
			sc.Parameters["@userid"].Value=userid;
			sc.Parameters["@blogid"].Value=blogid;
			sc.Parameters["@blogpassword"].Value=blogpassword;
			// A password of exactly "delete" is sent as an empty string, while the field itself
			// keeps "delete". Any other value is passed as is.
			if(blogpassword=="delete")
			{
				sc.Parameters["@blogpassword"].Value="";
			}

			try
			{
				sc.ExecuteNonQuery();
				return "更新成功";
			}
			catch(SqlException e)
			{
				return e.Message;
			}
			finally
			{
				conn.Close();
			}

		}
	}
