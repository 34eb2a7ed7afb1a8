/*
 * Takes one file from FileUpload1 and saves it with Dorlemex.MyUpload. It then writes a script
 * that puts the saved path into a field of the window that opened this page and closes itself. The
 * field id comes from the txtname query value, defaulting to txtqianming. ReadTextFile joins a
 * text file's trimmed lines with commas.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

namespace tormelor
{
    public class uploadtxt : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected FileUpload FileUpload1;
        protected Button upload;
        protected Label Label1;

        protected void Page_Load(object sender, EventArgs e)
        {


        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            Dorlemex.MyUpload up = new Dorlemex.MyUpload();
            string txtname = "txtqianming";
            // The query value only names the opener's field; it is JavaScript-string-encoded
            // before it goes into the script.
            if (Request.QueryString["txtname"] != null)
            {
                txtname = Request.QueryString["txtname"].ToString();
            }
            up.PostedFile = this.FileUpload1.PostedFile;
            up.SavePath = "uploadfile/";
            // Size limit, allowed extensions and save folder are handed to MyUpload; the path
            // Upload returns is prefixed with ../ for the opener.
            up.FileLength = 10000;
            up.Extension = "txt,jpg,gif,png,jpeg";
            string filepath = up.Upload();
            Response.Write("<script language=javascript>window.opener.document.getElementById('" + HttpUtility.JavaScriptStringEncode(txtname) + "').value='" + HttpUtility.JavaScriptStringEncode("../" + filepath) + "';window.close()</script>");

        }

        private string ReadTextFile(string fileName)
        {
            StreamReader sr = new StreamReader(fileName, true);
            string strLine = string.Empty;
            // Lines are trimmed and joined with commas; while strLine is still empty a blank line
            // leaves it empty. Example: " ", " a ", "b" gives "a,b".
            while (sr.Peek() > -1)
            {
                if (strLine == "")
                {
                    strLine = sr.ReadLine().Trim();
                }
                else
                {
                    strLine = strLine + "," + sr.ReadLine().Trim();
                }
            }
            sr.Close();
            return strLine;
        }


    }
}
