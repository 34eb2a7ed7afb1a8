/*
 * Builds the HTML for the left-hand menu from the menu table. Each top-level menu (parentid 0)
 * becomes a titled dd block, and only child menus whose ids the current user may see are listed
 * under it. createhtml first collects the allowed menu ids into menuId as a comma-separated list.
 * It then runs one child query per top-level row and appends the result to the public strHtml
 * field, with num counting the groups it writes.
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

namespace tormelor
{
    public class left : System.Web.UI.Page
    {
        public string userid = "";
        public string s_name = "";
        public string s_sex = "";
        /// <summary>
        /// The list starts as "0", so the empty-string branch below is never taken and every id is
        /// appended after a comma; ids 3 and 5 give "0,3,5".
        /// </summary>
        public string menuId = "0";
        public string msg = "";
        public string strHtml = "";
        public int num = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            createhtml();
        }

        private void createhtml()
        {
            string sql = "select * from menu where parentid = 0 order by px asc"; int i;
            DataSet ds = SqlHelper.dataSet(sql);
            DataSet dstemp;
            // When getqx() returns 0, every menu id is allowed; otherwise only the ids in control
            // rows for the role returned by getjueseid() are allowed.
            if (velrinor.userclass.getqx() == 0)
            {
                sql = "select menuid from menu order by px asc";
            }
            else
            {
                sql = "select menuid from control where jueseid=" + velrinor.userclass.getjueseid();
            }
            dstemp = SqlHelper.dataSet(sql);
            for (i = 0; i <= dstemp.Tables[0].Rows.Count - 1; i++)
            {
                if (menuId == "")
                {
                    menuId = dstemp.Tables[0].Rows[i]["menuid"].ToString();
                }
                else
                {
                    menuId = menuId + "," + dstemp.Tables[0].Rows[i]["menuid"].ToString();
                }
            }

            for (int j = 0; j <= ds.Tables[0].Rows.Count - 1; j++)
            {
                string menuMe = ds.Tables[0].Rows[j]["menu"].ToString();
                string menu_id = ds.Tables[0].Rows[j]["menuid"].ToString();
                // menuId is spliced into the IN clause, so the child query only returns children
                // of this top-level menu that are in the allowed list.
                string sql1 = "select * from menu where menuid in (" + menuId + ") and parentid=" + menu_id + " order by px asc";
                DataSet ds1 = SqlHelper.dataSet(sql1);
                string strHtmlSub = "";
                // A group with no allowed children writes nothing: strHtmlSub stays empty, and the
                // append after the if adds an empty string.
                if (ds1.Tables[0].Rows.Count > 0)
                {
                    // The icon path is read from the "skin" setting, and the link targets the
                    // frame named rightFrame.
                    strHtml += "<dd><div class='title'><span><img src='"+teldatec.check.getseting("skin")+"/images/leftico04.png' /></span>"+menuMe+"</div>";
                    strHtmlSub = "<ul class='menuson'>";
                    num = num + 1;
                    for (i = 0; i <= ds1.Tables[0].Rows.Count - 1; i++)
                    {
                        string url = ds1.Tables[0].Rows[i]["url"].ToString();
                        string menu1 = ds1.Tables[0].Rows[i]["menu"].ToString();
                        string menuid1 = ds1.Tables[0].Rows[i]["menuid"].ToString();
                        // Children with an empty url are skipped, but the group title and its ul
                        // are still written, so the group can appear with no links.
                        if (url != "" && url != null)
                        {
                            if (menuMe == "应用系统")
                            {
                                strHtmlSub += "<li><cite></cite><a href='" + url + "' target='rightFrame'>" + menu1 + "</a><i></i></li>";
                            }
                            else
                            {
                                strHtmlSub += "<li><cite></cite><a href='" + url + "' target='rightFrame'>" + menu1 + "</a><i></i></li>";
                            }
                        }

                    }
                    strHtmlSub += "</ul></dd> ";
                }
                strHtml += strHtmlSub;
            }
        }

        private void InitializeComponent()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
    }
}
