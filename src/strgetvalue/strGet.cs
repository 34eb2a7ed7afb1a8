/*
 * Turns the selected items of a CheckBoxList into comma-separated strings, using either the
 * values, the texts, or the values wrapped in √ marks. It also collects the values of checked
 * TreeView nodes. The list helpers scan items in order and put a comma only between entries,
 * returning "" when nothing is selected. The tree helper recurses depth-first and accumulates into
 * a per-thread static field, which the outermost call resets.
 */
using System.Web.UI.WebControls;
namespace strgetvalue
{
    public class strGet
    {
        /// <summary>
        /// Selected values come out in item order: selected A and C give "A,C".
        /// </summary>
        public static string GetCheckBoxListValue(CheckBoxList CBList)
        {
            string strResult = "";//返回结果变量，
            for (int i = 0; i < CBList.Items.Count; i++)//遍历
            {
                if (CBList.Items[i].Selected)//如果选中，则加入strResult
                {
                    // An empty first selected value leaves strResult at "", so the next value is
                    // added with no leading comma. For example, values "" and "B" give "B".
                    if (strResult == "")
                    {
                        strResult = CBList.Items[i].Value;
                    }
                    else
                    {
                        strResult = strResult + "," + CBList.Items[i].Value;
                    }

                }
            }
            return strResult;
        }
       /// <summary>
       /// Works like GetCheckBoxListValue but joins each item's Text.
       /// </summary>
       public static string GetCheckBoxListText(CheckBoxList CBList)
        {
            string strResult = "";//返回结果变量，
            for (int i = 0; i < CBList.Items.Count; i++)//遍历
            {
                if (CBList.Items[i].Selected)//如果选中，则加入strResult
                {
                    if (strResult == "")
                    {
                        strResult = CBList.Items[i].Text;
                    }
                    else
                    {
                        strResult = strResult + "," + CBList.Items[i].Text;
                    }

                }
            }
            return strResult;
        }
       /// <summary>
       /// Each selected value is wrapped in √ marks: values 3 and 7 give "√3√,√7√".
       /// </summary>
       public static string GetCBListValueadd(CheckBoxList CBList)
       {
           string strResult = "";//返回结果变量，
           for (int i = 0; i < CBList.Items.Count; i++)//遍历
           {
               if (CBList.Items[i].Selected)//如果选中，则加入strResult
               {
                   if (strResult == "")
                   {
                       strResult = "√" + CBList.Items[i].Value + "√";
                   }
                   else
                   {
                       strResult = strResult + ",√" + CBList.Items[i].Value + "√";
                   }

               }
           }
           return strResult;
       }
        /// <summary>
        /// Each thread has its own accumulator. The "" initializer runs only for the first thread,
        /// so on other threads the field starts as null; the top-level reset below handles this.
        /// </summary>
        [System.ThreadStatic]
        private static string selectnode = "";
        /// <summary>
        /// 遍历treeview的已选中节点
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="tV"></param>
        public static string GetSelectedNode(TreeNode pNode, TreeView tV)
        {
            // Pass a null pNode to start. This clears the accumulator and walks the root nodes.
            if (pNode == null)
            {
                selectnode = "";
                foreach (TreeNode tNode in tV.Nodes)
                {
                    if (tNode.Checked)
                    {
                        if (selectnode == "")
                        {
                            selectnode = tNode.Value.ToString();
                        }
                        else
                        {
                            selectnode += "," + tNode.Value.ToString();
                        }
                    }
                    // Recursing with a non-null node walks its children, so the order is
                    // depth-first. For example, a checked A with a checked child B and a checked
                    // sibling C gives "A,B,C".
                    GetSelectedNode(tNode, tV);
                }
            }
            else
            {
                foreach (TreeNode tNode in pNode.ChildNodes)
                {
                    if (tNode.Checked)
                    {
                        if (selectnode == "")
                        {
                            selectnode = tNode.Value.ToString();
                        }
                        else
                        {
                            selectnode += "," + tNode.Value.ToString();
                        }
                    }
                    GetSelectedNode(tNode, tV);
                }
            }
            // Nested calls return the same accumulator; only the outermost return value is
            // complete.
            return selectnode;
        }
    }
}
