/*
 * Serves one form that both creates and edits a row of the guishi table, keyed by its
 * guishibianhao value. On the first request with an id in the query string, Page_Load loads that
 * row. It copies the id into the tempid hidden field and the number into both the text box and the
 * hidbianhao hidden field, and it shows Button2 instead of Button1. Button1_Click inserts a new
 * row and Button2_Click updates the row named by tempid. Both refuse an empty number or a number
 * another row holds, report through labmsg, and on success write a script that alerts and
 * navigates.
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
    public class guishiadd : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SiteMapPath SiteMapPath1;
        protected TextBox txtbianhao;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected Button Button1;
        protected Button Button2;
        protected Label labmsg;
        protected HiddenField tempid;
        protected HiddenField hidbianhao;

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
                    // A non-integer id redirects to the list page, and Response.Redirect ends the
                    // response by default, so the query below is never built from it.
                    if (!strClass.StringHelper.IsInteger(tempid)) { Response.Redirect("guishi.aspx"); }
                    string sql = "select * from guishi where id=" + tempid;
                    DataTable dt = SqlHelper.dataTable(sql);

                    // With no matching row the fields stay blank while Button2 is still the
                    // visible button.
                    if (dt.Rows.Count > 0)
                    {
                        this.tempid.Value = dt.Rows[0]["id"].ToString();
                        this.txtbianhao.Text = dt.Rows[0]["guishibianhao"].ToString();
                        // hidbianhao keeps the number as loaded, so the duplicate check in
                        // Button2_Click lets the row keep its own number.
                        this.hidbianhao.Value = dt.Rows[0]["guishibianhao"].ToString();

                    }
                }
            }
        }

        protected void Button2_Click(object sender, EventArgs e)
        {

            string tempid = this.tempid.Value.ToString();
            // tempid comes back from the posted hidden field; a value failing the integer check
            // ends the handler with no message.
            if (!strClass.StringHelper.IsInteger(tempid)) { return; }

            string txtbianhao = this.txtbianhao.Text.Trim();
            string hidbianhao = this.hidbianhao.Value;
            // An empty trimmed number stops here. Otherwise single quotes are doubled, a query for
            // rows with this number goes to SqlHelper.chkExist, and a hit only blocks the save
            // when the number differs from hidbianhao. Example: a row loaded as A1 and saved as A1
            // passes; changed to A2 while another row holds A2, it is refused.
            if (txtbianhao == "")
            {
                this.labmsg.Text = "<font color=red>档案柜柜室编号不能为空！</font>/";
            }
            else if (SqlHelper.chkExist("select id from guishi where guishibianhao='" + txtbianhao.Replace("'", "''") + "'") && txtbianhao != hidbianhao)
            {
                // This message is appended with +=, while the empty-number message replaces labmsg
                // outright.
                this.labmsg.Text += "<font color=red>档案柜柜室号和系统中重复！</font>/";
            }
            else
            {
                string sql = "update guishi set guishibianhao='" + txtbianhao.Replace("'", "''") + "' where id=" + tempid;
                try
                {
                    // The alert script is written only when ExecuteUpdate returns true; a false
                    // result leaves the page with no message.
                    if (SqlHelper.ExecuteUpdate(sql))
                    {
                        Response.Write("<script>alert('提示：档案柜柜室号信息修改成功！');open('guishi.aspx','_self');</script>");

                    }
                }
                catch (Exception ec)
                {
                    // An exception from the update shows its message in labmsg instead of the
                    // success script.
                    this.labmsg.Text += "<font color=red>" + ec.Message.ToString() + "</font>";
                }
                finally
                {
                }
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {

            string txtbianhao = this.txtbianhao.Text.Trim();
            string hidbianhao = this.hidbianhao.Value;
            // The insert path uses the same test. On a fresh form hidbianhao is empty, so any
            // number already stored is refused.
            if (txtbianhao == "")
            {
                this.labmsg.Text = "<font color=red>档案柜柜室编号不能为空！</font>/";
            }
            else if (SqlHelper.chkExist("select id from guishi where guishibianhao='" + txtbianhao.Replace("'", "''") + "'") && txtbianhao != hidbianhao)
            {
                this.labmsg.Text += "<font color=red>档案柜柜室号和系统中重复！</font>/";
            }
            else
            {
                string sql = "insert into guishi(guishibianhao)values('" + txtbianhao.Replace("'", "''") +"')";

                try
                {
                    if (SqlHelper.ExecuteUpdate(sql))
                    {
                        // After an insert the confirm either reloads this page with an empty query
                        // string (add another) or goes to guishi.aspx.
                        Response.Write("<script language=javascript>alert('成功保存档案柜柜室号信息！！');if(confirm('是否继续添加？取消转到档案柜柜室号列表页')){window.location.href='?';}else{window.location.href='guishi.aspx';}</script>");
                    }


                }
                catch (Exception ec)
                {
                    this.labmsg.Text += "<font color=red>" + ec.Message.ToString() + "</font>";
                }
            }
        }
    }
}
