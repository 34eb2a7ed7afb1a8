/*
 * Request-level helpers. islogin checks the "xxuser" cookie against the manage table, sends the
 * browser's top window to Default.aspx on failure, and records success in HttpContext.Items for
 * the rest of the request. The other helpers pick a client IP from server variables, match an IP
 * against a '|'-separated list of dotted patterns with '*' wildcards, count ticked CheckBox1 boxes
 * in a GridView, count the non-empty entries of a comma list, and read one column of the config
 * table.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
namespace teldatec
{
    public class check
    {
        /// <summary>
        /// 验证用户是不是已登录了：Cookie 的用户ID、密码和角色须与 manage 表中的一致
        /// </summary>
        public static void islogin()
        {
            // HttpContext.Items lasts only for one request. Later calls in the same request, such
            // as those from the userclass getters, skip the database query.
            if (HttpContext.Current.Items["xxuser"] != null) return;   // 本次请求已核对过
            // Fails when the cookie, xm, pwd or jueseid is missing, or when no manage row matches
            // id, pwd and jueseid. id and jueseid are compared as text through cast. A missing id
            // value is not part of the null checks and is sent as "".
            if (HttpContext.Current.Request.Cookies["xxuser"] == null || HttpContext.Current.Request.Cookies["xxuser"]["xm"] == null || HttpContext.Current.Request.Cookies["xxuser"]["pwd"] == null || HttpContext.Current.Request.Cookies["xxuser"]["jueseid"] == null
                || SqlHelper.ExecuteScalar("select id from manage where cast(id as nvarchar(20))=@id and pwd=@pwd and cast(jueseid as nvarchar(20))=@jueseid", new SqlParameter("@id", HttpContext.Current.Request.Cookies["xxuser"]["id"] ?? ""), new SqlParameter("@pwd", HttpContext.Current.Request.Cookies["xxuser"]["pwd"]), new SqlParameter("@jueseid", HttpContext.Current.Request.Cookies["xxuser"]["jueseid"])) == null)
            {
                HttpContext.Current.Response.Write("<script type='text/javascript'>window.top.location = '" + HttpContext.Current.Request.ApplicationPath + "Default.aspx';</script>");
                HttpContext.Current.Response.End();
            }
            HttpContext.Current.Items["xxuser"] = true;
        }
        /// <summary>
        /// 取得ip地址
        /// </summary>
        /// <returns></returns>
        public static string getip()
        {
            // Prefers X-Forwarded-For, then REMOTE_ADDR, then UserHostAddress. The header value is
            // returned unchanged.
            string ip = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (ip == null || ip == string.Empty)
            {
                ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            if (ip == null || ip == string.Empty)
            {
                ip = HttpContext.Current.Request.UserHostAddress;
            }
            return ip;
        }
        /// <summary>
        /// 验证是不是在禁止IP列表中
        /// </summary>
        /// <returns></returns>
        public static bool IsForbidIP(string Badip, string ip)
        {
            string[] ip1;//定义IP禁止列表
            string[] ip2;//定义目标IP数组
            int i, j;//定义循环变量
            int Count = 0;
            ip1 = Badip.Split('|');
            ip2 = ip.Split('.');
            for (i = 0; i <= ip1.Length - 1; i++)
            {
                string[] ip3 = ip1[i].Split('.');
                Count = 0;
                for (j = 0; j <= ip2.Length - 1; j++)
                {
                    // A pattern with fewer parts than the IP scores fewer matches. A '*' part
                    // matches any value at that position.
                    if (j < ip3.Length && (ip3[j].Trim() == "*" || ip3[j].Trim() == ip2[j].Trim()))
                        Count = Count + 1;
                }
                if (Count == 4)
                    return true;
            }
            return false;


        }
        /// <summary>
        /// 验证gridview里的CheckBox1框是不是已选中
        /// </summary>
        /// <returns></returns>
        public static int ischecked(GridView gr)
        {
            int selectcount = 0;
            int i = 0;
            while (i <= gr.Rows.Count - 1)
            {
                // Every row must contain a control named CheckBox1; otherwise the cast result is
                // null and .Checked throws.
                CheckBox tick = (CheckBox)gr.Rows[i].FindControl("CheckBox1");
                if (tick.Checked == true)
                {
                    selectcount += 1;
                }
                i++;
            }
            return selectcount;
        }
        /// <summary>
        /// 把传过来的ID字符串变成数量
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int arrayNum(string str)
        {
            // Empty pieces are not counted: "3,,5," gives 2, and "" gives 0.
            string[] tj = str.Split(',');
            int num = 0;
            for (int i = 0; i <= tj.Length - 1; i++)
            {
                if (tj[i] != string.Empty)
                    num += 1;
            }
            return num;
        }
        /// <summary>
        /// 取出得到config表的相应值返回字符串
        /// </summary>
        /// <param name="value">需要取出的字符</param>
        /// <returns></returns>
        public static string getseting(string value)
        {
            // value becomes the column expression of the query, so it must name a config column.
            // obj.ToString() needs a non-null result.
            object obj = SqlHelper.ExecuteScalar("select " + value + " from config");
            string str = obj.ToString();
            return str;
        }
    }
}
