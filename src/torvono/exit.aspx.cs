/*
 * Logs the user out by blanking the xm, pwd and jueseid values of the "xxuser" cookie, dating it
 * one day back so the browser drops it, and redirecting to Default.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace torvono
{
    public class exit : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Cookies["xxuser"]["xm"] = null;
            Response.Cookies["xxuser"]["pwd"] = null;
            Response.Cookies["xxuser"]["jueseid"] = null;
            Response.Cookies["xxuser"].Expires = DateTime.Now.AddDays(-1);
            Response.Redirect("Default.aspx");
        }
    }
}
