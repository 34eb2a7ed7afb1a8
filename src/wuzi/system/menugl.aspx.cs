/*
 * Maintains a menu tree kept in the menu table, where each row names its parent by parentid and 0
 * marks a top-level entry. The first request reads all rows ordered by px and builds TreeView1.
 * Selecting a node puts its id in Hidden1 and its parent's id in Hidden2, and loads its fields
 * into the text boxes. The add, edit and delete handlers then act on Hidden1. After an add or an
 * edit, UpateMenu recomputes the node and menunode columns of every row, and a script sends the
 * browser back to MenuGL.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace wuzi.system
{
    public partial class menugl : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The confirm attribute lets the user cancel before the click posts back.
                Button8.Attributes.Add("onclick", "javascript:return confirm('确定删除吗?');");
                System.Data.SqlClient.SqlDataReader theReader = null;
                try
                {
                    //填充菜单树
                    String sql = "select * from menu order by px asc";
                    // Rows come in px order, so siblings are added to their parent in px order.
                    theReader = SqlHelper.dataReader(sql);

                    //先创建一个按菜单ID存放TreeNode的字典,取不到的ID就新建一个
                    System.Collections.Generic.Dictionary<long, TreeNode> nodes = new System.Collections.Generic.Dictionary<long, TreeNode>();
                    // Returns the node already stored for an id, or creates and stores an empty
                    // one. A child read before its parent therefore attaches to a placeholder that
                    // the parent's own row later fills in and places.
                    Func<long, TreeNode> tr = id => nodes.ContainsKey(id) ? nodes[id] : (nodes[id] = new TreeNode());

                    //读取数据	
                    //之所以使用IDataReader,是为了尽量使用最快的查询方式

                    //下面开始创建树形结构了，怎么样，难吧？
                    while (theReader.Read())
                    {
                        // The casts unbox to long, so parentid and menuid must come back as 64-bit
                        // integers; any other type throws and lands in the catch below.
                        long parentID = (long)theReader["parentid"];
                        long MenuId = (long)theReader["menuid"];
                        if (parentID != 0)
                        {
                            tr(MenuId).Text = theReader["menu"].ToString();
                            tr(MenuId).Value = theReader["menuid"].ToString();
                            // For a row with menuid 5 and parentid 2 read before row 2, tr(2) is
                            // created empty and gets node 5 as a child; row 2 then sets its text
                            // and value and attaches it. A parent id with no row of its own leaves
                            // its placeholder, and so its children, out of the tree.
                            tr(parentID).ChildNodes.Add(tr(MenuId));
                        }
                        else
                        {
                            tr(MenuId).Text = theReader["menu"].ToString();
                            tr(MenuId).Value = theReader["menuid"].ToString();
                            this.TreeView1.Nodes.Add(tr(MenuId));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading is written into the response with line breaks
                    // turned into <br>, and the tree keeps whatever nodes were added before the
                    // failure.
                    Response.Write(ex.ToString().Replace("\n", "<br>"));
                }
                finally
                {
                    // Closes the reader whether reading finished or threw.
                    SqlHelper.closeDataReader(ref theReader);
                }
            }
        }

        /// <summary>
        /// Maps null to an empty string and doubles each single quote so the value stays inside a
        /// quoted SQL literal, so O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Adds a top-level menu with parentid 0 once the name and px are filled in. An empty url
        /// is inserted as '', which is not null, so UpateMenu leaves this row marked as '父节点'.
        /// </summary>
        protected void Button2_Click(object sender, EventArgs e)
        {
            if (txtname.Text == "")
            {
                lblMsg.Text = "菜单名称不能为空";
                return;
            }
            if (txtpx.Text == "")
            {
                lblMsg.Text = "菜单排序不能为空";
                return;
            }
            SqlHelper.ExecuteSql("insert into menu(menu,url,parentid,px) values('" + SqlText(txtname.Text) + "','" + SqlText(txturl.Text) + "',0,'" + SqlText(txtpx.Text) + "')");
            Response.Write("<script>alert('添加成功');window.location='MenuGL.aspx';</script>");
            // UpateMenu runs on the server before the browser executes the buffered script.
            UpateMenu();

        }

        /// <summary>
        /// Adds a child under the node selected into Hidden1. When url is empty, the column is left
        /// out of the insert, so the row takes the column default, and UpateMenu then marks it
        /// '子节点' only if that value is null.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            if (Hidden1.Value == "")
            {
                lblMsg.Text = "请选择一个父菜单";
                return;
            }
            if (txtname.Text == "")
            {
                lblMsg.Text = "菜单名称不能为空";
                return;
            }
            if (txtpx.Text == "")
            {
                lblMsg.Text = "菜单排序不能为空";
                return;
            }
            else if (txturl.Text != "")
                SqlHelper.ExecuteSql("insert into menu(menu,url,parentid,px) values('" + SqlText(txtname.Text) + "','" + SqlText(txturl.Text) + "','" + SqlText(Hidden1.Value) + "','" + SqlText(txtpx.Text) + "')");
            else
                SqlHelper.ExecuteSql("insert into menu(menu,parentid,px) values('" + SqlText(txtname.Text) + "','" + SqlText(Hidden1.Value) + "','" + SqlText(txtpx.Text) + "')");

            Response.Write("<script>alert('添加成功');window.location='MenuGL.aspx';</script>");
            UpateMenu();
        }

        /// <summary>
        /// Updates the selected menu's name and px, and also its url when one is given; an empty
        /// url box leaves the stored url unchanged instead of clearing it.
        /// </summary>
        protected void Button3_Click(object sender, EventArgs e)
        {
            if (Hidden1.Value == "")
            {
                lblMsg.Text = "请选择要编辑的菜单";
                return;
            }
            if (txtname.Text == "")
            {
                lblMsg.Text = "菜单名称不能为空";
                return;
            }
            if (txtpx.Text == "")
            {
                lblMsg.Text = "菜单排序不能为空";
                return;
            }
            else if (txturl.Text != "")
                SqlHelper.ExecuteSql("update menu set menu='" + SqlText(txtname.Text) + "',url='" + SqlText(txturl.Text) + "',px='" + SqlText(txtpx.Text) + "' where menuid='" + SqlText(Hidden1.Value) + "'");
            else
                SqlHelper.ExecuteSql("update menu set menu='" + SqlText(txtname.Text) + "',px='" + SqlText(txtpx.Text) + "' where menuid='" + SqlText(Hidden1.Value) + "'");

            Response.Write("<script>alert('修改成功');window.location='MenuGL.aspx';</script>");
            UpateMenu();
        }

        /// <summary>
        /// Deletes the selected menu only when no row names it as parent, so a subtree must be
        /// removed from the leaves up. This path does not call UpateMenu.
        /// </summary>
        protected void btnDel_Click(object sender, EventArgs e)
        {
            if (Hidden1.Value == "")
            {
                lblMsg.Text = "请选择要删除的菜单";
                return;
            }
            else
            {
                int a = SqlHelper.dataTable("select * from menu where parentid='" + SqlText(Hidden1.Value) + "'").Rows.Count;
                if (a <= 0)
                {
                    SqlHelper.ExecuteSql("delete from menu where menuid='" + SqlText(Hidden1.Value) + "'");
                    Response.Write("<script>alert('删除成功');window.location='MenuGL.aspx';</script>");
                }
                else
                {
                    lblMsg.Text = "不能删除有子菜单的菜单";
                }
            }

        }

        protected void TreeView1_SelectedNodeChanged(object sender, EventArgs e)
        {

            // Hidden2 gets the parent's value, or "0" for a root node, which matches the parentid
            // that top-level rows store.
            Hidden1.Value = TreeView1.SelectedValue;
            if (TreeView1.SelectedNode.Parent != null)
                Hidden2.Value = TreeView1.SelectedNode.Parent.Value;
            else
                Hidden2.Value = "0";
            // A correlated subquery fetches the parent's name as pname; for a root no parent row
            // matches, so pname is DBNull and shows as an empty label.
            String sql = "select menu,url,px,pname=(select menu from menu a where a.menuid=menu.parentid) from menu where menuid = '" + SqlText(Hidden1.Value) + "'";
            System.Data.SqlClient.SqlDataReader theDataReader = SqlHelper.dataReader(sql);
            if (theDataReader.Read())
            {
                txtname.Text = theDataReader["menu"].ToString();
                txturl.Text = theDataReader["url"].ToString();
                txtpx.Text = theDataReader["px"].ToString();
                lblPname.Text = theDataReader["pname"].ToString();
            }
            SqlHelper.closeDataReader(ref theDataReader);

        }

        /// <summary>
        /// Every row is first reset to '父节点' and menunode 0, and then rows with a null url are
        /// overwritten to '子节点' and 1; in the reverse order the first statement would undo the
        /// second.
        /// </summary>
        private void UpateMenu()
        {
            //设置TreeNode			
            SqlHelper.ExecuteSql("update menu set node='父节点',menunode=0");
            SqlHelper.ExecuteSql("update menu set node='子节点',menunode=1 where url is null");
        }
    }
}
