/*
 * Imports staff (zhigong) rows from an uploaded Excel 97-2003 workbook. BtnImport_Click saves the
 * upload under ~/uploadfile/ with a GUID name and reads the first table the Jet provider lists
 * into a DataSet. It inserts each row whose ID-card column is not stored yet, deletes the saved
 * file and shows a summary. An exception at any step ends the import, and its message replaces the
 * label text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.IO;
using System.Text;
namespace tormelor.system
{
    public class zhigonginto : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SiteMapPath SiteMapPath1;
        protected HtmlInputFile FileExcel;
        protected Button BtnImport;
        protected Label LblMessage;

        protected void Page_Load(object sender, EventArgs e)
        {
            teldatec.check.islogin();          
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // InitializeComponent attaches Page_Load to Load before the base page initializes.
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        ///以下方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);

        }

        #endregion
        private string ImportXlsToData(string fileName)
        {
            try
            {
                if (fileName == string.Empty)
                {
                    return "Excel文件上传失败！";
                }

                string strCon;
                // 2003版本连接字符串
                strCon = string.Empty;
                // Jet 4.0 with Excel 8.0 opens .xls workbooks, which matches the extension check
                // in UpLoadXls.
                strCon = "Provider=Microsoft.Jet.OleDb.4.0;";
                strCon += "Data Source=";
                strCon += fileName;
                strCon += ";Extended Properties=Excel 8.0;";

                OleDbConnection Conn = null;
                OleDbDataAdapter oada = null;
                DataTable dt = new DataTable();
                DataSet ds = new DataSet();

                Conn = new OleDbConnection(strCon);
                Conn.Open();
                // The schema table lists sheets and named ranges. The first row's TABLE_NAME, such
                // as Sheet1$, becomes the table that is read.
                dt = Conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dt != null && dt.Rows.Count > 0)
                {
                    dt.TableName = dt.Rows[0]["TABLE_NAME"].ToString();
                }

                string strTem = " SELECT *  FROM [" + dt.TableName + "]";
                oada = new OleDbDataAdapter(strTem, Conn);
                // The data is loaded as the DataSet's first table, which AddDatasetToOleDb reads
                // as Tables[0].
                oada.Fill(ds, "m_tableName");
                oada.Dispose();
                Conn.Close();
                Conn.Dispose();

                // 8 is the minimum column count, matching the eight cells copied from each row.
                return AddDatasetToOleDb(ds, 8);


            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Saves the posted file and returns its full path. A missing file, an empty file or a
        /// wrong extension throws an exception whose message is shown to the user.
        /// </summary>
        private string UpLoadXls(HtmlInputFile inputfile)
        {
            string filepath = string.Empty;
            string uploadDir = string.Empty;
            string fileName = string.Empty;
            string FileExt = "";
            int FileLen = 0;
            try
            {
                if (inputfile.Value != string.Empty)
                {
                    FileLen = inputfile.PostedFile.ContentLength;
                    if (FileLen == 0)
                    {
                        throw new Exception("导入的Excel文件大小为0，请检查是否正确！");
                    }
                    //获取上传的文件后缀
                    FileExt = inputfile.Value.Substring(inputfile.Value.LastIndexOf(".") + 1);
                    if (FileExt.ToLower() != "xls")
                    {
                        throw new Exception("你选择的文件格式不正确，只能导入EXCEL文件！");
                    }

                    uploadDir = Server.MapPath("~/uploadfile/");
                    // A GUID name keeps uploads from overwriting each other and ignores the
                    // client's file name. The extension keeps the client's casing.
                    fileName = System.Guid.NewGuid().ToString();
                    fileName = fileName + "." + inputfile.Value.Substring(inputfile.Value.LastIndexOf(".") + 1);
                    DirectoryInfo dir = new DirectoryInfo(uploadDir);
                    if (!dir.Exists)
                    {
                        dir.Create();
                    }

                    // Any file already at this path is removed before SaveAs writes the upload.
                    filepath = uploadDir + "\\" + fileName;
                    if (File.Exists(filepath))
                    {
                        File.Delete(filepath);
                    }

                    inputfile.PostedFile.SaveAs(filepath);
                }
                else { throw new Exception("请选择要导入的Excel文件!"); }
            }
            catch (Exception exp)
            {
                throw exp;
            }

            return filepath;
        }

        /// <summary>
        /// DBNull.ToString() gives "", so empty cells become ''. Quotes are doubled to stay inside
        /// the literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 覆盖方式插入OleDb数据库值
        /// </summary>
        /// <param name="pds">要导入的DataSet</param>
        /// <returns> string </returns>
        private string AddDatasetToOleDb(DataSet pds, int Cols)
        {
            int columsNum, rowsNum;
            int InserNum = 0;
            string Strmsg = "导入结果：";
            columsNum = pds.Tables[0].Columns.Count;
            // Fewer than Cols columns returns an error before any insert. Extra columns are
            // ignored.
            if (pds.Tables[0].Columns.Count < Cols)
            {
                Strmsg = Strmsg + "导入Excel格式错误！Excel只有" + columsNum.ToString() + "列";
                return Strmsg;
            }

            rowsNum = pds.Tables[0].Rows.Count;
            if (pds != null && rowsNum > 0)
            {

                for (int i = 0; i < pds.Tables[0].Rows.Count; i++)
                {
                    // Column 2 holds the ID card number. A row whose number already exists in
                    // zhigong is skipped rather than updated.
                    string strChek = "select * from zhigong where sfcard='" + SqlText(pds.Tables[0].Rows[i][2]) + "'";
                    DataTable dtchek = SqlHelper.dataTable(strChek);
                    if(dtchek.Rows.Count==0)
                    {
                        StringBuilder strSql = new StringBuilder();
                    strSql.Append("insert into zhigong(");
                    strSql.Append("userxm,xb,sfcard,tel,email,qq,zhuzhi,qianming,addtime");
                    strSql.Append(")");
                    strSql.Append(" values (");



                    // Cells 0–7 map in order to userxm, xb, sfcard, tel, email, qq, zhuzhi and
                    // qianming.
                    strSql.Append("'" + SqlText(pds.Tables[0].Rows[i][0]) + "',");
                    strSql.Append("'" + SqlText(pds.Tables[0].Rows[i][1]) + "',");
                    strSql.Append("'" + SqlText(pds.Tables[0].Rows[i][2]) + "',");
                    strSql.Append("'" + SqlText(pds.Tables[0].Rows[i][3]) + "',");
                    strSql.Append("'" + SqlText(pds.Tables[0].Rows[i][4]) + "',");
                    strSql.Append("'" + SqlText(pds.Tables[0].Rows[i][5]) + "',");
                    strSql.Append("'" + SqlText(pds.Tables[0].Rows[i][6]) + "',");
                    strSql.Append("'" + SqlText(pds.Tables[0].Rows[i][7])+ "',");
                    strSql.Append("'" + DateTime.Now.ToString() + "'");
                    strSql.Append(")");

                    if (SqlHelper.ExecuteUpdate(strSql.ToString()))
                    {
                        InserNum++;
                    }
                    else
                    {
                        // Notes accumulate row by row, numbering data rows from 1. With three rows
                        // and the second skipped, the result reads 导入结果：第2行跳过，导入成功2条.
                        Strmsg = Strmsg + "第" + (i + 1) + "行失败，";
                    }
                    }
                    else
                    {
                    
                    Strmsg = Strmsg + "第" + (i + 1) + "行跳过，";
                    
                    }
                }
                Strmsg = Strmsg + "导入成功" + InserNum + "条";
            }
            else
            {
                Strmsg += "导入数据为空！";
            }
            return Strmsg;
        }
        public void BtnImport_Click(object sender, EventArgs e)
        {
            string filePath = string.Empty;
            try
            {
                // Upload, import, delete, display must run in this order: the import reads the
                // saved file, which is deleted only afterwards.
                filePath = UpLoadXls(FileExcel);
                //导入Excel数据
                string ImportMsg = ImportXlsToData(filePath);
                if (filePath != string.Empty && File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                LblMessage.Text = ImportMsg;
            }
            catch (Exception exp)
            {
                // Any failure from upload or import replaces the label with just the exception
                // message.
                LblMessage.Text = exp.Message;
            }
        }
    }

}
