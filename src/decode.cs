/*
 * Decodes four HTML entities in the constructor's string, then applies word substitutions read
 * from the badwords table through the dsn connection string.
 */
using System;
using System.Data.SqlClient;

public class decode
{
    
    
    public decode()
	{}

	private string str;
	public decode(string str1)
	{
		str=str1;
	}

    public string outstr()
    {
       
		string result = str.Replace("&lt;", "<");
	result = result.Replace("&gt;", ">");
	result = result.Replace("&apos;", "'");
    result = result.Replace("&quot;", "\"");
		// Runs after decoding, so table words match plain characters such as < rather than entity
		// text.
		result = replaceBadWords(result);
		return result;
	}

	private string replaceBadWords(string str)
	{
		string connstring = System.Configuration.ConfigurationManager.ConnectionStrings["dsn"].ToString();
		SqlConnection conn = new SqlConnection(connstring);
		conn.Open();
		string cmdstr = "select badwords,replaceto from badwords";
		SqlCommand cmd = new SqlCommand(cmdstr, conn);
		try
		{
			SqlDataReader dr = cmd.ExecuteReader();
			while (dr.Read())
			{
				string badword = dr["badwords"].ToString();
				string replaceto = dr["replaceto"].ToString();
				// Rows apply in read order to already-replaced text, so one row can rewrite
				// another's output.
				str = str.Replace(badword, replaceto);
			}
			return str;
		}
		finally
		{
			conn.Close();
		}		
	}
}
