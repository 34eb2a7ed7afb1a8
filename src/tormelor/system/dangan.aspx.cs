/*
 * Lists rows from the vdangan view in a sortable, paged grid, filtered by a text box, two date
 * boxes and several drop-down lists, and deletes dangan rows singly or by checkbox selection. The
 * first request fills the filter lists, stores a default sort in view state and binds. Every later
 * action ends in DataGridDataBind, which rebuilds the SQL from the current control values. Sort
 * column and direction live in ViewState, while page index and page size live in Session under the
 * same keys tbb.aspx.cs uses, so the two pages share them within a session.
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
    public partial class dangan : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Event wiring does not survive between requests, so the pager handler is attached on
            // every request, postbacks included. Page_Load runs before postback events fire, so
            // the handler is in place when the pager raises NavigationClick.
            this.fenye1.NavigationClick += new System.EventHandler(this.fenye1_NavigationClick);
            // Returning the result of confirm from the client click lets the user cancel, so no
            // postback reaches LinkButton1_Click.
            this.LinkButton1.Attributes.Add("onclick", "javascript:return confirm('确定删除吗?');");
            // Lists and sort defaults are set only on the first request. Later requests keep
            // whatever the controls and view state carry between posts.
            if (!IsPostBack)
            {
                try
                {

                    // One try covers all six lookups. A failure in any of them leaves the later
                    // lists unbound and writes the message into the response, but the sort
                    // defaults and the first bind below still run.
                    System.Data.DataTable dtid = SqlHelper.dataTable("select id, fenlei from fenlei where id is not null");
                    this.ddlfenlei.DataSource = dtid;
                    this.ddlfenlei.DataTextField = "fenlei";
                    this.ddlfenlei.DataValueField = "id";
                    this.ddlfenlei.DataBind();

                    System.Data.DataTable dtxm = SqlHelper.dataTable("select id,userxm from manage where id is not null");
                    this.ddluserxm.DataSource = dtxm;
                    this.ddluserxm.DataTextField = "userxm";
                    this.ddluserxm.DataValueField = "id";
                    this.ddluserxm.DataBind();

                    System.Data.DataTable dtid3 = SqlHelper.dataTable("select id,userxm from zhigong where id is not null");
                    this.ddlzhigong.DataSource = dtid3;
                    this.ddlzhigong.DataTextField = "userxm";
                    this.ddlzhigong.DataValueField = "id";
                    this.ddlzhigong.DataBind();

                    System.Data.DataTable dtid4 = SqlHelper.dataTable("select id,bh from dangan where id is not null");
                    this.ddlbianhao.DataSource = dtid4;
                    this.ddlbianhao.DataTextField = "bh";
                    // Unlike most lists, the value here is bh itself, so the bh filter compares
                    // against that text rather than an id.
                    this.ddlbianhao.DataValueField = "bh";
                    this.ddlbianhao.DataBind();

                    System.Data.DataTable dtid5 = SqlHelper.dataTable("select id,anguiming from anguiming where id is not null");
                    this.ddlangui.DataSource = dtid5;
                    this.ddlangui.DataTextField = "anguiming";
                    // The value is the anguiming text, matched directly against the anguiming
                    // column of the view.
                    this.ddlangui.DataValueField = "anguiming";
                    this.ddlangui.DataBind();

                    System.Data.DataTable dtid6 = SqlHelper.dataTable("select id,guishibianhao from guishi where id is not null");
                    this.ddlguishi.DataSource = dtid6;
                    this.ddlguishi.DataTextField = "guishibianhao";
                    this.ddlguishi.DataValueField = "id";
                    this.ddlguishi.DataBind();

                }
                catch (Exception err)
                {
                    Response.Write(err.Message);
                }
                //初始状态下，按id升序排列
                this.ViewState["SortOrder"] = "ID";  //提供一个默认的排序字段，可自行设计。一般为主键
                // DataGridDataBind and gdv_Sorting read both keys without a null check, so they
                // must be set before the first bind. They then persist in view state across
                // postbacks.
                this.ViewState["OrderDire"] = "asc";

                // The first bind runs with whatever each filter control holds right after being
                // filled.
                DataGridDataBind();
            }
        }
        //=============全部选中=========================
        protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Only the rows of the current grid page exist here, so "select all" covers the
            // visible page only. Each CheckBox1 is set to match CheckBox2.
            for (int i = 0; i <= gdv.Rows.Count - 1; i++)
            {
                CheckBox CheckBox1 = ((CheckBox)this.gdv.Rows[i].FindControl("CheckBox1"));
                if (this.CheckBox2.Checked == true)
                {
                    CheckBox1.Checked = true;
                }
                else
                {
                    CheckBox1.Checked = false;
                }
            }
        }
        //=========单条记录删除==================================
        protected void gdv_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {
            // The row key comes from DataKeys, which exists only because DataGridDataBind sets
            // DataKeyNames to "id". Unlike the bulk delete, this path writes no operation log.
            string sql = "delete from dangan where id=" + this.gdv.DataKeys[e.RowIndex].Value.ToString();

            SqlHelper.ExecuteSql(sql);
            // Rebinding rebuilds the query from the current filters, so the removed row disappears
            // while the filters and sort stay as they were.
            DataGridDataBind();
        }
        //===========绑定数据函数=================================
        private void DataGridDataBind()
        {
            // Each selected value is placed inside a single-quoted SQL literal, so quotes are
            // doubled: O'Neil becomes O''Neil. An empty value means no filter for that field.
            string bianhao = ddlbianhao.SelectedValue.Replace("'", "''");
            // The free-text value goes through FilterSql instead of quote doubling, and is later
            // used inside a LIKE pattern.
            string dangan = strClass.StringHelper.FilterSql(txtdangan.Text.Trim());
            string angui = ddlangui.SelectedValue.Replace("'", "''");
            string guishi = ddlguishi.SelectedValue.Replace("'", "''");
            // Both date boxes are first passed through FormatDate. The range filter below is used
            // only if both results pass IsDate.
            string shijian1 = strClass.StringHelper.FormatDate(txtshijian1.Text.Trim());
            string shijian2 = strClass.StringHelper.FormatDate(txtshijian2.Text.Trim());
            string lb = ddllb.SelectedValue.Replace("'", "''");
            string userxm = ddluserxm.SelectedValue.Replace("'", "''");
            string zhigong = ddlzhigong.SelectedValue.Replace("'", "''");
            string fenlei = ddlfenlei.SelectedValue.Replace("'", "''");
            string smallfenlei = ddlsmallfenlei.SelectedValue.Replace("'", "''");
            string selsql1 = "select * from vdangan where id is not null";
            if (strClass.StringHelper.IsDate(shijian1) && strClass.StringHelper.IsDate(shijian2))
            {
                // If the end is earlier than the start, the range is dropped entirely rather than
                // swapped. When added, BETWEEN includes both end dates.
                if (Convert.ToDateTime(shijian2) >= Convert.ToDateTime((shijian1)))
                {
                    selsql1 += " and (cuntangshijian between '" + shijian1 + "' and '" + shijian2 + "')";
                }
            }
            if (dangan != "")
            {
                // Wrapping the value in % on both sides turns this into a substring match anywhere
                // in dangan.
                selsql1 += " and dangan like '%" + dangan + "%'";
            }
            if (bianhao != "")
            {
                selsql1 += " and bh ='" + bianhao + "'";
            }
            if (angui != "")
            {
                selsql1 += " and anguiming ='" + angui + "'";
            }
            if (lb != "")
            {
                selsql1 += " and leib ='" + lb + "'";
            }
            if (guishi != "")
            {
                selsql1 += " and guishihaoid ='" + guishi + "'";
            }
            if (userxm != "")
            {
                selsql1 += " and fuzeren ='" + userxm + "'";
            }
            if (zhigong != "")
            {
                selsql1 += " and jiaosongren ='" + zhigong + "'";
            }
            if (fenlei != "")
            {
                selsql1 += " and fenleiid ='" + fenlei + "'";
            }
            if (smallfenlei != "")
            {
                selsql1 += " and smallfenleiid ='" + smallfenlei + "'";
            }
            // The order set by this SQL clause is overridden by dv.Sort below, so the displayed
            // order comes from the view state keys.
            selsql1 += " order by id asc";
            System.Data.DataView dv = new System.Data.DataView();
            try
            {
                // If the query fails, the method returns before touching the pager or grid, so the
                // previous rows stay on screen and no error is shown.
                dv = SqlHelper.dataView(selsql1);
            }
            catch
            {
                return;
            }
            // Produces strings such as "ID asc" on first load, or "bh Desc" after the user sorts
            // by a column with expression bh twice.
            string SortOrderString = this.ViewState["SortOrder"].ToString() + " " + this.ViewState["OrderDire"].ToString(); //组合字符串
            dv.Sort = SortOrderString;

            //利用fenye分页控件
            this.fenye1.RecordCount = dv.Count;      //提供总记录数
            // Page size comes from the session string, which defaults to "20". It is parsed on
            // every bind.
            this.fenye1.PageSize = int.Parse(this.rownum);
            // The page index comes from Session, so it is kept after searching or sorting. A new
            // filter can therefore open on a page number carried over from the previous result.
            this.fenye1.CurrentPageIndex = this.currentPage;
            this.fenye1.SetPageGridView(this.gdv);
            //绑定数据
            this.gdv.DataSource = dv;
            // DataKeyNames must be set before DataBind so DataKeys holds each row's id. Both
            // delete handlers read it.
            this.gdv.DataKeyNames = new string[] {"id" };   //指定主键
            this.gdv.DataBind();

        }
        //========自定义的排序函数=================
        protected void gdv_Sorting(object sender, System.Web.UI.WebControls.GridViewSortEventArgs e)
        {
            string strSortExpression = e.SortExpression;
            // The string comparison is case-sensitive. A column whose expression is "id" does not
            // match the initial "ID", so the first click on it only changes the column and keeps
            // "asc".
            if (this.ViewState["SortOrder"].ToString() == strSortExpression)
            {
                // This toggles only when the same column is clicked again. From the initial "asc",
                // the first click gives "Desc", then "ASC", then "Desc". Clicking a different
                // column keeps the current direction: if "ID" is "Desc" and the user clicks "bh",
                // the result is "bh Desc".
                if ((string)this.ViewState["OrderDire"] == "Desc")
                {
                    this.ViewState["OrderDire"] = "ASC";
                }
                else
                {
                    this.ViewState["OrderDire"] = "Desc";
                }
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }
            foreach (DataControlField ColHead in gdv.Columns)
            {
                // Arrows are stripped from every header first, so only the clicked column shows
                // one, and repeated clicks do not pile up arrows.
                ColHead.HeaderText = ColHead.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (ColHead.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                    {
                        ColHead.HeaderText = ColHead.HeaderText + "▼";
                    }
                    else
                    {
                        ColHead.HeaderText = ColHead.HeaderText + "▲";
                    }
                }
            }
            // The rebind applies the new ViewState sort. Page index and size are left untouched.
            DataGridDataBind();
        }



        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            // InitializeComponent is empty. Calling it before base.OnInit keeps the designer
            // wiring ahead of any Init handlers.
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion



        /// <summary>
        /// Copies the pager's page-size and page-number selections into Session, pushes them back
        /// to the pager, then rebinds. int.Parse fails if ddl_page holds a non-numeric value.
        /// </summary>
        private void fenye1_NavigationClick(object sender, EventArgs e)
        {

            this.rownum = this.fenye1.listRowNum.SelectedValue;
            this.currentPage = int.Parse(this.fenye1.ddl_page.SelectedValue);
            this.fenye1.PageSize = int.Parse(this.rownum);
            this.fenye1.CurrentPageIndex = this.currentPage;

            this.DataGridDataBind();

        }

        //自定义属性，用于保存当前处于第几页
        public int currentPage
        {
            // Session is used instead of ViewState, so the index survives navigation to other
            // pages of the same session. The getter returns 1 when nothing has been stored yet.
            get
            {
                object page = this.Session["CurrentPageIndex"];
                if (page == null)
                {
                    return 1;
                }
                else return (int)page;
            }
            set
            {
                this.Session["CurrentPageIndex"] = value;
            }
        }

        //自定义属性，表示当前纪录每页显示行数，作用于跨页保持
        public string rownum
        {
            get
            {
                object page = this.Session["page"];
                if (page == null)
                {
                    // The default of "20" applies until the pager's row-count list is first used.
                    // The setter stores that list's SelectedValue string as-is.
                    return "20";
                }
                else return (string)page;
            }
            set
            {
                this.Session["page"] = value;
            }
        }
        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            // A return value of zero or less from teldatec.check.ischecked for the grid is treated
            // as nothing selected. The script alerts, sends the browser back, and the return stops
            // the deletion.
            if (teldatec.check.ischecked(gdv) <= 0)
            {
                Response.Write("<script>alert('您至少要选择一条记录。');window.history.go(-1);</script>");
                return;
            }

            // Only rows on the current grid page are checked, so a selection cannot span pages.
            foreach (GridViewRow dgi in this.gdv.Rows)
            {
                CheckBox ChkID = (CheckBox)dgi.FindControl("CheckBox1");
                if (ChkID.Checked)
                {
                    string strdel = "delete from dangan where id=" + this.gdv.DataKeys[dgi.RowIndex].Value.ToString();
                    // The record's dangan value is fetched with a parameterized query before the
                    // delete below. If the delete ran first, the lookup would find no row and
                    // Convert.ToString would log an empty value. That value, getuserid(), a fixed
                    // action label, the current local time as text and getip() are passed to
                    // caozuolog.
                    velrinor.userclass.caozuolog(Convert.ToString(SqlHelper.ExecuteScalar("select dangan from dangan where id=@id", new System.Data.SqlClient.SqlParameter("@id", this.gdv.DataKeys[dgi.RowIndex].Value))), velrinor.userclass.getuserid(), "删除档案", System.DateTime.Now.ToString(), teldatec.check.getip());
                    SqlHelper.ExecuteSql(strdel);
                }
            }
            // The rebind is followed by a script that reloads dangan.aspx with a plain request.
            // That runs the first-request path again, resetting filters and sort, while the
            // session page index and size remain.
            this.DataGridDataBind();
            Response.Write("<script>alert('成功删除所选记录。');window.location.href='dangan.aspx';</script>");
        }



        /// <summary>
        /// The search only rebinds with the current control values. It does not reset the session
        /// page index.
        /// </summary>
        protected void ButtonSel_Click(object sender, EventArgs e)
        {
            this.DataGridDataBind();
        }
        protected void ddlfenlei_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty parent value leaves the child list with just the empty-valued item, so the
            // smallfenlei filter is skipped.
            if (ddlfenlei.SelectedValue == "")
            {
                this.ddlsmallfenlei.Items.Clear();
                this.ddlsmallfenlei.Items.Insert(0, new ListItem("请选择小类", ""));
            }
            else
            {
                this.ddlsmallfenlei.Items.Clear();
                // The child list is rebuilt from rows whose fenleiid equals the parent's id. The
                // grid itself is not rebound here, so the new choice takes effect on the next
                // search.
                DataTable dt = SqlHelper.dataTable("select id,smallfenlei from smallfenlei where fenleiid='" + ddlfenlei.SelectedValue.Trim().Replace("'", "''") + "'");
                this.ddlsmallfenlei.DataSource = dt;
                this.ddlsmallfenlei.DataTextField = "smallfenlei";
                this.ddlsmallfenlei.DataValueField = "id";
                this.ddlsmallfenlei.DataBind();
                // The empty-valued item is inserted after DataBind so it survives the bind and
                // stays first, making "no filter" the default selection.
                this.ddlsmallfenlei.Items.Insert(0, new ListItem("请选择小类", ""));
            }
        }
    }
}
