/*
 * Page for adding and editing rows of the anguiming table, which has bianhao and anguiming
 * columns. When the query string has an integer id, the first load switches to edit mode, showing
 * Button2 and hiding Button1. It also fills the text boxes and two hidden fields that keep the
 * row's id and its original anguiming. Button2_Click updates that row and Button1_Click inserts a
 * new one. Both require a non-empty bianhao, reject values already used by another row, and report
 * through labmsg or a script alert.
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
using velrinor;
using strClass;

namespace tormelor.system
{
    public class anguiadd : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SiteMapPath SiteMapPath1;
        protected TextBox txtbianhao;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtanguiming;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected Button Button1;
        protected Button Button2;
        protected Label labmsg;
        protected HiddenField tempid;
        protected HiddenField hidanguiming;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the button handlers run only after the
            // login check passes.
            check.islogin();
            if (!IsPostBack)
            {
                if (Request.QueryString["id"] != null)
                {
                    Button1.Visible = false;
                    Button2.Visible = true;
                    string id = Request.QueryString["id"].ToString();
                    if (!StringHelper.IsInteger(id))
                    {
                        // Response.Redirect(string) ends the response, so a non-integer id never
                        // reaches the query below.
                        Response.Redirect("angui.aspx");
                    }
                    // id has already passed IsInteger, so it is concatenated without quotes.
                    DataTable dt = SqlHelper.dataTable("select * from anguiming where id=" + id);
                    if (dt.Rows.Count > 0)
                    {
                        // These hidden fields carry the row id and the original name across the
                        // postback to Button2_Click.
                        this.tempid.Value = dt.Rows[0]["id"].ToString();
                        txtbianhao.Text = dt.Rows[0]["bianhao"].ToString();
                        this.hidanguiming.Value = dt.Rows[0]["anguiming"].ToString();
                        txtanguiming.Text = dt.Rows[0]["anguiming"].ToString();
                    }
                }
            }
        }
        protected void Button2_Click(object sender, EventArgs e)
        { 
            //修改
            string id =this.tempid.Value.ToString();
            string bianhao = txtbianhao.Text.Trim();
            // agm is the name as it was loaded. It lets the row keep its own name during the
            // duplicate check.
            string agm = this.hidanguiming.Value;
            string anguiming = txtanguiming.Text.Trim();
            // tempid is empty when the page was not opened with an id, which sends the user back
            // to the list.
            if (!StringHelper.IsInteger(id))
            {
                Response.Redirect("angui.aspx");
            }
            if (bianhao == "")
            {
                labmsg.Text = "<font color=red>档案柜编号不能为空！</font>/";
                return;
            }
            // id<> excludes the row being edited. Editing id 5 without changing its bianhao finds
            // nothing.
            if (SqlHelper.chkExist("select id from anguiming where bianhao='" + bianhao.Replace("'", "''") + "' and id<>" + id))
            {
                labmsg.Text += "<font color=red>档案柜编号和系统中重复！</font>/";
                return;
            }
            // This check has no id filter. A name match is ignored only when the name equals agm,
            // so an unchanged name passes but another row's name is rejected.
            if (SqlHelper.chkExist("select id from anguiming where anguiming='" + anguiming.Replace("'", "''") + "'") && anguiming != agm)
            {
                labmsg.Text += "<font color=red>档案柜名和系统中重复！</font>/";
                return;
            }
            // The two text values have their quotes doubled, and id goes in as the integer checked
            // above.
            string sql1 = "update anguiming set bianhao='" + bianhao.Replace("'", "''") + "',anguiming='" + anguiming.Replace("'", "''") + "' where id=" + id;
            try
            {
                // Only a true result shows the alert and reopens angui.aspx. A false result shows
                // nothing. Exceptions put their message in labmsg.
                if (SqlHelper.ExecuteUpdate(sql1))
                {
                    Response.Write("<script>alert('提示：档案柜名称信息修改成功！');open('angui.aspx','_self');</script>");
                }

            }
            catch (Exception e1)
            {
                labmsg.Text += "<font color=red>" + e1.Message.ToString() + "</font>";
            }

        }
        protected void Button1_Click(object sender, EventArgs e)
        {
            //放入保存处里
            string bianhao = txtbianhao.Text.Trim();
            // On the add path, hidanguiming is filled only if the page was first opened with an
            // id. Usually it is "", so any existing row with the same name counts as a duplicate.
            string agm = this.hidanguiming.Value;
            string anguiming = txtanguiming.Text.Trim();
            if (bianhao == "")
            {
                labmsg.Text = "<font color=red>档案柜编号不能为空！</font>/";
               return;
            }
            // A new row has no id yet, so any row with the same bianhao counts as a duplicate.
            if (SqlHelper.chkExist("select id from anguiming where bianhao='" + bianhao.Replace("'", "''") + "'"))
            {
                labmsg.Text += "<font color=red>档案柜编号和系统中重复！</font>/";
                return;
            }
            if (SqlHelper.chkExist("select id from anguiming where anguiming='" + anguiming.Replace("'", "''") + "'") && anguiming != agm)
            {
                labmsg.Text += "<font color=red>档案柜名和系统中重复！</font>/";
                return;
            }
            string sql1 = "insert into anguiming(bianhao,anguiming)values('" + bianhao.Replace("'", "''") + "','" + anguiming.Replace("'", "''") + "')";
            try
            {
                if (SqlHelper.ExecuteUpdate(sql1))
                {
                    // After the alert, confirm either reloads the page with an empty query for
                    // another entry or goes to angui.aspx.
                    Response.Write("<script language=javascript>alert('成功保存档案柜信息！！');if(confirm('是否继续添加？取消转到档案柜列表页')){window.location.href='?';}else{window.location.href='angui.aspx';}</script>");
                }

            }
            catch (Exception e1)
            {
                labmsg.Text += "<font color=red>" + e1.Message.ToString() + "</font>";
            }

        }
    }
}
