/*
 * Serves one form for adding and editing a row of the zhigong table. When the first request
 * carries a numeric id, Page_Load fills the fields from that row, keeps the id in tempid and the
 * loaded sfcard in the oldxm hidden field, and shows Button2 in place of Button1. Button2_Click
 * updates the row named by tempid and Button1_Click inserts a new row. Both require a non-empty
 * userxm for which StringHelper.VerifyString returns false, and an sfcard no other row holds.
 * Problems are reported through labmsg, and a success writes a script that alerts and navigates.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
namespace tormelor.system
{
    public class zhigongadd : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SiteMapPath SiteMapPath1;
        protected TextBox userxm;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected RadioButtonList xb;
        protected TextBox txtsfcard;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected TextBox txttel;
        protected TextBox txtemail;
        protected TextBox txtqq;
        protected TextBox txtzhuzhi;
        protected TextBox txtqianming;
        protected Button Button1;
        protected Button Button2;
        protected Label labmsg;
        protected HiddenField tempid;
        protected HiddenField oldxm;

        protected void Page_Load(object sender, EventArgs e)
        {
            teldatec.check.islogin();
            if (!IsPostBack)
            {
                if (Request.QueryString["id"] != null)
                {
                    this.Button1.Visible = false;
                    this.Button2.Visible = true;
                    string tempid = Request.QueryString["id"].ToString();
                    // The redirect ends the request, so a non-integer id never reaches the query
                    // below.
                    if (!strClass.StringHelper.IsInteger(tempid)) { Response.Redirect("zhigong.aspx"); }
                    string sql = "select * from zhigong where id=" + tempid;
                    DataTable dt = SqlHelper.dataTable(sql);

                    if (dt.Rows.Count > 0)
                    {
                        this.tempid.Value = dt.Rows[0]["id"].ToString();
                        // oldxm holds the loaded sfcard value, not userxm; Button2_Click compares
                        // against it so the row may keep its own card number.
                        this.oldxm.Value = dt.Rows[0]["sfcard"].ToString();
                        this.userxm.Text = dt.Rows[0]["userxm"].ToString();
                        // Setting RadioButtonList.Text selects the item whose value equals the
                        // stored xb.
                        this.xb.Text = dt.Rows[0]["xb"].ToString();
                        this.txtsfcard.Text = dt.Rows[0]["sfcard"].ToString();
                        this.txtzhuzhi.Text = dt.Rows[0]["zhuzhi"].ToString();

                        this.txtemail.Text = dt.Rows[0]["email"].ToString();
                        this.txtqq.Text = dt.Rows[0]["qq"].ToString();
                        this.txttel.Text = dt.Rows[0]["tel"].ToString();
                        this.txtqianming.Text = dt.Rows[0]["qianming"].ToString();
                    }
                }
            }
        }

        protected void Button2_Click(object sender, EventArgs e)
        {

            string tempid = this.tempid.Value.ToString();
            // A tempid that fails the integer check ends the handler with no message shown.
            if (!strClass.StringHelper.IsInteger(tempid)) { return; }
            // userxm, xb, sfcard and oldxm pass through StringHelper.FilterSql, while the other
            // text fields only have single quotes doubled further down.
            string oldxm = strClass.StringHelper.FilterSql(this.oldxm.Value.Trim());
            string userxm = strClass.StringHelper.FilterSql(this.userxm.Text.Trim());

            string xb = strClass.StringHelper.FilterSql(this.xb.Text.Trim());
            string sfcard = strClass.StringHelper.FilterSql(this.txtsfcard.Text.Trim());

            string zhuzhi = this.txtzhuzhi.Text.Trim().Replace("'", "''");
            // userxm is checked first and sfcard second. A stored sfcard blocks the update only
            // when it differs from oldxm. Example: a row loaded with card X and saved with X
            // passes; changed to Y, which another row holds, it is refused.
            if (userxm == "" || strClass.StringHelper.VerifyString(userxm))
            {
                this.labmsg.Text = "<font color=red>用户名不能为空,且不能有非法字符！</font>/";
            }
            else if (SqlHelper.chkExist("select id from zhigong where sfcard='" + sfcard + "'") && sfcard != oldxm)
            {
                // Appended with +=; since a Label keeps its text in view state, repeated failures
                // pile up in labmsg.
                this.labmsg.Text += "<font color=red>身份证号和系统中重复！</font>/";
            }
            else
            {
                string sql = "update zhigong set userxm='" + userxm + "',";
                // Every editable column is rewritten, changed or not, and the row is picked by
                // tempid, which passed the integer check above.
                sql += "xb='" + xb + "',sfcard='" + sfcard + "',zhuzhi='" + zhuzhi + "',qianming='" + txtqianming.Text.Trim().Replace("'", "''") + "',tel='" + txttel.Text.Trim().Replace("'", "''") + "',email='" + txtemail.Text.Trim().Replace("'", "''") + "',qq='" + txtqq.Text.Trim().Replace("'", "''") + "' where id=" + tempid;
                try
                {
                    if (SqlHelper.ExecuteUpdate(sql))
                    {
                        Response.Write("<script>alert('提示：用户修改成功！');open('zhigong.aspx','_self');</script>");

                    }
                }
                catch (Exception ec)
                {
                    // A failing update shows the exception message in place of the success script.
                    this.labmsg.Text += "<font color=red>" + ec.Message.ToString() + "</font>";
                }
                finally
                {
                }
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string tempid = this.tempid.Value.ToString();
            string userxm = strClass.StringHelper.FilterSql(this.userxm.Text.Trim());


            string xb = strClass.StringHelper.FilterSql(this.xb.Text.Trim());
            string sfcard = strClass.StringHelper.FilterSql(this.txtsfcard.Text.Trim());


            string zhuzhi = this.txtzhuzhi.Text.Trim().Replace("'", "''");
            if (userxm == "" || strClass.StringHelper.VerifyString(userxm))
            {
                this.labmsg.Text = "<font color=red>用户名不能为空,且不能有非法字符！</font>/";
            }
            else if (SqlHelper.chkExist("select id from zhigong where sfcard='" + sfcard + "'"))
            {
                this.labmsg.Text += "<font color=red>身份证号和系统中重复！</font>/";
            }
            else
            {
                // addtime is written as DateTime.Now.ToString(), so its text follows the server's
                // current culture format.
                string sql = "insert into zhigong(userxm,sfcard,xb,qianming,tel,email,qq,zhuzhi,addtime)values('" + userxm + "','" + sfcard + "','" + xb + "','" + txtqianming.Text.Trim().Replace("'", "''") + "','" + txttel.Text.Trim().Replace("'", "''") + "','" + txtemail.Text.Trim().Replace("'", "''") + "','" + txtqq.Text.Trim().Replace("'", "''") + "','" + zhuzhi + "','" +DateTime.Now.ToString()+ "')";

                try
                {
                    if (SqlHelper.ExecuteUpdate(sql))
                    {
                        Response.Write("<script>alert('提示：职工信息添加成功！');open('zhigong.aspx','_self');</script>");

                        // Both scripts go into the response in this order; this one's confirm
                        // chooses between reloading this page with an empty query string and going
                        // to zhigong.aspx.
                        Response.Write("<script language=javascript>alert('成功保存职工信息！！');if(confirm('是否继续添加？取消转到职工列表页')){window.location.href='?';}else{window.location.href='zhigong.aspx';}</script>");
                    }


                }
                catch (Exception ec)
                {
                    // A failing insert shows the exception message and writes no script.
                    this.labmsg.Text += "<font color=red>" + ec.Message.ToString() + "</font>";
                }
            }
        }
    }
}
