/*
 * Static helpers that run SQL text against SQL Server through the connection string named
 * ConnectionString in the application configuration. Every call opens a fresh connection.
 * ExecuteScalar, ExecuteSql and dataSet dispose it before they return. dataReader instead hands
 * its connection to the returned reader, which chkExist closes and other callers close through
 * closeDataReader. ExecuteUpdate is built on ExecuteSql, dataTable and dataView are built on
 * dataSet, and only ExecuteScalar binds parameters.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// 数据库访问类（SQL Server）
/// </summary>
public class SqlHelper
{
    /// <summary>
    /// Web.config 中的连接字符串
    /// </summary>
    public static string connectionString
    {
        get { return ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString; }
    }

    /// <summary>
    /// 返回第一行第一列，无记录时返回 null；sql 中的 @参数 取 parameters 的值
    /// </summary>
    public static object ExecuteScalar(string sql, params SqlParameter[] parameters)
    {
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddRange(parameters);
            conn.Open();
            // Gives null when no row comes back, but DBNull.Value when the first column of the
            // first row is NULL.
            return cmd.ExecuteScalar();
        }
    }

    /// <summary>
    /// 执行SQL语句，返回影响的行数
    /// </summary>
    public static int ExecuteSql(string sql)
    {
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            SqlCommand cmd = new SqlCommand(sql, conn);
            conn.Open();
            return cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 执行SQL语句，至少影响一行时返回 true
    /// </summary>
    public static bool ExecuteUpdate(string sql)
    {
        return ExecuteSql(sql) > 0;
    }

    /// <summary>
    /// 查询是否有记录
    /// </summary>
    public static bool chkExist(string sql)
    {
        SqlDataReader dr = dataReader(sql);
        try
        {
            return dr.Read();
        }
        finally
        {
            dr.Close();
        }
    }

    /// <summary>
    /// 返回 SqlDataReader，关闭它时同时关闭连接
    /// </summary>
    public static SqlDataReader dataReader(string sql)
    {
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            SqlCommand cmd = new SqlCommand(sql, conn);
            conn.Open();
            // CloseConnection ties the connection's life to the reader. If Open or ExecuteReader
            // throws, no reader exists to own the connection, so the catch closes it.
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }
        catch
        {
            conn.Close();
            throw;
        }
    }

    /// <summary>
    /// 关闭 SqlDataReader
    /// </summary>
    public static void closeDataReader(ref SqlDataReader dr)
    {
        if (dr != null && !dr.IsClosed)
        {
            dr.Close();
        }
        dr = null;
    }

    public static DataSet dataSet(string sql)
    {
        using (SqlConnection conn = new SqlConnection(connectionString))
        {
            DataSet ds = new DataSet();
            new SqlDataAdapter(sql, conn).Fill(ds);
            return ds;
        }
    }

    public static DataTable dataTable(string sql)
    {
        // A statement that returns no result set leaves the DataSet without tables, and this index
        // then throws.
        return dataSet(sql).Tables[0];
    }

    public static DataView dataView(string sql)
    {
        return dataTable(sql).DefaultView;
    }
}
