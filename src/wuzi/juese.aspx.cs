/*
 * Lists the juese table in gdv with paging by fenye1, sorting kept in ViewState, and single-row or
 * ticked-row deletion. Page position and size are held under the Session keys
 * jueseCurrentPageIndex and juesepage. Permissions for the system/juese.aspx menu entry are read
 * on first load and can hide the add link, the delete link and grid columns 4, 5 and 0. Every
 * delete, sort or page change ends in DataGridDataBind, which reloads all rows, sorts them and
 * binds through fenye1.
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

namespace wuzi
{
    public class juese : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SiteMapPath SiteMapPath1;
        protected CheckBox CheckBox2;
        protected LinkButton lbadd;
        protected LinkButton lbdel;
        protected GridView gdv;
        protected HtmlInputHidden hd;
        protected xiaoqu.fenye fenye1;

        /// <summary>
        /// Session-backed page number, 1 when unset; the setter must store an int for the cast in
        /// the getter.
        /// </summary>
        public int currentPage
        {
            get
            {
                object obj = Session["jueseCurrentPageIndex"];
                if (obj == null)
                {
                    return 1;
                }
                return (int)obj;

            }
            set
            {
                Session["jueseCurrentPageIndex"] = value;
            }
        }
        /// <summary>
        /// Page size as a string, "10" when unset; it must parse as an int where DataGridDataBind
        /// and fenye1_NavigationClick read it.
        /// </summary>
        public string rownum
        {
            get
            {
                object obj = Session["juesepage"];
                if (obj == null)
                {
                    return "10";
                }
                return (string)obj;

            }
            set
            {
                Session["juesepage"] = value;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            teldatec.check.islogin();
            // Subscribed on every request so that the paging control's postback event reaches this
            // page.
            fenye1.NavigationClick += new EventHandler(this.fenye1_NavigationClick);
            lbdel.Attributes.Add("onclick", "javascript:return confirm('确定删除吗?');");
            if (!IsPostBack)
            {
                // When getqx returns 0 the checks are skipped and every control stays visible.
                if (velrinor.userclass.getqx() != 0)
                {
                    //权限判断处理过程开始
                    string juese_id = velrinor.userclass.getjueseid();
                    string menuid = velrinor.userclass.menuid("system/juese.aspx");
                    if (velrinor.userclass.isadd(juese_id, menuid) != "1")//是否有添加按钮权限
                    {
                        lbadd.Visible = false;
                    }
                    if (velrinor.userclass.isedit(juese_id, menuid) != "1")//是否有编辑按钮权限
                    {
                        // Hidden by position: column 4 when edit rights are missing, 5 and 0 when
                        // delete rights are missing, so these indexes must follow the grid's
                        // column order.
                        gdv.Columns[4].Visible = false;
                    }
                    if (velrinor.userclass.isdel(juese_id, menuid) != "1")//是否有删除按钮权限
                    {
                        gdv.Columns[5].Visible = false;
                        lbdel.Visible = false;
                        gdv.Columns[0].Visible = false;
                    }
                    //权限判断处理过程结束
                }
                // Reset to ID ascending on each first load; gdv_Sorting changes them on postbacks.
                ViewState["SortOrder"] = "ID";
                ViewState["OrderDire"] = "asc";
                DataGridDataBind();
            }
        }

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
        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            if (!velrinor.userclass.candel("system/juese.aspx")) return;
            // Deletion runs only when ischecked reports at least one ticked row; otherwise a
            // script alerts and goes back one history entry.
            if (teldatec.check.ischecked(gdv) <= 0)
            {
                Response.Write("<script>alert('您至少要选择一条记录。');window.history.go(-1);</script>");
            }
            else
            {
                foreach (GridViewRow Grv in gdv.Rows)
                {
                    CheckBox CheckBox1 = (CheckBox)Grv.FindControl("CheckBox1");
                    if (CheckBox1.Checked == true)
                    {
                        // One delete per ticked row, with the id taken from the DataKeys set by
                        // the last bind.
                        string sql = "delete from juese where id=" + gdv.DataKeys[Grv.RowIndex].Value.ToString();
                        SqlHelper.ExecuteSql(sql);
                    }
                }
                DataGridDataBind();
                // The script reloads juese.aspx, so the rebind just above is replaced by a fresh
                // load.
                Response.Write("<script>alert('成功删除所选记录。');window.location.href='juese.aspx';</script>");
            }
        }
        protected void gdv_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Nothing happens when candel returns false for this page.
            if (!velrinor.userclass.candel("system/juese.aspx")) return;
            string sql = "delete from juese where id=" + gdv.DataKeys[e.RowIndex].Value.ToString();

            SqlHelper.ExecuteSql(sql);
            // Rebinding reruns the query so the deleted row drops out; the stored page index is
            // not changed here.
            DataGridDataBind();
        }
        private void DataGridDataBind()
        {
            // All rows are fetched; the DataView sort and fenye1 decide order and which page is
            // shown.
            string sql = "select * from juese where id is not null";
            DataView ds = new DataView();
            try
            {
                ds = SqlHelper.dataView(sql);
            }
            catch
            {
                // On a query error the method returns before fenye1 or the grid are touched.
                return;
            }
            // Example: from ID asc, two clicks on a column whose SortExpression is ID give "ID
            // Desc", then "ID ASC".
            string sortExpression = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            ds.Sort = sortExpression;
            fenye1.RecordCount = ds.Count;
            fenye1.PageSize = int.Parse(this.rownum);
            fenye1.CurrentPageIndex = this.currentPage;
            fenye1.SetPageGridView(gdv);
            gdv.DataSource = ds;
            gdv.DataKeyNames = new String[] { "id" };
            gdv.DataBind();
        }

        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string str = e.SortExpression;
            // The comparison is an exact string match, so an expression differing only in case
            // counts as a new column and keeps the current direction.
            if (this.ViewState["SortOrder"].ToString() == str)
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
            foreach (DataControlField col in gdv.Columns)
            {
                // Markers are removed from all headers first, so only columns with the clicked
                // sort expression end up with an arrow.
                col.HeaderText = col.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (col.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                    {
                        col.HeaderText = col.HeaderText + "▼";
                    }
                    else
                    {
                        col.HeaderText = col.HeaderText + "▲";
                    }
                }
            }
            DataGridDataBind();
        }

        private void InitializeComponent()
        {

        }
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }


        private void fenye1_NavigationClick(object sender, System.EventArgs e)
        {
            // The size and page come from fenye1's listRowNum and ddl_page drop-downs; ddl_page
            // must hold a numeric value for int.Parse.
            this.rownum = fenye1.listRowNum.SelectedValue;
            this.currentPage = int.Parse(fenye1.ddl_page.SelectedValue);
            fenye1.PageSize = int.Parse(this.rownum);
            fenye1.CurrentPageIndex = this.currentPage;
            this.DataGridDataBind();
        }
    }
}
