/*
 * Handles the login form. The button handler checks the session verification code first, then the
 * client IP against the "ipconfig" setting, then looks up the account by name and compares the
 * stored hash with the MD5 of the typed password. On success it writes the "xxuser" cookie,
 * records login time, address and count, logs the login and redirects to main.aspx; every failure
 * shows an alert. Response.End on the first two checks stops the handler before any database
 * lookup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.OleDb;
using strClass;
using velrinor;
using teldatec;
namespace tormelor
{
    public class _Default : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputText Name;
        protected System.Web.UI.HtmlControls.HtmlInputPassword Pwd;
        protected System.Web.UI.HtmlControls.HtmlInputText codes;
        protected System.Web.UI.WebControls.Button Button1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {


            string name = Request.Form["Name"];
            string pwd = Request.Form["Pwd"];

            string sessionCode = Session["code"] as string;
            // A missing session code, such as an expired session, always fails. The typed code is
            // trimmed and uppercased before the exact comparison.
            if (string.IsNullOrEmpty(sessionCode) || sessionCode != Request.Form["codes"].Trim().ToUpper())
            {
                Response.Write("<script>alert('验证码错误,请重新输入！');window.location.href='Default.aspx'</script>");
                // Ends the response here, so the remaining checks and the login never run.
                Response.End();
            }
            //IP
            if (!check.IsForbidIP(check.getseting("ipconfig"), check.getip()))
            {
                // Reached when IsForbidIP returns false for this address against the "ipconfig"
                // setting.
                Response.Write("<script>alert('您的IP被限制登录系统，详情请联系管理员！');window.location.href='Default.aspx'</script>");
                Response.End();
            }

            // Single quotes in the name are doubled so the value stays inside the SQL literal, and
            // a missing field becomes an empty name.
            string sql = "select id,xm,userxm,pwd,jueseid,locked from manage where xm = '" + (name ?? string.Empty).Replace("'", "''") + "'";
            SqlDataReader myred = SqlHelper.dataReader(sql);
            // Only the first matching row is used.
            if (myred.Read())
            {
                // The typed password is hashed with Get_MD5 and compared as a string with the
                // stored pwd column.
                if (myred["pwd"].ToString() != strClass.StringHelper.Get_MD5(pwd))
                {
                    myred.Close();
                    ClientScript.RegisterStartupScript(typeof(Page), "aa", "alert('用户名或密码错误，请重新输入！')", true);
                }
                else if (myred["locked"].ToString() != "N")
                {
                    // Any value other than exactly "N" counts as locked.
                    myred.Close();
                    ClientScript.RegisterStartupScript(typeof(Page), "aa", "alert('您的账号被锁定，请联系系统管理员解锁！')", true);
                }
                else
                {
                    // The cookie lasts two hours and holds the id, the URL-encoded name, the
                    // password hash and the role id.
                    HttpCookie mycookie = new HttpCookie("xxuser"); //建立Cookie对象
                    mycookie["id"] = myred["id"].ToString();
                    mycookie["xm"] = Server.UrlEncode(myred["xm"].ToString());
                    mycookie["pwd"] = myred["pwd"].ToString();
                    mycookie["jueseid"] = myred["jueseid"].ToString();

                    mycookie.Expires = System.DateTime.Now.AddHours(2.0); //设置过期时间
                    Response.Cookies.Add(mycookie);       //添加Cookie
                    // The id comes from the still-open reader, which is closed only after this
                    // update.
                    SqlHelper.ExecuteSql("update manage set lastlogintime='" + System.DateTime.Now.ToString() + "',lastloginip='" + this.Page.Request.UserHostAddress + "',logintimes=logintimes+1 where id=" + myred["id"].ToString());
                    myred.Close();
                    // Reads the id from the cookie because the reader is already closed; "1" is
                    // passed as given.
                    userclass.loginoutlog(Convert.ToInt64(mycookie["id"]), System.DateTime.Now, "1", check.getip());
                    Response.Redirect("main.aspx");

                }
            }
            else
            {
                myred.Close();
                ClientScript.RegisterStartupScript(typeof(Page), "aa", "alert('用户名在系统中不存在')", true);
            }


        }
    }
}
