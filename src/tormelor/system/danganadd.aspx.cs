/*
 * Adds or edits one archive record (dangan). On first load the page generates a new number and
 * fills five lookup lists. When the query string carries an integer id, it switches to edit mode:
 * it loads that row from vdangan, keeps its id and number in hidden fields, and selects the
 * matching list items. Button1 inserts a new row and Button2 updates the kept one, and both
 * validate first. In both, rbllb value "1" requires and stores a deliverer from ddljiaosong, while
 * "0" leaves that column out. Text values reach concatenated SQL only after quote handling by
 * FilterSql or SqlText.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using tormelor;
using tormelor.system;
using danumber;
using strClass;
namespace tormelor.system
{
    public class danganadd : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SiteMapPath SiteMapPath1;
        protected RadioButtonList rbllb;
        protected TextBox txtbianhao;
        protected TextBox txtdangan;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected DropDownList ddlfenlei;
        protected DropDownList ddlsmallfenlei;
        protected DropDownList ddlangui;
        protected DropDownList ddlguishi;
        protected DropDownList ddlfuzeren;
        protected DropDownList ddljiaosong;
        protected TextBox txtbeizhu;
        protected Button Button1;
        protected Button Button2;
        protected Label labmsg;
        /// <summary>
        /// Holds the id of the record being edited. It stays empty in add mode, so Button2_Click
        /// returns without doing anything there.
        /// </summary>
        protected HiddenField tempid;
        /// <summary>
        /// Holds the archive number as it was loaded. Button2_Click compares against it so that
        /// keeping the record's own number passes the duplicate check.
        /// </summary>
        protected HiddenField oldxm;

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on every request, postbacks included, before any data is loaded.
            teldatec.check.islogin();
            if (!IsPostBack)
            {
                //生成档案
                RandomNumber rn=new RandomNumber();
                // A number is taken from the shared counter on every first load, even in edit
                // mode, where the stored number then overwrites the box.
                string sid = rn.GetRandom();
                txtbianhao.Text = sid;

                //分类
                DataTable dtfenlei = SqlHelper.dataTable("SELECT [id],[fenlei]  FROM [fenlei]");
                // Every list is bound with the row id as its value and the name as its text.
                // SelectedValue therefore carries the id that is saved into the *id columns.
                this.ddlfenlei.DataSource = dtfenlei;
                this.ddlfenlei.DataTextField = "fenlei";
                this.ddlfenlei.DataValueField = "id";
                this.ddlfenlei.DataBind();

                //档案柜
                DataTable dtangui = SqlHelper.dataTable("select id,anguiming from anguiming where id is not null"); 
                this.ddlangui.DataSource = dtangui;
                this.ddlangui.DataTextField = "anguiming";
                this.ddlangui.DataValueField = "id";
                this.ddlangui.DataBind();

                //柜室编号
                DataTable dtguishi = SqlHelper.dataTable("SELECT [id],[guishibianhao]  FROM [guishi]");
                this.ddlguishi.DataSource = dtguishi;
                this.ddlguishi.DataTextField = "guishibianhao";
                this.ddlguishi.DataValueField = "id";
                this.ddlguishi.DataBind();

                //负责人
                DataTable dtfuzeren = SqlHelper.dataTable("SELECT [id],[userxm]  FROM [manage]");
                this.ddlfuzeren.DataSource = dtfuzeren;
                this.ddlfuzeren.DataTextField = "userxm";
                this.ddlfuzeren.DataValueField = "id";
                this.ddlfuzeren.DataBind();

                //交送人
                DataTable dtz = SqlHelper.dataTable("SELECT [id],[userxm]  FROM [zhigong]");
                this.ddljiaosong.DataSource = dtz;
                this.ddljiaosong.DataTextField = "userxm";
                this.ddljiaosong.DataValueField = "id";
                this.ddljiaosong.DataBind();
                
                // A query-string id switches the page into edit mode: the add button is hidden and
                // the save-changes button is shown.
                if (Request.QueryString["id"] != null)
                {
                    Button1.Visible = false;
                    Button2.Visible = true;
                    string sid1 = Request.QueryString["id"].ToString();
                    if (!StringHelper.IsInteger(sid1))
                    {
                        // Response.Redirect(string) ends the response, so a non-integer id never
                        // reaches the query below.
                        Response.Redirect("dangan.aspx");
                    }
                    DataTable dt = SqlHelper.dataTable("select * from vdangan where id=" + sid1 + "");
                    // If no row matches, tempid stays empty and Button2_Click will silently do
                    // nothing.
                    if (dt.Rows.Count > 0)
                    {
                        this.tempid.Value = dt.Rows[0]["id"].ToString();
                        txtbianhao.Text = dt.Rows[0]["bh"].ToString();
                        oldxm.Value = dt.Rows[0]["bh"].ToString();
                        txtdangan.Text = dt.Rows[0]["dangan"].ToString();
                        // Setting Text on a RadioButtonList selects the item whose value equals
                        // the stored leib.
                        this.rbllb.Text = dt.Rows[0]["leib"].ToString();
                        txtbeizhu.Text = dt.Rows[0]["beizhu"].ToString();

                        this.ddlfenlei.SelectedIndex = StringHelper.selectValue(this.ddlfenlei, dt.Rows[0]["fenlei"].ToString());
                        // ddlsmallfenlei is filled only by this handler. It must therefore run
                        // after the category is selected and before the subcategory is looked up
                        // on the next line.
                        ddlfenlei_SelectedIndexChanged(null, null);

                        this.ddlsmallfenlei.SelectedIndex = StringHelper.selectValue(this.ddlsmallfenlei, dt.Rows[0]["smallfenlei"].ToString());

                        this.ddlangui.SelectedIndex = StringHelper.selectValue(this.ddlangui, dt.Rows[0]["anguiming"].ToString());

                        this.ddlguishi.SelectedIndex = StringHelper.selectValue(this.ddlguishi, dt.Rows[0]["guishibianhao"].ToString());

                        this.ddlfuzeren.SelectedIndex = StringHelper.selectValue(this.ddlfuzeren, dt.Rows[0]["userxm"].ToString());

                        this.ddljiaosong.SelectedIndex = StringHelper.selectValue(this.ddljiaosong, dt.Rows[0]["zhigong"].ToString());

                    }
                }
                // The deliverer list is shown only for leib "1". This runs in both modes; in add
                // mode it uses whatever item is preselected in the markup.
                if (rbllb.SelectedValue.ToString() == "1")
                {
                    ddljiaosong.Visible = true;
                }
                else {

                    ddljiaosong.Visible = false;
                }
            }
        }




        protected void Button2_Click(object sender, EventArgs e)
        {
          
            // In add mode tempid is empty, so the check fails and nothing is saved.
            string id = tempid.Value.ToString();
            if (!StringHelper.IsInteger(id))
            {
                return;
            }
            string bh = strClass.StringHelper.FilterSql(txtbianhao.Text.Trim());
            string oldbh = strClass.StringHelper.FilterSql(oldxm.Value.Trim());
            string dangan = strClass.StringHelper.FilterSql(this.txtdangan.Text.Trim());
            string beizhu = strClass.StringHelper.FilterSql(this.txtbeizhu.Text.Trim());
            // SelectedValue is "" for a list with no selected item, and the empty checks below
            // catch that. SqlText doubles single quotes.
            string fenlei = SqlText(this.ddlfenlei.SelectedValue);
            string smallfenlei = SqlText(this.ddlsmallfenlei.SelectedValue);
            string angui = SqlText(this.ddlangui.SelectedValue);
            string guishi = SqlText(this.ddlguishi.SelectedValue);
            string fuzeren = SqlText(this.ddlfuzeren.SelectedValue);
            string jiaousongren = SqlText(this.ddljiaosong.SelectedValue);
            string leib = SqlText(this.rbllb.SelectedValue);
            string strsql;

            // The two branches cover "1" and "0" only. If rbllb has no selection, neither runs and
            // no message appears.
            if (rbllb.SelectedValue == "1")
            {

                // A true result from VerifyString is treated as invalid input, the same as an
                // empty name.
                if (dangan == "" ||strClass.StringHelper.VerifyString(dangan))
                {
                    labmsg.Text = "<font color=red>档案名称不能为空,且不能有非法字符！</font>/";
                    return;
                }


                // The lookup is ignored when the number is unchanged, because then the match is
                // the record itself. Changing to a number another row already uses is rejected.
                // Unlike the other checks, this message is appended to labmsg rather than
                // replacing it.
                if (SqlHelper.chkExist("select id from dangan where bh='" + bh + "'") && bh != oldbh)
                {
                    labmsg.Text += "<font color=red>档案编号和系统中重复！</font>/";
                    return;
                }
                if (fenlei == "")
                {
                    labmsg.Text = "<font color=red>所属分类必须选择！</font>/";
                    return;
                }
                if (angui == "")
                {
                    labmsg.Text = "<font color=red> 请选择存入档案柜！</font>/";
                    return;
                }
                if (guishi == "")
                {
                    labmsg.Text = "<font color=red>请选择存入档案柜柜室编号！</font>/";
                    return;
                }
                if (fuzeren == "")
                {
                    labmsg.Text = "<font color=red>请选择负责人！</font>/";
                    return;
                }
                // The else belongs only to this last check, but every earlier check returns, so
                // the update runs only when all of them pass.
                if (jiaousongren == "")
                {
                    labmsg.Text = "<font color=red>请选择交送人！</font>/";
                    return;
                }
                else
                {
                    //修改档案
                    strsql = "update dangan set leib='" + leib + "',bh='" + bh + "'," +
                   "dangan='" + dangan + "',fenleiid='" + fenlei + "',smallfenleiid='" + smallfenlei +
                   "',anguimingid='" + angui + "',guishiid='" + guishi + "',fuzeren='" + fuzeren + 
                    "',jiaosongren='" + jiaousongren + "',beizhu='" + beizhu + "' where id=" + id + "";

                    try
                    {
                        // A false return shows no message at all. Only true writes the alert
                        // script, which then opens dangan.aspx in the same window.
                        if (SqlHelper.ExecuteUpdate(strsql))
                        {
                            Response.Write("<script>alert('提示：档案信息修改成功！');open('dangan.aspx','_self');</script>");
                        }
                    }
                    catch (Exception exp)
                    {
                        // A failed update shows the database error's message in red beneath any
                        // existing text.
                        labmsg.Text += "<font color=red>" + exp.Message.ToString() + "</font>";

                    }
                    finally
                    {

                    }


                }
            }

            // This repeats the branch "1" checks except the deliverer, which this category does
            // not use.
            if (rbllb.SelectedValue == "0")
            {

                if (dangan == "" || strClass.StringHelper.VerifyString(dangan))
                {
                    labmsg.Text = "<font color=red>档案名称不能为空,且不能有非法字符！</font>/";
                    return;
                }


                if (SqlHelper.chkExist("select id from dangan where bh='" + bh + "'") && bh != oldbh)
                {
                    labmsg.Text += "<font color=red>档案编号和系统中重复！</font>/";
                    return;
                }
                if (fenlei == "")
                {
                    labmsg.Text = "<font color=red>所属分类必须选择！</font>/";
                    return;
                }
                if (angui == "")
                {
                    labmsg.Text = "<font color=red> 请选择存入档案柜！</font>/";
                    return;
                }
                if (guishi == "")
                {
                    labmsg.Text = "<font color=red>请选择存入档案柜柜室编号！</font>/";
                    return;
                }
                if (fuzeren == "")
                {
                    labmsg.Text = "<font color=red>请选择负责人！</font>/";
                    return;
                }
                else
                {
                    //修改档案
                    strsql = "update dangan set leib='" + leib + "',bh='" + bh + "'," +
                   "dangan='" + dangan + "',fenleiid='" + fenlei + "',smallfenleiid='" + smallfenlei +
                   "',anguimingid='" + angui + "',guishiid='" + guishi + "',fuzeren='" + fuzeren + "',beizhu='" + beizhu + "' where id=" + id + "";

                    try
                    {
                        if (SqlHelper.ExecuteUpdate(strsql))
                        {
                            Response.Write("<script>alert('提示：档案信息修改成功！');open('dangan.aspx','_self');</script>");
                        }
                    }
                    catch (Exception exp)
                    {
                        labmsg.Text += "<font color=red>" + exp.Message.ToString() + "</font>";

                    }
                    finally
                    {

                    }


                }
            }
        }





        protected void Button1_Click(object sender, EventArgs e)
        {

            string id = tempid.Value.ToString();
            string bh = strClass.StringHelper.FilterSql(txtbianhao.Text.Trim());
            string oldbh = strClass.StringHelper.FilterSql(oldxm.Value.Trim());
            string dangan = strClass.StringHelper.FilterSql(this.txtdangan.Text.Trim());
            string beizhu = strClass.StringHelper.FilterSql(this.txtbeizhu.Text.Trim());
            string fenlei = SqlText(this.ddlfenlei.SelectedValue);
            string smallfenlei = SqlText(this.ddlsmallfenlei.SelectedValue);
            string angui = SqlText(this.ddlangui.SelectedValue);
            string guishi = SqlText(this.ddlguishi.SelectedValue);
            string fuzeren = SqlText(this.ddlfuzeren.SelectedValue);
            string jiaousongren = SqlText(this.ddljiaosong.SelectedValue);
            string leib = SqlText(this.rbllb.SelectedValue);
          
            string strsql;

            if (rbllb.SelectedValue == "1")
            {

                if (dangan == "" || strClass.StringHelper.VerifyString(dangan))
                {
                    labmsg.Text = "<font color=red>档案名称不能为空,且不能有非法字符！</font>/";
                    return;
                }


                // Unlike the edit path, no duplicate lookup is made here; only an empty number is
                // rejected.
                if (bh == "")
                {
                    labmsg.Text += "<font color=red>档案编号不能空！</font>/";
                    return;
                }
                if (fenlei == "")
                {
                    labmsg.Text = "<font color=red>所属分类必须选择！</font>/";
                    return;
                }
                if (angui == "")
                {
                    labmsg.Text = "<font color=red> 请选择存入档案柜！</font>/";
                    return;
                }
                if (guishi == "")
                {
                    labmsg.Text = "<font color=red>请选择存入档案柜柜室编号！</font>/";
                    return;
                }
                if (fuzeren == "")
                {
                    labmsg.Text = "<font color=red>请选择负责人！</font>/";
                    return;
                }
                if (jiaousongren == "")
                {
                    labmsg.Text = "<font color=red>请选择交送人！</font>/";
                    return;
                }
                else
                {
                    //添加档案
                    strsql = "insert into dangan(bh,dangan,fenleiid,smallfenleiid,anguimingid,guishiid,fuzeren,jiaosongren,beizhu,leib,cuntangshijian,zongshu)values('" +
                    bh + "','" + dangan + "','" + fenlei + "','" + smallfenlei + "','" + angui + "','" + guishi + "','" + fuzeren
                    + "','" + jiaousongren + "','" + beizhu + "','" + leib + "','" + DateTime.Now.ToString() + "',1)";

                    try
                    {
                        // On success, both script blocks are written to the response: an alert
                        // that opens the list, then a confirm that offers to add another.
                        if (SqlHelper.ExecuteUpdate(strsql.ToString()))
                        {
                            Response.Write("<script>alert('提示：档案信息添加成功！');open('dangan.aspx','_self');</script>");
                        Response.Write("<script language=javascript>alert('成功保存档案信息！！');if(confirm('是否继续添加？取消转到档案信息列表页')){window.location.href='?';}else{window.location.href='dangan.aspx';}</script>");
                        }
                    }
                    catch (Exception exp)
                    {
                        labmsg.Text += "<font color=red>" + exp.Message.ToString() + "</font>";

                    }


                }
            }

            if (rbllb.SelectedValue == "0")
            {

                if (dangan == "" || strClass.StringHelper.VerifyString(dangan))
                {
                    labmsg.Text = "<font color=red>档案名称不能为空,且不能有非法字符！</font>/";
                    return;
                }


                if (bh == "")
                {
                    labmsg.Text += "<font color=red>档案编号不能空！</font>/";
                    return;
                }
                if (fenlei == "")
                {
                    labmsg.Text = "<font color=red>所属分类必须选择！</font>/";
                    return;
                }
                if (angui == "")
                {
                    labmsg.Text = "<font color=red> 请选择存入档案柜！</font>/";
                    return;
                }
                if (guishi == "")
                {
                    labmsg.Text = "<font color=red>请选择存入档案柜柜室编号！</font>/";
                    return;
                }
                if (fuzeren == "")
                {
                    labmsg.Text = "<font color=red>请选择负责人！</font>/";
                    return;
                }
                else
                {
                    //添加档案
                    strsql = "insert into dangan(bh,dangan,fenleiid,smallfenleiid,anguimingid,guishiid,fuzeren,beizhu,leib,cuntangshijian,zongshu)values('" +
                    bh + "','" + dangan + "','" + fenlei + "','" + smallfenlei + "','" + angui + "','" + guishi + "','" + fuzeren
                    + "','" + beizhu + "','" + leib + "','" + DateTime.Now.ToString() + "',1)";

                    try
                    {
                        if (SqlHelper.ExecuteUpdate(strsql.ToString()))
                        {
                            Response.Write("<script>alert('提示：档案信息添加成功！');open('dangan.aspx','_self');</script>");
                         Response.Write("<script language=javascript>alert('成功保存档案信息！！');if(confirm('是否继续添加？取消转到档案信息列表页')){window.location.href='?';}else{window.location.href='dangan.aspx';}</script>");
                        }
                    }
                    catch (Exception exp)
                    {
                        labmsg.Text += "<font color=red>" + exp.Message.ToString() + "</font>";

                    }


                }
            }
        }
       

        /// <summary>
        /// Doubling each quote keeps a value inside its SQL string literal: O'Neil becomes O''Neil.
        /// A null input is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the subcategory list for the chosen category. Items.Clear drops the previous
        /// category's entries before binding. If the category value is empty, the old items stay.
        /// </summary>
        protected void ddlfenlei_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.ddlfenlei.SelectedValue != "")
            {
                this.ddlsmallfenlei.Items.Clear();
                string strsql = "select * from smallfenlei where fenleiid='" + SqlText(ddlfenlei.SelectedValue) + "'";
                DataTable dt = SqlHelper.dataTable(strsql);
                this.ddlsmallfenlei.DataSource = dt;
                this.ddlsmallfenlei.DataTextField = "smallfenlei";
                this.ddlsmallfenlei.DataValueField = "id";
                this.ddlsmallfenlei.DataBind();
            }
        }
        /// <summary>
        /// This keeps the deliverer list in step with rbllb. With no selection it shows the list,
        /// whereas Page_Load hides it in that case.
        /// </summary>
        protected void rbllb_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rbllb.SelectedValue.ToString() == "0")
            {
                ddljiaosong.Visible = false;
            }
            else {

                ddljiaosong.Visible = true;
            }
        }
    }
}
