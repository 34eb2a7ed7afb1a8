/*
 * Lets the signed-in user change a password. The first load shows the name taken from the xxuser
 * cookie's xm value. On submit, the trimmed inputs are checked in order: old password present, new
 * password present, MD5 of the old password equal to the pwd stored in manage for that name, and
 * new password equal to the confirmation. Only then is the new hash written and the cookie's pwd
 * refreshed.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace wuzi.system
{
    public partial class changepwd : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                if (Request.Cookies["xxuser"] != null)
                {
                    // The click handler reads the user name back from this label, so without the
                    // cookie the label stays empty and no manage row matches.
                    lblxm.Text = Server.UrlDecode(Request.Cookies["xxuser"]["xm"].ToString());
                }

            }
        }
        protected void Button1_Click(object sender, System.EventArgs e)
        {
            string username = this.lblxm.Text.Trim();
            string oldpwd = this.txtoldpwd.Text.Trim();
            string pwd2 = this.txtpwd1.Text.Trim();
            string newpwd = this.txtpwd.Text.Trim();
            if (oldpwd == "")
            {
                labmsg.Text = "<font color=red>原密码必须输入！</font>";
                return;
            }
            if (newpwd == "")
            {
                labmsg.Text = "<font color=red>新密码必须输入！</font>";
                return;
            }
            // The stored value is compared as a string with the MD5 of the trimmed old password.
            // If no row matches, Convert.ToString turns the null result into an empty string.
            if (strClass.StringHelper.Get_MD5(oldpwd) != Convert.ToString(SqlHelper.ExecuteScalar("select pwd from manage where xm='" + username.Replace("'", "''") + "'")))
            {
                labmsg.Text = "<font color=red>原密码输入不正确！</font>";
                return;
            }
            // The confirmation is checked only after the old password has been verified.
            if (newpwd != pwd2)
            {
                labmsg.Text = "<font color=red>两次密码输入不一致！</font>";
                return;
            }
            string sql = "update manage set pwd='" + strClass.StringHelper.Get_MD5(newpwd) + "' where xm='" + username.Replace("'", "''") + "'";
            SqlHelper.ExecuteSql(sql);
            if (Request.Cookies["xxuser"] != null)
            {   // 登录检查核对 Cookie 中的密码，改密码后 Cookie 随之更新，不必重新登录
                HttpCookie mycookie = Request.Cookies["xxuser"];
                mycookie["pwd"] = strClass.StringHelper.Get_MD5(newpwd);
                // The cookie is resent with only its pwd changed and an expiry reset to two hours
                // from now.
                mycookie.Expires = System.DateTime.Now.AddHours(2.0);
                Response.Cookies.Add(mycookie);
            }
            labmsg.Text = "<font color=red>密码修改成功！</font>";

        }
    }
}
