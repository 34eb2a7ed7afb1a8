/*
 * A reusable pager control. It keeps the record count and the current page in its own ViewState,
 * derives the page count from the selected rows-per-page item, and rebuilds the page drop-down and
 * the first/previous/next/last buttons to match. Its buttons and lists update the page index and
 * then raise NavigationClick; the host reads PageSize, CurrentPageIndex or the public drop-downs
 * and rebinds. The SetPage methods copy the 1-based page into a grid or paged source as a 0-based
 * index. RecordCount should be set before CurrentPageIndex, because the page setter clamps against
 * PageCount.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace xiaoqu
{
    public class fenye : System.Web.UI.UserControl
    {

        protected System.Web.UI.HtmlControls.HtmlTable Table2;
        protected System.Web.UI.WebControls.Button btnFirstPage;
        protected System.Web.UI.WebControls.Button btnPrevPage;
        protected System.Web.UI.WebControls.Button btnNextPage;
        protected System.Web.UI.WebControls.Button btnLastPage;
        protected System.Web.UI.WebControls.Label lbrec;
        protected System.Web.UI.WebControls.Label rec;
        protected System.Web.UI.WebControls.Label Label1;
        public System.Web.UI.WebControls.DropDownList ddl_page;
        protected System.Web.UI.WebControls.Label LABEL2;
        protected System.Web.UI.WebControls.Label lblTotal;
        protected System.Web.UI.WebControls.Label labOf;
        protected System.Web.UI.WebControls.Label lb_num;
        public System.Web.UI.WebControls.DropDownList listRowNum;
        public System.Web.UI.WebControls.Button btn_add;
        /// <summary>
        /// Holds the trimmed CommandArgument of the last button handled by btn_Click.
        /// </summary>
        public String msg = "";

        public event System.EventHandler NavigationClick;

        protected void btn_Click(object sender, System.EventArgs e)
        {
            Button clicked = sender as System.Web.UI.WebControls.Button;

            this.msg = clicked.CommandArgument.Trim();

            // Raised only when a host has subscribed; this handler does not change the page index.
            if (NavigationClick != null)
            {
                this.NavigationClick(sender, e);
            }
        }

        protected void btnGo_Click(object sender, System.EventArgs e)
        {
            Button clicked = sender as System.Web.UI.WebControls.Button;
            if (null != clicked)
            {
                string whichButton = clicked.CommandArgument.Trim();
                if (null != whichButton)
                {
                    if (whichButton == "First")
                    {
                        // These writes go straight to ViewState and bypass the clamping setter;
                        // the getter clamps on read instead.
                        ViewState["CurrentPageIndex"] = 1;
                    }
                    else if (whichButton == "Prev")
                    {
                        // Prev stops at 1 and Next at PageCount, so on page 3 of 3 Next stays on
                        // 3.
                        ViewState["CurrentPageIndex"] = (CurrentPageIndex > 1) ? CurrentPageIndex - 1 : 1;
                    }
                    else if (whichButton == "Next")
                    {
                        ViewState["CurrentPageIndex"] = (PageCount > CurrentPageIndex) ? CurrentPageIndex + 1 : PageCount;
                    }
                    else if (whichButton == "Last")
                    {
                        ViewState["CurrentPageIndex"] = PageCount;
                    }
                }
            }

            // Refreshes the drop-down and buttons before the host rebinds.
            SetEnable();
            if (NavigationClick != null)
            {
                this.NavigationClick(sender, e);
            }
        }

        protected void ddl_page_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int i;
            try
            {
                // A non-numeric or out-of-range selection returns early, without SetEnable and
                // without raising the event.
                i = int.Parse(ddl_page.SelectedValue);
            }
            catch
            {
                i = -1;
            }

            if (i > 0 && i <= PageCount)
            {
                ViewState["CurrentPageIndex"] = i;
            }
            else
            {
                return;
            }

            SetEnable();
            if (NavigationClick != null)
            {
                this.NavigationClick(sender, e);
            }
        }

        private void InitializeComponent()
        {
        }

        protected void listRowNum_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The setter clamps 0 up to 1, so a new page size restarts at page 1.
            CurrentPageIndex = 0;
            if (NavigationClick != null)
            {
                this.NavigationClick(sender, e);
            }
        }

        private void listWidth_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (NavigationClick != null)
            {
                this.NavigationClick(sender, e);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Style and button state are set only on first load; on postbacks they are kept in
            // ViewState.
            if (!IsPostBack)
            {
                SetStyle();
                SetEnable();
            }
        }

        private void SetEnable()
        {
            // Rebuilds the drop-down as 1..PageCount, because PageCount changes with the record
            // count and page size.
            this.lblTotal.Text = PageCount.ToString();

            //选择页码下拉框的项
            this.ddl_page.Items.Clear();
            for (int i = 1; i <= PageCount; i++)
            {
                this.ddl_page.Items.Add(Convert.ToString(i));
            }
            // The getter always returns a value in 1..PageCount, so it matches one of the items
            // just added.
            this.ddl_page.SelectedValue = CurrentPageIndex.ToString();

            this.btnPrevPage.Enabled = false;
            this.btnNextPage.Enabled = false;
            if (PageCount > 1)
            {
                // First and Prev are enabled after page 1, and Next and Last before the final
                // page; on page 1 of 3 only Next and Last are enabled.
                this.btnFirstPage.Enabled = this.btnPrevPage.Enabled = CurrentPageIndex > 1;
                this.btnLastPage.Enabled = this.btnNextPage.Enabled = CurrentPageIndex < PageCount;
            }
            else
            {
                // A single page disables all four buttons.
                this.btnFirstPage.Enabled = false;
                this.btnLastPage.Enabled = false;
                this.btnPrevPage.Enabled = false;
                this.btnNextPage.Enabled = false;
            }
        }

        public void SetPageGrid(System.Web.UI.WebControls.DataGrid dg)
        {
            // The control is 1-based and grids are 0-based, hence the minus 1; the rec label shows
            // the total record count.
            dg.CurrentPageIndex = this.CurrentPageIndex - 1;
            dg.PageSize = this.PageSize;
            this.rec.Text = Convert.ToString(RecordCount);
        }
        public void SetPageGridView(System.Web.UI.WebControls.GridView gv)
        {
            gv.PageIndex = this.CurrentPageIndex - 1;
            gv.PageSize = this.PageSize;
            this.rec.Text = Convert.ToString(RecordCount);
        }
        public void SetPageObj(System.Web.UI.WebControls.PagedDataSource obj)
        {
            obj.PageSize = this.PageSize;
            obj.CurrentPageIndex = this.CurrentPageIndex - 1;
            this.rec.Text = Convert.ToString(RecordCount);
        }

        public void SetPageSizeList(int[] v, int index)
        {
            // Replaces the rows-per-page choices with v, using the same text and value, and
            // selects v[index]. Nothing happens when v is empty or index is past its end.
            if (v.Length >= 1 && index <= v.Length - 1)
            {
                listRowNum.Items.Clear();
                for (int i = 0; i < v.Length; i++)
                {
                    listRowNum.Items.Add(new ListItem(v[i].ToString(), v[i].ToString()));
                }
                listRowNum.Items[index].Selected = true;
            }
        }

        private void SetStyle()
        {
            this.btnFirstPage.Attributes["style"] = "CURSOR: hand";
            this.btnLastPage.Attributes["style"] = "CURSOR: hand";
            this.btnNextPage.Attributes["style"] = "CURSOR: hand";
            this.btnPrevPage.Attributes["style"] = "CURSOR: hand";
        }

        public int CurrentPageIndex
        {
            get
            {
                object o = this.ViewState["CurrentPageIndex"];
                // A missing value means page 1. Stored values above PageCount read as PageCount
                // and values below 1 read as 1, without changing ViewState.
                int i = (null == o) ? 1 : (int)o;

                if (i > PageCount && PageCount > 0)
                {
                    return PageCount;
                }
                else if (i < 1)
                {
                    return 1;
                }
                else
                {
                    return i;
                }
            }
            set
            {
                int i = value;

                // Clamps to 1..PageCount before storing: with 25 records at 10 per page, setting 5
                // stores 3.
                if (i < 1)
                {
                    i = 1;
                }
                else if (i > PageCount)
                {
                    i = PageCount;
                }

                this.ViewState["CurrentPageIndex"] = i;
            }
        }

        public int PageCount
        {
            get
            {
                // The ceiling of records divided by page size: 25 records at 10 per page give 3.
                // Zero records still count as one page.
                if (RecordCount > 0)
                    return (int)Math.Ceiling((double)RecordCount / this.PageSize);
                else
                    return 1;
            }
        }

        public int PageSize
        {
            get
            {
                // Read from the selected rows-per-page item on every call, so PageCount follows
                // the drop-down without a separate field.
                return int.Parse(this.listRowNum.SelectedItem.Value);
            }
            set
            {
                // The value must already be one of the list items; the matching item's text is
                // then set to the same string.
                this.listRowNum.SelectedValue = Convert.ToString(value);
                this.listRowNum.SelectedItem.Text = Convert.ToString(value);
            }
        }

        public int PagesRemain
        {
            get
            {
                // The number of pages after the current one: page 2 of 3 gives 1.
                return PageCount - CurrentPageIndex;
            }
        }

        public int RecordCount
        {
            get
            {
                object o = this.ViewState["Recordcount"];
                return (null == o) ? 0 : (int)o;
            }
            set
            {
                // Setting the count immediately refreshes the drop-down and buttons with the
                // current PageSize.
                this.ViewState["Recordcount"] = value;
                SetEnable();
            }
        }

        public int RecordsRemain
        {
            get
            {
                // The records on pages after the current one: 25 records at 10 per page on page 2
                // give 25 - 20 = 5, and the last page gives 0.
                if (CurrentPageIndex < PageCount)
                {
                    return (RecordCount - CurrentPageIndex * PageSize);
                }
                else
                    return 0;
            }
        }
    }
}
