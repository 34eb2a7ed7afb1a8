/*
 * A one-off schema maintenance page. Each button runs a single DDL statement through SqlHelper.
 * Label1 then shows either a success message or the exception text followed by a hint to make the
 * change by hand in the database.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace caiwusystem
{
    public class update : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Button Button1;
        protected Button Button2;
        protected Label Label1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                // This adds both columns in one ALTER, and skin gets the default 'skin1'. The
                // return value is ignored, so the success text shows whenever no exception is
                // thrown. A second run fails because the columns already exist, which sends it
                // into the catch.
                SqlHelper.ExecuteUpdate("alter table config add xingzhi nvarchar(500),skin nvarchar(50) default 'skin1'");
                Label1.Text = "恭喜，修改config表成功！";
            }
            catch (Exception exp)
            {
                Label1.Text = exp.ToString() + "请直接在数据库中操作！";
            }

        }

        protected void Button2_Click(object sender, EventArgs e)
        {
            try
            {
                string strsql = "create table shanghu(id bigint not null identity primary key,shequ nvarchar(50),gongsi nvarchar(100),dizhi nvarchar(100),juzhu nvarchar(100),"
                                + "xingzhi nvarchar(50),xm nvarchar(50),xb nvarchar(50),phone nvarchar(50),tel1 nvarchar(50),tel2 nvarchar(50),beizhu nvarchar(200))";
                // CREATE TABLE fails if shanghu already exists, so a repeated click lands in the
                // catch branch.
                SqlHelper.ExecuteSql(strsql);
                Label1.Text = "恭喜，添加商户表成功！";
            }
            catch (Exception exp)
            {
                Label1.Text = exp.ToString() + "请直接在联系开发商SqlServer数据库中进行操作！";
            }

        }
    }
}
