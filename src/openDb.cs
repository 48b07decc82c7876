/*
 * Runs one SQL statement, fixed at construction, against the database named by the "dsn"
 * connection string, opening a fresh connection for each call and closing it in finally. The two
 * update methods run it as a non-query and return a success string or the SqlException message.
 * getValue returns the first column of the first row as text. haveRows reports whether any row
 * came back. No shown member sets sql except the one-argument constructor.
 */
using System.Configuration;
using System.Data.SqlClient;

public class openDb{
    /// <summary>
    /// Statement text that every method runs as given.
    /// </summary>
    private string sql;

    public openDb() {
    }

    public openDb(string sql)
    {
        
        this.sql=sql;

    }

    public string updatesuccess(){
        string  connStr=ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection myconn=new SqlConnection(connStr);
        myconn.Open();
        SqlCommand mycmd= new SqlCommand(sql,myconn);
        try{                
            mycmd.ExecuteNonQuery();
            return "success";
        }
        catch(System.Data.SqlClient.SqlException ex){
            // The error is returned rather than thrown, so callers compare the result with
            // "success" to detect failure.
            return ex.Message;
        }
        finally{
            myconn.Close();
        }
    }

    public string update()
    {
        string  connStr=ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection myconn=new SqlConnection(connStr);
        myconn.Open();
        SqlCommand mycmd= new SqlCommand(sql,myconn);
        try{                
            mycmd.ExecuteNonQuery();
            // Behaves like updatesuccess except for the success string returned.
            return "更新成功!";
        }
        catch(System.Data.SqlClient.SqlException ex){
            return ex.Message;
        }
        finally{
            myconn.Close();
        }
    }

    public string getValue()
    {
        string  connStr=ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection myconn=new SqlConnection(connStr);
        myconn.Open();
        

        SqlCommand mycmd= new SqlCommand(sql,myconn);
        
        try{
            
            SqlDataReader myReader=mycmd.ExecuteReader();
            // Only the first row is read: rows with 7, 8, 9 in column 0 yield "7".
            if(myReader.Read())
                return myReader[0].ToString();
            else
                return "-1";
        }
        catch(System.Data.SqlClient.SqlException)
        {
            // Same "-1" as for an empty result, so callers cannot tell no rows from a failed
            // query.
            return "-1";
        }
        finally{
            myconn.Close();
        }
    }


    public bool haveRows()
    {
        string  connStr=ConfigurationManager.ConnectionStrings["dsn"].ToString();
        SqlConnection myconn=new SqlConnection(connStr);
        myconn.Open();
        try{
            SqlCommand mycmd=new SqlCommand(sql,myconn);
            SqlDataReader myReader=mycmd.ExecuteReader();
            // No catch here, so a SqlException reaches the caller, though finally still closes the
            // connection.
            if(myReader.Read()) return true; else return false; 
        }
        finally{
            myconn.Close();
        }

    }
}
