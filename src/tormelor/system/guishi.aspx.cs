/*
 * Lists guishi records in a sortable, paged grid with single-row and multi-row delete. Page size
 * and page number live in session, while sort column and direction live in ViewState. The fenye
 * pager is given the paging values on every rebind. Each handler that changes data, sort or paging
 * ends in DataGridDataBind, which reloads the whole table, sorts a DataView and lets the grid show
 * one page of it. On first load, role permissions can hide the add, edit and delete controls.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using xiaoqu;
using velrinor;
using teldatec;
namespace tormelor.system
{
    public class guishi : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.SiteMapPath SiteMapPath1;
        protected System.Web.UI.WebControls.CheckBox CheckBox2;
        protected System.Web.UI.WebControls.LinkButton lbadd;
        protected System.Web.UI.WebControls.LinkButton lbdel;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.GridView gdv;
        protected xiaoqu.fenye fenye1;

        /// <summary>
        /// The 1-based page number, kept in session under "CurrentPageIndex"; it is 1 until set.
        /// </summary>
        public int currentPage
        {
            get
            {
                object o = Session["CurrentPageIndex"];
                if (o == null)
                {
                    return 1;
                }
                else
                    return (int)Session["CurrentPageIndex"];
            }
            set
            {
                Session["CurrentPageIndex"] = value;
            }

        }

        /// <summary>
        /// Rows per page as a string, kept in session under "page" with a default of "10". It is
        /// parsed with int.Parse on every bind, so it must hold a number.
        /// </summary>
        public string rownum
        {
            get
            {
                object o = Session["page"];
                if (o == null)
                {
                    return "10";
                }
                else
                    return (string)Session["page"];
            }
            set
            {
                Session["page"] = value;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The login check runs first on every request, postback or not.
            check.islogin();

            // The handler is attached on every request, because event wiring is not kept across
            // postbacks.
            fenye1.NavigationClick += new System.EventHandler(fenye1_NavigationClick);
            lbdel.Attributes.Add("onclick", "javascript:return confirm('确定删除吗?');");
           

            if (!IsPostBack)
            {
               
                // When getqx returns 0, all permission checks are skipped and every control stays
                // visible.
                if (userclass.getqx() != 0)
                {
                    string jueseid = userclass.getjueseid();
                    string menuid = userclass.menuid("system/guishi.aspx");
                    // Each permission call returns the string "1" to allow; any other value hides
                    // the related control.
                    if (userclass.isadd(jueseid, menuid) != "1")
                    {
                        lbadd.Visible = false;
                    }
                    if (userclass.isedit(jueseid, menuid) != "1")
                    {
                        // Hidden by fixed position, so column 3 must stay the column tied to edit
                        // permission in the markup.
                        this.gdv.Columns[3].Visible = false;
                    }
                    if (userclass.isdel(jueseid, menuid) != "1")
                    {

                        // Columns 4 and 0 are hidden by position along with the bulk delete link,
                        // so their order in the markup must stay the same.
                        this.gdv.Columns[4].Visible = false;
                        this.lbdel.Visible = false;
                        this.gdv.Columns[0].Visible = false;
                    }
                }
                // Initial sort is ID ascending. gdv_Sorting reads these keys, so they must exist
                // before any sort postback.
                this.ViewState["SortOrder"] = "ID";
                this.ViewState["OrderDire"] = "asc";
                this.DataGridDataBind();
            }
        }


        /// <summary>
        /// Copies the header checkbox state to each row's CheckBox1, which covers only the rows of
        /// the page now shown.
        /// </summary>
        protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {

            for (int i = 0; i <= this.gdv.Rows.Count - 1; i++)
            {
                CheckBox chb = (CheckBox)gdv.Rows[i].FindControl("CheckBox1");
                if (CheckBox2.Checked == true)
                {
                    chb.Checked = true;

                }
                else
                {
                    chb.Checked = false;

                }

            }

        }

        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            // Returns without deleting or showing anything when delete permission is denied for
            // this page.
            if (!userclass.candel("system/guishi.aspx")) return;
            // If ischecked returns zero or less, an alert is shown and the browser goes back one
            // history step.
            if (check.ischecked(gdv) <= 0)
            {
                Response.Write("<script>alert('您至少要选择一条记录。');window.history.go(-1);</script>");
            }
            else
            {

                foreach (GridViewRow row in gdv.Rows)
                {

                    CheckBox chb = (CheckBox)row.FindControl("CheckBox1");
                    if (chb.Checked == true)
                    {
                        // Each ticked row is deleted by its grid data key, one statement per row.
                        string sql = "delete from guishi where id=" + gdv.DataKeys[row.RowIndex].Value.ToString();
                        SqlHelper.ExecuteSql(sql);
                    }
                }

                this.DataGridDataBind();
                // The script then reloads guishi.aspx, so the alert is followed by a freshly
                // loaded list.
                Response.Write("<script>alert('成功删除所选记录。');window.location.href='guishi.aspx';</script>");
            }
        }

        protected void gdv_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            if (!userclass.candel("system/guishi.aspx")) return;
            // e.RowIndex indexes DataKeys for the rows on the page shown, which DataGridDataBind
            // filled with ids.
            string sql = "delete from guishi where id=" + gdv.DataKeys[e.RowIndex].Value.ToString();
            SqlHelper.ExecuteSql(sql);
            this.DataGridDataBind();
        }

        private void DataGridDataBind()
        {
            string sql = "select * from guishi where id is not null";
            DataView dv = new DataView();

            try
            {
                dv = SqlHelper.dataView(sql);

            }
            catch
            {
                // On any load failure the method returns early and the grid keeps its previous
                // data.
                return;
            }
            // Builds a sort string such as "ID asc" from the two ViewState keys.
            string strOrderBy = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            dv.Sort = strOrderBy;
            // The RecordCount setter also rebuilds the pager's page list and buttons, using the
            // page size current at that moment.
            fenye1.RecordCount = dv.Count;

            fenye1.PageSize = int.Parse(rownum);

            // This must follow RecordCount and PageSize, because the pager clamps the page to a
            // PageCount computed from both.
            fenye1.CurrentPageIndex = currentPage;

            // Copies the pager's page as a 0-based PageIndex and its PageSize to the grid before
            // the data is bound.
            this.fenye1.SetPageGridView(this.gdv);
            gdv.DataSource = dv;
            // The key names must be set before DataBind so that DataKeys holds the ids the delete
            // handlers use.
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
        }

        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string strOrderBy = e.SortExpression;

            // Clicking the same column again flips the direction, while a new column keeps the
            // current direction.
            if (this.ViewState["SortOrder"].ToString() == strOrderBy)
            {
                // Only the exact string "Desc" counts as descending here; both "asc" and "ASC"
                // sort ascending in the DataView.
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

            foreach (DataControlField field in gdv.Columns)
            {
                // Strips the arrows from every header before the sorted column gets its arrow, so
                // only one column shows one.
                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);

                if (field.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                    {
                        field.HeaderText = field.HeaderText + "▼";
                    }
                    else
                    {
                        field.HeaderText = field.HeaderText + "▲";

                    }
                }

            }

            this.DataGridDataBind();

        }

        private void InitializeComponent()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void fenye1_NavigationClick(object sender, EventArgs e)
        {

            // Reads both pager drop-downs and stores them in session, where DataGridDataBind reads
            // them again.
            this.rownum = fenye1.listRowNum.SelectedValue;

            // ddl_page holds 1-based page numbers, matching currentPage.
            this.currentPage = int.Parse(fenye1.ddl_page.SelectedValue.ToString());


            fenye1.PageSize = int.Parse(rownum);
            fenye1.CurrentPageIndex = currentPage;

            DataGridDataBind();
        }
    }
}
