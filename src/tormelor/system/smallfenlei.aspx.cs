/*
 * Lists the rows of the vsmallfenlei view in a sortable, paged GridView and deletes rows from the
 * smallfenlei table, one at a time or in bulk through row checkboxes. Page_Load hides the add,
 * edit, delete and checkbox controls the current role lacks, sets the default sort and binds the
 * grid. Each handler that changes the grid then calls DataGridDataBind, which requeries, sorts and
 * passes paging to fenye1. Sort field and direction live in ViewState. Page number and page size
 * live in Session, so they carry over between requests of one session.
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

namespace tormelor.system
{
    public partial class smallfenlei : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            check.islogin();
            // The pager event is wired on every request because event subscriptions are not kept
            // between requests; without this, a page-change postback would find no handler.
            fenye1.NavigationClick += new EventHandler(fenye1_NavigationClick);
            // Returning the confirm result from onclick cancels the postback when the user answers
            // no.
            lbdel.Attributes.Add("onclick", "javascript:return confirm('确定删除吗?');");
            // Permission hiding and the default sort run only on the first request; when getqx
            // returns 0, no control is hidden.
            if (!IsPostBack)
            {
                //权限控制
                if (velrinor.userclass.getqx() != 0)
                {
                    // The role id and this page's menu id feed three permission checks, and each
                    // check must return the string "1" for its control to stay visible.
                    String tjueseid = velrinor.userclass.getjueseid();
                    String tmenuid = velrinor.userclass.menuid("system/smallfenlei.aspx");
                    if (velrinor.userclass.isadd(tjueseid, tmenuid) != "1")
                    {
                        lbadd.Visible = false;
                    }
                    if (velrinor.userclass.isedit(tjueseid, tmenuid) != "1")
                    {
                        // The column indices follow the column order in the markup: 4 is hidden
                        // without edit rights, and 5 and the checkbox column 0 without delete
                        // rights, so moving a column means changing these numbers.
                        gdv.Columns[4].Visible = false;
                    }
                    if (velrinor.userclass.isdel(tjueseid, tmenuid) != "1")
                    {
                        gdv.Columns[5].Visible = false;
                        lbdel.Visible = false;
                        gdv.Columns[0].Visible = false;
                    }
                }
                // 缺省排序字段
                this.ViewState["SortOrder"] = "ID";
                // The direction starts as lower-case "asc". gdv_Sorting tests only for "Desc", so
                // the first click on ID turns "ID asc" into "ID Desc".
                this.ViewState["OrderDire"] = "asc";
                DataGridDataBind();

            }

        }
        /// <summary>
        /// Holds the page number in Session under "CurrentPageIndex", or 1 when unset; the getter
        /// unboxes the value, so the key must hold an int, which the setter ensures.
        /// </summary>
        public int currentPage
        {
            set
            {
                this.Session["CurrentPageIndex"] = value;
            }
            get
            {
                object o = this.Session["CurrentPageIndex"];
                if (o == null)
                {
                    return 1;
                }
                else
                {
                    return (int)o;
                }
            }
        }

        /// <summary>
        /// Holds the page size as a string in Session under "page", or "10" when unset;
        /// DataGridDataBind and fenye1_NavigationClick pass it to int.Parse, so it must hold
        /// digits.
        /// </summary>
        public string rownum
        {
            set
            {
                this.Session["page"] = value;
            }
            get
            {
                object o = this.Session["page"];
                if (o == null)
                {
                    return "10";
                }
                return (string)o;
            }
        }

        /// <summary>
        /// Copies the state of the header checkbox CheckBox2 to CheckBox1 in each row of gdv.Rows,
        /// which holds only the rows bound for the current page.
        /// </summary>
        protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i <= gdv.Rows.Count - 1; i++)
            {
                CheckBox CheckBox1 = (CheckBox)gdv.Rows[i].FindControl("CheckBox1");
                if (CheckBox2.Checked == true)
                {
                    CheckBox1.Checked = true;
                }
                else
                {
                    CheckBox1.Checked = false;
                }
            }

        }
        /// <summary>
        /// Bulk delete: without delete rights it returns silently, and with no row checked it
        /// alerts and sends the browser back one history step.
        /// </summary>
        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            if (!velrinor.userclass.candel("system/smallfenlei.aspx")) return;
            if (check.ischecked(gdv) <= 0)
            {
                Response.Write("<script>alert('您至少要选择一条记录。');window.history.go(-1);</script>");
            }
            else
            {
                foreach (GridViewRow gr in gdv.Rows)
                {
                    CheckBox CheckBox1 = (CheckBox)gr.FindControl("CheckBox1");
                    if (CheckBox1.Checked == true)
                    {
                        // Each checked row is deleted by its own statement, keyed by the id data
                        // key set in DataGridDataBind; two checked rows with ids 7 and 9 run two
                        // deletes.
                        string sql = "delete from smallfenlei where id=" + gdv.DataKeys[gr.RowIndex].Value.ToString();
                        SqlHelper.ExecuteSql(sql);
                    }
                }
                DataGridDataBind();
                // After the rebind, a script alerts and reloads the page, so the browser lands on
                // a fresh first request where the sort resets to ID ascending.
                Response.Write("<script>alert('成功删除所选记录。');window.location.href='smallfenlei.aspx';</script>");
            }
        }
        /// <summary>
        /// Single-row delete raised by the grid's delete command: e.RowIndex picks the key from
        /// gdv.DataKeys, and the grid is then rebound with the row gone.
        /// </summary>
        protected void gdv_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            if (!velrinor.userclass.candel("system/smallfenlei.aspx")) return;
            string sql = "delete from smallfenlei where id=" + gdv.DataKeys[e.RowIndex].Value.ToString();
            SqlHelper.ExecuteSql(sql);
            DataGridDataBind();
        }

        /// <summary>
        /// Requeries the view on every call; if the query throws, the method returns before
        /// touching the grid, which keeps its earlier rendering.
        /// </summary>
        private void DataGridDataBind()
        {
            string sql = "select * from vsmallfenlei where id is not null";
            DataView dv = new DataView();
            try
            {
                dv = SqlHelper.dataView(sql);
            }
            catch
            {
                return;
            }
            // Builds the DataView sort from ViewState, such as "ID asc" on first load or "ID Desc"
            // after one click on ID; the DataView applies it in memory.
            string sorter = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            dv.Sort = sorter;
            // The pager receives the total count, the page size and the current page before
            // SetPageGridView is given the grid, and only after that is the data bound.
            fenye1.RecordCount = dv.Count;
            fenye1.PageSize = int.Parse(rownum);
            fenye1.CurrentPageIndex = currentPage;
            fenye1.SetPageGridView(gdv);
            this.gdv.DataSource = dv;
            // The key name must be id, because both delete handlers read each row's key through
            // gdv.DataKeys.
            this.gdv.DataKeyNames = new string[] { "id" };
            this.gdv.DataBind();

        }

        /// <summary>
        /// Clicking the current sort column flips the direction, while clicking another column
        /// changes only the field and keeps the direction; from "ID Desc", a click on column X
        /// gives "X Desc".
        /// </summary>
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortField = e.SortExpression;
            if (this.ViewState["SortOrder"].ToString() == sortField)
            {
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
            // 更改列标题文本-以反映排序状态
            foreach (DataControlField tempField in gdv.Columns)
            {
                // Arrows are stripped from every header before one is appended to the clicked
                // column, so at most one header carries a mark afterwards.
                tempField.HeaderText = tempField.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                // if field's sortexpression is same as current
                // sortexpression, it is the current sort column
                if (tempField.SortExpression == e.SortExpression)
                {
                    // The test is against "Desc" exactly, so both "ASC" from the toggle and the
                    // initial "asc" get the ascending arrow.
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                    {
                        // mark descending sort order
                        tempField.HeaderText = tempField.HeaderText + "▼";

                    }
                    else
                    {
                        // mark ascending sort order
                        tempField.HeaderText = tempField.HeaderText + "▲";
                    }
                }

            }
            DataGridDataBind();
        }
        #region Web 窗体设计器生成的代码
        private void InitializeComponent()
        {

        }

        /// <summary>
        /// Runs the empty InitializeComponent and then the base initialization.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
        #endregion
        /// <summary>
        /// Saves the chosen page size and page number to Session first, so this rebind and later
        /// requests read the new values; int.Parse throws if either selection is not numeric.
        /// </summary>
        private void fenye1_NavigationClick(object sender, EventArgs e)
        {
            rownum = fenye1.listRowNum.SelectedValue;
            currentPage = int.Parse(fenye1.ddl_page.SelectedValue);
            fenye1.PageSize = int.Parse(rownum);
            fenye1.CurrentPageIndex = currentPage;
            DataGridDataBind();
        }
    }
}
