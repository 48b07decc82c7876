/*
 * Computes how many pages a result needs for page navigation: the constructor stores a count
 * query, and pageNavigate runs it on the "dsn" connection, reads the first column of the first row
 * and divides it by the page size, rounding up.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

public class pageHtml
{
    private string sql;
    public pageHtml()
    { }

    public pageHtml(string sql)
    {
        this.sql = sql;
    }
    // 执行要创建分页导航的语句
    public int pageNavigate(int pagesize)
    {
        // 取应用程序配置文件中的连接字符串
        string strCnn = System.Configuration.ConfigurationManager.ConnectionStrings["dsn"].ToString();

        // 创建并打开一个数据库连接
        SqlConnection cnn = new SqlConnection(strCnn);
        cnn.Open();

        try
        {
            // 执行SQL语句并返回相应的数据流
            SqlCommand cmd = new SqlCommand(sql, cnn);
            SqlDataReader sdr = cmd.ExecuteReader();

            if (sdr.Read())
            {
                int recordCount = Convert.ToInt32(sdr[0].ToString());
                // An empty count, or no row at all, still yields one page.
                if (recordCount == 0) return 1;
                // 计算出有多少页
                if (recordCount % pagesize == 0)
                    recordCount = recordCount / pagesize;
                else
                    recordCount = recordCount / pagesize + 1;
                // Example: 25 records at pagesize 10 gives 25/10 + 1 = 3 pages.
                return recordCount;

            }
            else return 1;
        }
        finally
        {
            // Runs even when the query throws, so the connection is always released.
            cnn.Close();
        }

    }
}
