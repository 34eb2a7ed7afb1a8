/*
 * Shows and edits the settings held in the config table. The first load copies the columns of the
 * first row into text boxes, and the button writes all seven fields back in one update statement.
 * Errors are shown as text on the page, not thrown.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;


namespace wuzi.system
{
    public class config : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.SiteMapPath SiteMapPath1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.TextBox danwei;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.TextBox lingdao;
        protected System.Web.UI.WebControls.TextBox tel;
        protected System.Web.UI.WebControls.TextBox email;
        protected System.Web.UI.WebControls.TextBox fax;
        protected System.Web.UI.WebControls.TextBox address;
        protected System.Web.UI.WebControls.TextBox ipconfig;
        protected System.Web.UI.WebControls.Label lblmsg;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.UpdateProgress UpdateProgress1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                SqlDataReader dr = null;
                try
                {
                    string sql = "select * from config";

                    dr = SqlHelper.dataReader(sql);

                    // Only the first row is read. If the table is empty, the column reads below
                    // throw and the catch writes the message to the response.
                    dr.Read();

                    danwei.Text = dr["danwei"].ToString();
                    lingdao.Text = dr["lingdao"].ToString();
                    tel.Text = dr["tel"].ToString();
                    fax.Text = dr["fax"].ToString();
                    email.Text = dr["email"].ToString();
                    address.Text = dr["address"].ToString();
                    ipconfig.Text = dr["ipconfig"].ToString();
                }

                catch (Exception ex)
                {
                    Response.Write(ex.Message);

                }
                finally
                {
                    // Runs on both paths, with dr still null if the query itself failed.
                    SqlHelper.closeDataReader(ref dr);
                }

            }



        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                // There is no WHERE clause, so every row of config gets the same values. Each
                // value is trimmed and has its single quotes doubled so it stays inside its SQL
                // literal.
                string insertsql = "update config set danwei='" + this.danwei.Text.Trim().Replace("'", "''") + "',lingdao='" + this.lingdao.Text.Trim().Replace("'", "''") + "',tel='" + this.tel.Text.Trim().Replace("'", "''") + "',fax='" + this.fax.Text.Trim().Replace("'", "''") + "',email='" + this.email.Text.Trim().Replace("'", "''") + "',address='" + this.address.Text.Trim().Replace("'", "''") + "',ipconfig='" + this.ipconfig.Text.Trim().Replace("'", "''") + "'";

                if (SqlHelper.ExecuteUpdate(insertsql))
                {
                    // Registered through ScriptManager because the button posts back inside the
                    // UpdatePanel. open('?','_self') reloads the page, so the first-load read runs
                    // again.
                    ScriptManager.RegisterClientScriptBlock(UpdatePanel1, UpdatePanel1.GetType(), "", "alert('提示：系统设置修改成功！');open('?','_self');", true);
                }
            }

            catch (Exception ex)
            {
                // A false result from ExecuteUpdate gives no message; only exceptions reach the
                // label.
                lblmsg.Text = ex.Message.ToString();
            }
        }
    }
}
