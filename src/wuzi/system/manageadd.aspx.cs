/*
 * Adds and edits administrator accounts in the manage table. Page_Load checks the login and binds
 * the role dropdown. When an id query string is present, it switches the page to edit mode and
 * loads that record into the controls, with its id kept in tempid and its user name in oldxm.
 * Button1_Click inserts a new row and Button2_Click updates the row named by tempid. Both pass
 * text inputs through FilterSql and check the name, its uniqueness and the password match before
 * building the SQL, and a non-empty password is hashed with Get_MD5 first.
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

namespace wuzi.system
{
    public class manageadd : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SiteMapPath SiteMapPath1;
        protected TextBox xm;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox userxm;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected RadioButtonList xb;
        protected TextBox pwd1;
        protected TextBox pwd2;
        protected CompareValidator CompareValidator1;
        protected TextBox txttel;
        protected TextBox txtemail;
        protected TextBox txtqq;
        protected DropDownList ddljueseid;
        protected RadioButtonList rbllocked;
        protected Button Button1;
        protected Button Button2;
        protected Label labmsg;
        protected HiddenField tempid;
        protected HiddenField oldxm;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before any data is read.
            teldatec.check.islogin();
            // Binding only on the first load means a postback does not rebind the dropdown and
            // lose the chosen role.
            if (!IsPostBack)
            {
                //绑定用户类别
                DataTable dt = SqlHelper.dataTable("SELECT [id],[juese]  FROM [juese]");
                this.ddljueseid.DataSource = dt;
                this.ddljueseid.DataTextField = "juese";
                this.ddljueseid.DataValueField = "id";
                this.ddljueseid.DataBind();
        
                // An id in the query string selects edit mode: the add button is hidden and the
                // update button is shown.
                if (Request.QueryString["id"] != null)
                {
                    Button1.Visible = false;
                    Button2.Visible = true;
                    string id = Request.QueryString["id"].ToString();
                    // Response.Redirect with one argument ends the response, so a non-integer id
                    // never reaches the query below.
                    if (!strClass.StringHelper.IsInteger(id))
                    {
                        Response.Redirect("manage.aspx");
                    }
                    DataTable dttempadd = SqlHelper.dataTable("select * from manage where id=" + id);
                    // For an unknown id the controls stay empty and tempid keeps no value, so
                    // Button2_Click later returns at its integer check.
                    if (dttempadd.Rows.Count > 0)
                    {
                        tempid.Value = dttempadd.Rows[0]["id"].ToString();
                        xm.Text = dttempadd.Rows[0]["xm"].ToString();
                        // The loaded name is kept so the update can tell whether the user changed
                        // it.
                        oldxm.Value = dttempadd.Rows[0]["xm"].ToString();
                        userxm.Text = dttempadd.Rows[0]["userxm"].ToString();
                        xb.Text = dttempadd.Rows[0]["xb"].ToString();
                        txtemail.Text = dttempadd.Rows[0]["email"].ToString();
                        txtqq.Text = dttempadd.Rows[0]["qq"].ToString();
                        txttel.Text = dttempadd.Rows[0]["tel"].ToString();
                        rbllocked.Text = dttempadd.Rows[0]["locked"].ToString();
                        ddljueseid.SelectedIndex = strClass.StringHelper.selectValue(ddljueseid, dttempadd.Rows[0]["jueseid"].ToString());
                    }

                }
            }
        }
        protected void Button2_Click(object sender, EventArgs e)
        {
            // tempid only gets a value when Page_Load found the record in edit mode.
            string tempids = tempid.Value.ToString();
            string xms = strClass.StringHelper.FilterSql(xm.Text.Trim());
            string oldxms = strClass.StringHelper.FilterSql(oldxm.Value.Trim());
            string userxms = strClass.StringHelper.FilterSql(userxm.Text.Trim());
            string xbs = strClass.StringHelper.FilterSql(xb.Text.Trim());
            string pwd = strClass.StringHelper.FilterSql(pwd1.Text.Trim());
            string pwdr = strClass.StringHelper.FilterSql(pwd2.Text.Trim());
            string rbl = strClass.StringHelper.FilterSql(rbllocked.SelectedValue);

            string sql = "";
            // These two checks return without any message.
            if (!strClass.StringHelper.IsInteger(tempids))
            {
                return;
            }
            if (!strClass.StringHelper.IsInteger(ddljueseid.SelectedValue))
            {
                return;
            }
            if (xms == "" || strClass.StringHelper.VerifyString(xms))
            {
                // This check replaces the label text, while the later checks append to whatever
                // text the label already holds.
                labmsg.Text = "<font color=red>用户名不能为空,且不能有非法字符！</font>/";
                return;
            }
            // A name that already exists only counts as a duplicate when it differs from the
            // loaded one. Keeping "admin" as "admin" passes, but renaming to another existing name
            // fails.
            if (SqlHelper.chkExist("select id from manage where xm='" + xms + "'") && xms != oldxms)
            {
                labmsg.Text += "<font color=red>用户名称和系统中重复！</font>/";
                return;
            }
            if (pwd != pwdr)
            {
                labmsg.Text += "<font color=red>两次密码输入不一致！</font>/";
                return;
            }
            // An empty password leaves pwd empty, so the pwd column is left out of the update and
            // the stored value is kept.
            if (pwd != "")
            {
                pwd = strClass.StringHelper.Get_MD5(pwd);
            }
            // Each optional part ends with a comma so the next assignment can follow it directly.
            sql = "update manage set xm='" + xms + "',userxm='" + userxms + "'," ;
            if (pwd != "")
            {
                sql += "pwd='" + pwd + "',";
            }
            // jueseid and id are inserted without quotes, and they were checked as integers above.
            sql += "xb='" + xbs + "',tel='" + strClass.StringHelper.FilterSql(txttel.Text.Trim()) + "',email='" + strClass.StringHelper.FilterSql(txtemail.Text.Trim()) + "',qq='" + strClass.StringHelper.FilterSql(txtqq.Text.Trim()) + "',jueseid=" + ddljueseid.SelectedValue + ",locked='" + rbl + "' where id=" + tempids;
            try
            {
                if (SqlHelper.ExecuteUpdate(sql))
                {
                    Response.Write("<script>alert('提示：管理员信息修改成功！');open('manage.aspx','_self');</script>");
                }
            }
            catch (Exception ex)
            {
                // Errors from the update are shown to the user in the label instead of being
                // thrown.
                labmsg.Text += "<font color=red>" + ex.Message.ToString() + "</font>";
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string xms = strClass.StringHelper.FilterSql(xm.Text.Trim());
            string userxms = strClass.StringHelper.FilterSql(userxm.Text.Trim());
            string xbs = strClass.StringHelper.FilterSql(xb.Text.Trim());
            string pwd = strClass.StringHelper.FilterSql(pwd1.Text.Trim());
            string pwdr = strClass.StringHelper.FilterSql(pwd2.Text.Trim());
            string rbl = strClass.StringHelper.FilterSql(rbllocked.SelectedValue);
            
            string sql = "";
            if (!strClass.StringHelper.IsInteger(ddljueseid.SelectedValue))
            {
                return;
            }
            if (xms == "" || strClass.StringHelper.VerifyString(xms))
            {
                labmsg.Text = "<font color=red>用户名不能为空,且不能有非法字符！</font>/";
                return;
            }
            // Unlike the update, any existing row with this name blocks the insert, since there is
            // no old name to compare against.
            if (SqlHelper.chkExist("select id from manage where xm='" + xms + "'"))
            {
                labmsg.Text += "<font color=red>用户名称和系统中重复！</font>/";
                return;
            }
            if (pwd != pwdr)
            {
                labmsg.Text += "<font color=red>两次密码输入不一致！</font>/";
                return;
            }
            // Here an empty password is not left out: the row is inserted with an empty pwd
            // string.
            if (pwd != "")
            {
                pwd = strClass.StringHelper.Get_MD5(pwd);
            }

            // addtime is written as DateTime.Now.ToString(), so its format follows the server's
            // current culture.
            sql = "insert into manage(xm,userxm,pwd,xb,tel,email,qq,jueseid,locked,addtime)values('" + xms + "','" + userxms + "','" + pwd + "','" + xbs + "','" + strClass.StringHelper.FilterSql(txttel.Text.Trim()) + "','" + strClass.StringHelper.FilterSql(txtemail.Text.Trim()) + "','" + strClass.StringHelper.FilterSql(txtqq.Text.Trim()) + "'," + ddljueseid.SelectedValue + ",'" + rbl + "','" + DateTime.Now.ToString() + "')";
            try
            {
                if (SqlHelper.ExecuteUpdate(sql))
                {
                    Response.Write("<script>alert('提示：管理员信息添加成功！');open('manage.aspx','_self');</script>");
                    // The second script asks whether to keep adding. "?" reloads this page without
                    // the id query string, which opens it in add mode, and cancelling goes to the
                    // list page.
                    Response.Write("<script language=javascript>alert('成功保存管理员信息！！');if(confirm('是否继续添加？取消转到管理员列表页')){window.location.href='?';}else{window.location.href='manage.aspx';}</script>");
                }
            }
            catch (Exception ex)
            {
                labmsg.Text += "<font color=red>" + ex.Message.ToString() + "</font>";
            }
        }
    }
}
