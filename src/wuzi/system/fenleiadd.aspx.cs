/*
 * Adds and edits rows of the fenlei table on one page. With an id in the query string, the page
 * loads that row, shows Button2 in place of Button1, and keeps the id and the original fenlei name
 * in hidden fields. Button2 updates that row, and Button1 inserts a new one. Both reject an empty
 * bianhao and a fenlei name already in the table, except that an edit may keep its own unchanged
 * name.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using teldatec;
using strClass;
namespace wuzi.system
{
    public class fenleiadd : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.SiteMapPath SiteMapPath1;
        protected System.Web.UI.WebControls.TextBox txtbianhao;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.TextBox txtfenlei;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.Label labmsg;
        protected System.Web.UI.WebControls.HiddenField tempid;
        protected System.Web.UI.WebControls.HiddenField hidfenlei;

        protected void Page_Load(object sender, EventArgs e)
        {
            check.islogin();
            if (!IsPostBack)
            {
                if (Request.QueryString["id"] != null)
                {
                    // Swapping button visibility is the only mode switch; which button posts back
                    // decides between update and insert.
                    this.Button1.Visible = false;
                    this.Button2.Visible = true;
                    string id = Request.QueryString["id"].ToString();
                    // Response.Redirect ends the request, so a non-integer id never reaches the
                    // query below.
                    if (!StringHelper.IsInteger(id))
                    {
                        Response.Redirect("fenlei.aspx");
                    }


                    DataTable dt = SqlHelper.dataTable("select * from fenlei where id=" + id);

                    // An unknown id leaves the fields and tempid empty while the page stays in
                    // edit mode.
                    if (dt.Rows.Count > 0)
                    {
                        this.tempid.Value = dt.Rows[0]["id"].ToString();
                        this.txtbianhao.Text = dt.Rows[0]["bianhao"].ToString();
                        this.hidfenlei.Value = dt.Rows[0]["fenlei"].ToString();
                        this.txtfenlei.Text = dt.Rows[0]["fenlei"].ToString();
                    }
                }
            }
        }

        protected void Button2_Click(object sender, EventArgs e)
        {
            // The id comes from the hidden field set on first load, not from the query string.
            string id = this.tempid.Value.ToString();
            string bianhao = txtbianhao.Text.Trim();
            string tempfenlei = hidfenlei.Value;
            string fenlei = txtfenlei.Text.Trim();

            if (bianhao == "")
            {
                labmsg.Text = "<font color=red>大类名不能为空！</font>/";
            }
            else if (SqlHelper.chkExist("select id from fenlei where fenlei='" + fenlei.Replace("'", "''") + "'") && fenlei != tempfenlei)
            {
                // A duplicate only when the name exists and differs from the name loaded into
                // hidfenlei, so saving an edit under its original name passes. Appending with +=
                // adds to text left in the label from earlier postbacks.
                labmsg.Text += "<font color=red>大类名称和系统中重复！</font>/";
            }
            else
            {
                long idValue;
                // TryParse leaves 0 for a blank or non-numeric id, so the update then uses id 0.
                long.TryParse(id, out idValue);
                // Both text values have their single quotes doubled; the id is inserted as a
                // parsed number.
                string sql = "update fenlei set bianhao='" + bianhao.Replace("'", "''") + "',fenlei='" + fenlei.Replace("'", "''") + "' where id=" + idValue;
                try
                {
                    // After the alert, open('fenlei.aspx','_self') returns to the list.
                    if (SqlHelper.ExecuteUpdate(sql)) { Response.Write("<script>alert('提示：大类修改成功！');open('fenlei.aspx','_self');</script>"); }
                }

                catch (Exception ex)
                {
                    labmsg.Text += "<font color=red>" + ex.Message.ToString() + "</font>";
                }
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {

            string bianhao = txtbianhao.Text.Trim();
            string tempfenlei = hidfenlei.Value;
            string fenlei = txtfenlei.Text.Trim();

            if (bianhao == "")
            {
                labmsg.Text = "<font color=red>分类名不能为空！</font>/";
            }
            else if (SqlHelper.chkExist("select id from fenlei where fenlei='" + fenlei.Replace("'", "''") + "'") && fenlei != tempfenlei)
            {
                // In add mode hidfenlei is empty, so any existing row with the same non-empty name
                // counts as a duplicate.
                labmsg.Text += "<font color=red>分类名称和系统中重复！</font>/";
            }
            else
            {
                // Only bianhao and fenlei are supplied; the id is not part of the statement.
                string sql = "insert into fenlei(bianhao,fenlei)values('" + bianhao.Replace("'", "''") + "','" + fenlei.Replace("'", "''") + "')";
                try
                {
                    if (SqlHelper.ExecuteUpdate(sql))
                    {
                        // The confirm dialog either reloads the blank form through '?' or goes to
                        // fenlei.aspx.
                        Response.Write("<script language=javascript>alert('成功保存分类信息！！');if(confirm('是否继续添加？取消转到分类列表页')){window.location.href='?';}else{window.location.href='fenlei.aspx';}</script>");
                    }
                }

                catch (Exception ex)
                {
                    labmsg.Text += "<font color=red>" + ex.Message.ToString() + "</font>";
                }
            }
        }
    }
}
