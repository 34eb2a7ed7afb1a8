/*
 * Adds or edits a row of the smallfenlei table. The first load fills ddlfenlei and, when an id is
 * in the query string, switches to edit mode and loads that row into the fields. It keeps the row
 * id in tempid and the original name in hidsmallfenlei. Button1 inserts and Button2 updates. Both
 * refuse an empty bianhao or a name that already exists under the same fenleiid, and edit mode
 * allows keeping the original name.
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
    public partial class smallfenleiadd : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // teldatec.check.islogin is called on every request, postbacks included, before any
            // other work.
            teldatec.check.islogin();
            if (!IsPostBack)
            {
                string strSql = "select * from fenlei where id is not null";
                System.Data.DataTable dt = SqlHelper.dataTable(strSql);
                this.ddlfenlei.DataSource = dt;
                this.ddlfenlei.DataTextField = "fenlei";
                this.ddlfenlei.DataValueField = "id";
                this.ddlfenlei.DataBind();
                // A present id means edit mode: Button1 is hidden and Button2 shown, so each mode
                // exposes only its own save button.
                if (Request.QueryString["id"] != null)
                {
                    // ID存在
                    Button1.Visible = false;
                    Button2.Visible = true;

                    // 从URL取除值
                    string id = Request.QueryString["id"].ToString();
                    // Response.Redirect with a URL ends the response, so a non-numeric id never
                    // reaches the query below.
                    if (!strClass.StringHelper.IsInteger(id))
                    {
                        // 如果输入的不是数字，重导向到列表
                        Response.Redirect("fenlei.aspx");
                    }

                    // 得到记录
                    System.Data.DataTable dt2 = SqlHelper.dataTable("select * from smallfenlei where id=" + id);
                    // If no row matches, the fields stay empty but the page is still in edit mode.
                    // tempid is then empty, and Button2_Click returns at its IsInteger check
                    // without a message.
                    if (dt2.Rows.Count > 0)
                    {
                        tempid.Value = dt2.Rows[0]["id"].ToString();
                        txtbianhao.Text = dt2.Rows[0]["bianhao"].ToString();
                        ddlfenlei.SelectedValue = dt2.Rows[0]["fenleiid"].ToString();
                        // The original name is stored separately from the editable text box so
                        // Button2_Click can tell a rename from an unchanged name.
                        hidsmallfenlei.Value = dt2.Rows[0]["smallfenlei"].ToString();
                        txtsmallfenlei.Text = dt2.Rows[0]["smallfenlei"].ToString();
                    }
                }
            }
        }
        //修改
        protected void Button2_Click(object sender, System.EventArgs e)
        {
            string id = this.tempid.Value.ToString();
            string bianhao = this.txtbianhao.Text.Trim();
            string fenlei = this.ddlfenlei.SelectedValue;
            string smallfenlei = this.hidsmallfenlei.Value;
            string newsmallfenlei = this.txtsmallfenlei.Text.Trim();
            string strsql;
            if (bianhao == "")
            {

                // This message replaces the label text with =, while the duplicate and error
                // messages below append with +=.
                labmsg.Text = "<font color=red>小类编号不能为空！</font>/";
                return;
            }
            else if (SqlHelper.chkExist("select id from smallfenlei where smallfenlei='" + newsmallfenlei.Replace("'", "''") + "'and fenleiid='" + fenlei.Replace("'", "''") + "'") && newsmallfenlei != smallfenlei)
            {
                labmsg.Text += "<font color=red>小类名称和系统中重复！</font>/";
                return;
            }
            // tempid must hold an integer because it is spliced unquoted into the WHERE clause
            // below. Otherwise the method returns silently.
            if (!strClass.StringHelper.IsInteger(id))
            {
                return;
            }
            strsql = "update smallfenlei set bianhao='" + bianhao.Replace("'", "''") + "',fenleiid='" + fenlei.Replace("'", "''") + "',smallfenlei='" + newsmallfenlei.Replace("'", "''") + "' where id=" + id;

            try
            {
                // The success script is written only when ExecuteUpdate returns true. A false
                // result shows nothing.
                if (SqlHelper.ExecuteUpdate(strsql))
                {
                    Response.Write("<script>alert('提示：小类修改成功！');open('smallfenlei.aspx','_self');</script>");
                }
            }
            catch (Exception err)
            {
                labmsg.Text += "<font color=red>" + err.Message.ToString() + "</font>";

            }
            finally { }

        }
        //添加
        protected void Button1_Click(object sender, EventArgs e)
        {
            string bianhao = this.txtbianhao.Text.Trim();
            string fenlei = this.ddlfenlei.SelectedValue;
            string smallfenlei = this.hidsmallfenlei.Value;
            string newsmallfenlei = this.txtsmallfenlei.Text.Trim();
            string strsql;
            if (bianhao == "")
            {

                labmsg.Text = "<font color=red>小类编号不能为空！</font>/";
                return;
            }
            else if (SqlHelper.chkExist("select id from smallfenlei where smallfenlei='" + newsmallfenlei.Replace("'", "''") + "'and fenleiid='" + fenlei.Replace("'", "''") + "'"))
            {
                labmsg.Text += "<font color=red>小类名称和系统中重复！</font>/";
                return;
            }

            strsql = "insert into smallfenlei(bianhao,fenleiid,smallfenlei)values('" + bianhao.Replace("'", "''") + "','" + fenlei.Replace("'", "''") + "','" + newsmallfenlei.Replace("'", "''") + "')";


            try
            {

                if (SqlHelper.ExecuteUpdate(strsql))
                {

                    // After the alert, OK on the confirm reloads "?", which is the same page with
                    // an empty query string and therefore add mode. Cancel goes to
                    // smallfenlei.aspx.
                    Response.Write("<script language=javascript>alert('成功保存小类信息！！');if(confirm('是否继续添加？取消转到分类列表页')){window.location.href='?';}else{window.location.href='smallfenlei.aspx';}</script>");

                }
            }
            catch (Exception err)
            {
                // The exception text is appended to the label inside font markup.
                labmsg.Text += "<font color=red>" + err.Message.ToString() + "</font>";

            }
        }
    }
}
