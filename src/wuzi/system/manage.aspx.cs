/*
 * Lists the manage table, with each row's juese value joined in, in a sortable, paged GridView.
 * Users can delete, lock or unlock the checked rows, or export the grid. Page_Load hides controls
 * according to the permission results and seeds the ViewState sort on the first request. Every
 * action ends in DataGridDataBind, which re-queries, sorts, pages and rebinds, with the page
 * number and size held in session under manage-prefixed keys. Export writes gdv's rendered HTML
 * straight into the response as an Excel attachment and ends the request.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;


namespace wuzi.system
{
    public class manage : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.SiteMapPath SiteMapPath1;
        protected System.Web.UI.WebControls.CheckBox CheckBox2;
        protected System.Web.UI.WebControls.LinkButton lbadd;
        protected System.Web.UI.WebControls.LinkButton lbdel;
        protected System.Web.UI.WebControls.LinkButton LBsuo;
        protected System.Web.UI.WebControls.LinkButton LBjie;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.GridView gdv;
        protected xiaoqu.fenye fenye1;

        protected void Page_Load(object sender, EventArgs e)
        {
            teldatec.check.islogin();
            // This must be attached on every request, since handlers added in code are not kept
            // across postbacks.
            fenye1.NavigationClick += new EventHandler(this.fenye1_NavigationClick);//声明事件
            // A cancelled confirm returns false and stops the postback, so LinkButton1_Click does
            // not run.
            lbdel.Attributes.Add("onclick", "javascript:return confirm('确定删除吗?');");
            if (!IsPostBack)
            {
                // Nothing is hidden when getqx() returns zero. Otherwise each permission counts as
                // granted only when its result is exactly "1".
                if (velrinor.userclass.getqx() != 0)
                {
                    string jsid = velrinor.userclass.getjueseid(); string currentid = velrinor.userclass.menuid("system/manage.aspx");
                    if (velrinor.userclass.isadd(jsid, currentid) != "1")
                    {
                        lbadd.Visible = false;
                    }
                    if (velrinor.userclass.isedit(jsid, currentid) != "1")
                    {
                        gdv.Columns[8].Visible = false;
                    }
                    // Only the delete-related controls and column 9 are hidden here; the lock and
                    // unlock buttons are not among them. LinkButton1_Click and gdv_RowDeleting
                    // still check candel on the server.
                    if (velrinor.userclass.isdel(jsid, currentid) != "1")
                    {
                        gdv.Columns[9].Visible = false; lbdel.Visible = false; gdv.Columns[0].Visible = false;
                    }
                }
                // Seeded only on first load; gdv_Sorting and DataGridDataBind read both values
                // without a null check.
                this.ViewState["SortOrder"] = "ID";
                this.ViewState["OrderDire"] = "asc";
                
                DataGridDataBind();
            }
            // Set on every request, postbacks included.
            Session["title"] = "员工信息";
        }

         
        protected void gdv_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {           
            if (!velrinor.userclass.candel("system/manage.aspx")) return;
            // DataKeys holds the id column set through DataKeyNames, and the Int64 conversion puts
            // only a number into the statement.
            string sql = "delete from manage where id=" + Convert.ToInt64(this.gdv.DataKeys[e.RowIndex].Value).ToString();
            SqlHelper.ExecuteSql(sql);
            DataGridDataBind();
        }

        // 把数据绑定到DataGrid的函数
        private void DataGridDataBind()
        {
            // The subquery adds a js column holding the juese value whose id equals the row's
            // jueseid; it is null when no row matches. If more than one matches, the query fails
            // and the catch below returns.
            string Sql = "select *,(select juese from juese where id=jueseid) as js from manage where id is not null";
            DataView dv = new DataView();
            try
            {
                dv = SqlHelper.dataView(Sql);
            }
            catch
            {
                // A failed query leaves the grid as last bound and shows no message.
                return;
            }
            // For example, "ID" with "asc" gives "ID asc"; the DataView sorts in memory after the
            // full table is loaded.
            string SortEx = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            dv.Sort = SortEx;
            fenye1.RecordCount = dv.Count;
            fenye1.PageSize = Int32.Parse(rownum);
            fenye1.CurrentPageIndex = currentPage;
            // Pager values are set before the grid is bound, so page size and page number come
            // from session on every bind.
            fenye1.SetPageGridView(gdv);
            this.gdv.DataSource = dv;
            // Both delete paths and the lock and unlock handlers read ids through DataKeys, which
            // depends on this line.
            this.gdv.DataKeyNames = new string[] { "id" };
            this.gdv.DataBind();
        }

        protected void gdv_Sorting(object sender, System.Web.UI.WebControls.GridViewSortEventArgs e)
        {
            string SortForSql = e.SortExpression;
            //记录排序状态，为设计ASC与DESC状态在两者之间循环切换作准备
            if (this.ViewState["SortOrder"].ToString() == SortForSql)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc")
                    this.ViewState["OrderDire"] = "ASC";
                else
                    this.ViewState["OrderDire"] = "Desc";
            }
            else
                this.ViewState["SortOrder"] = e.SortExpression;


            // All arrows are removed, then only the matching column shows ▼ for Desc or ▲
            // otherwise.
            foreach (System.Web.UI.WebControls.DataControlField dcf in this.gdv.Columns)
            {
                dcf.HeaderText = dcf.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (dcf.SortExpression == e.SortExpression)
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        dcf.HeaderText = dcf.HeaderText + "▼";
                    else
                        dcf.HeaderText = dcf.HeaderText + "▲";
            }
            DataGridDataBind();
        }
        #region Web 窗体设计器生成的代码
        private void InitializeComponent()
        {

        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            base.OnInit(e);
        }
        #endregion


        

        private void fenye1_NavigationClick(object sender, EventArgs e)
        {
            // Saves the chosen page size and page number in session before rebinding, since
            // DataGridDataBind reads them from there.
            rownum = fenye1.listRowNum.SelectedValue;
            currentPage = Int32.Parse(fenye1.ddl_page.SelectedValue);
            fenye1.PageSize = Int32.Parse(rownum);
            fenye1.CurrentPageIndex = currentPage;
            DataGridDataBind();

        }

        /// <summary>
        /// Session key manageCurrentPageIndex; it defaults to 1 when unset.
        /// </summary>
        public int currentPage
        {
            get
            {
                Object CurrentPageIndex = Session["manageCurrentPageIndex"];
                if (CurrentPageIndex == null)
                {
                    return 1;
                }
                else
                {
                    return (int)CurrentPageIndex;
                }
            }
            set
            {
                Session["manageCurrentPageIndex"] = value;
            }

        }
        /// <summary>
        /// Session key managepage, holding the page size as a string; it defaults to "10".
        /// </summary>
        public string rownum
        {
            get
            {
                Object obj = Session["managepage"];
                if (obj == null)
                {
                    return "10";
                }
                else
                {
                    return (string)obj;
                }
            }
            set
            {
                Session["managepage"] = value;
            }

        }

        /// <summary>
        /// Rebinds with the same fixed query and the current sort and page state.
        /// </summary>
        protected void ButtonSel_Click(object sender, EventArgs e)
        {
            DataGridDataBind();
        }      

        //全选
        protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {

            // Sets or clears CheckBox1 in every row of gdv.Rows to match the header checkbox.
            for (int i = 0; i <= gdv.Rows.Count - 1; i++)
            {
                CheckBox cb = (CheckBox)gdv.Rows[i].FindControl("CheckBox1");
                if (CheckBox2.Checked == true)
                    cb.Checked = true;
                else
                    cb.Checked = false;
            }

        }
        //删除操作
        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            // When candel refuses, the handler returns silently.
            if (!velrinor.userclass.candel("system/manage.aspx")) return;
            string sql;
            // With no row checked, an alert is shown, the browser goes back, and the handler
            // stops.
            if (teldatec.check.ischecked(gdv) <= 0)
            {
                Response.Write("<script>alert('您至少要选择一条记录。');window.history.go(-1);</script>");
                return;
            }

            foreach (GridViewRow gi in this.gdv.Rows)
            {
                CheckBox cb = (CheckBox)gi.FindControl("CheckBox1");
                if (cb.Checked == true)
                {
                    // Each checked row is deleted by its own statement, keyed by the id taken from
                    // DataKeys.
                    sql = "delete from manage where id=" + Convert.ToInt64(this.gdv.DataKeys[gi.RowIndex].Value).ToString();
                    SqlHelper.ExecuteSql(sql);
                }
            }
            DataGridDataBind();
            // The alert is followed by a reload of manage.aspx, which repeats the first-load
            // setup.
            Response.Write("<script>alert('成功删除所选记录。');window.location.href='manage.aspx';</script>");
        }

        protected void LBsuo_Click(object sender, EventArgs e)
        {
            string sql;
            // Like the delete handler, this needs at least one checked row, but it makes no candel
            // or other permission check.
            if (teldatec.check.ischecked(gdv) <= 0)
            {
                Response.Write("<script>alert('您至少要选择一条记录。');window.history.go(-1);</script>");
                return;
            }
            foreach (GridViewRow gi in this.gdv.Rows)
            {
                CheckBox cb = (CheckBox)gi.FindControl("CheckBox1");
                if (cb.Checked == true)
                {
                    // Sets locked to 'Y' for every checked row; LBjie below sets it back to 'N'.
                    sql = "update manage set locked='Y' where id=" + Convert.ToInt64(this.gdv.DataKeys[gi.RowIndex].Value).ToString();
                    SqlHelper.ExecuteSql(sql);
                }
            }
            DataGridDataBind();
            Response.Write("<script>alert('成功锁定所选记录。');window.location.href='manage.aspx';</script>");
        }

        protected void LBjie_Click(object sender, EventArgs e)
        {
            string sql;
            if (teldatec.check.ischecked(gdv) <= 0)
            {
                Response.Write("<script>alert('您至少要选择一条记录。');window.history.go(-1);</script>");
                return;
            }
            foreach (GridViewRow gi in this.gdv.Rows)
            {
                CheckBox cb = (CheckBox)gi.FindControl("CheckBox1");
                if (cb.Checked == true)
                {
                    // Clears the lock by writing 'N' to each checked row's locked column.
                    sql = "update manage set locked='N' where id=" + Convert.ToInt64(this.gdv.DataKeys[gi.RowIndex].Value).ToString();
                    SqlHelper.ExecuteSql(sql);
                }
            }
            DataGridDataBind();
            Response.Write("<script>alert('成功解锁定所选记录。');window.location.href='manage.aspx';</script>");
        }
        /// <summary>
        /// By default, Page throws when a control renders outside a server form; this empty
        /// override lets Export call gdv.RenderControl on its own.
        /// </summary>
        public override void VerifyRenderingInServerForm(System.Web.UI.Control control)
        {
        }

        protected void LinkButton2_Click1(object sender, EventArgs e)
        {
           
            // The file name is URL-encoded with UTF-8 inside Export.
            Export("application/vnd.ms-excel", "用户导出列表.xls");
        }
        private void Export(string FileType, string FileName)
        {
            // The body is sent as GB2312, while the attachment file name is URL-encoded with
            // UTF-8.
            Response.Charset = "GB2312";
            Response.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
            Response.AppendHeader("Content-Disposition", "attachment;filename=" + System.Web.HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8).ToString());
            Response.ContentType = FileType;
            this.EnableViewState = false;
            System.IO.StringWriter stringWrite = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter htmlWrite = new System.Web.UI.HtmlTextWriter(stringWrite);
            // Only gdv's HTML markup is captured, so the .xls file holds an HTML table that the
            // content type labels as Excel.
            this.gdv.RenderControl(htmlWrite);
            Response.Write(stringWrite.ToString());
            // Response.End stops the page so that none of the normal page output follows the
            // table.
            Response.End();
        }
    }
}
