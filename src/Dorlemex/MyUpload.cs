/*
 * Checks an uploaded file's extension and size against configurable limits, saves it under a
 * timestamp name, and returns either the saved relative path or a message text. Callers set
 * PostedFile, SavePath, Extension and FileLength, then call Upload. Each getter supplies a default
 * when its field is unset, and Upload reads the settings only through those getters.
 */
using System;
using System.IO;
using System.Web;
namespace Dorlemex
{
    //文件上传操作
    public class MyUpload
    {
        private System.Web.HttpPostedFile postedFile = null;
        private string savePath = "";
        private string extension = "";
        /// <summary>
        /// Stored in bytes, because the setter multiplies its kilobyte argument by 1024; 0 means
        /// unset.
        /// </summary>
        private int fileLength = 0;

        //文件对象
        public System.Web.HttpPostedFile PostedFile
        {
            get
            {
                return postedFile;
            }
            set
            {
                postedFile = value;
            }
        }
        //文件上传保存目录
        public string SavePath
        {
            get
            {
                // An empty string means unset. Upload appends the timestamp file name to this
                // value and passes the result to Server.MapPath.
                if (savePath != "")
                    return savePath;
                else
                    return "c:\\";
            }
            set
            {
                savePath = value;
            }
        }
        //文件最大值
        public int FileLength
        {
            get
            {
                // With nothing set, the limit is 1024 bytes, because this default skips the
                // multiplication done by the setter.
                if (fileLength != 0)
                    return fileLength;
                else
                    return 1024;
            }

            set
            {
                // The value is in kilobytes: setting 500 stores 512000, which Upload compares with
                // ContentLength in bytes.
                fileLength = value * 1024;
            }
        }
        //扩展名
        public string Extension
        {
            get
            {
                // A comma-separated list of extensions without dots, such as "jpg,gif". Upload
                // matches it exactly against the lowercased extension, so entries must be
                // lowercase to match.
                if (extension != "")
                    return extension;
                else
                    return "txt";
            }
            set
            {
                extension = value;
            }
        }

        //路径转换为文件名
        public string PathToName(string path)
        {
            // Keeps the text after the last backslash, so "C:\a\b.jpg" gives "b.jpg". With no
            // backslash, LastIndexOf gives -1 and the whole string is returned.
            int tempResult = path.LastIndexOf("\\");
            return (path.Substring(tempResult + 1, path.Length - tempResult - 1));
        }



        //保存文件方法
        public string Upload()
        {

            if (PostedFile != null) //如果选择了上传文件
                try
                {
                    string fileName = PathToName(PostedFile.FileName);
                    string fileEx = System.IO.Path.GetExtension(fileName).ToLower();//得到扩展名  
                    // A fourteen-digit local timestamp becomes the saved file's base name; the
                    // client's own name is only used for its extension.
                    String DateTimes = DateTime.Now.ToString("yyyyMMddHHmmss");
                    //处理文件
                    if (string.IsNullOrEmpty(fileEx) || Array.IndexOf(Extension.Split(','), fileEx.Substring(1).ToLower()) == -1)
                    {
                        // Reached when the name has no extension, or when its extension without
                        // the leading dot is not an exact entry of Extension.
                        return "上传文件扩展名是不允许的扩展名。只允许" + Extension + "类型文件";
                    }

                    else if (PostedFile.ContentLength > FileLength)
                        return "文件太大!";

                    else
                    {//保存
                        // The same relative string is mapped to a physical path for saving and is
                        // returned unmapped to the caller.
                        string savePathLocation = HttpContext.Current.Server.MapPath(SavePath + DateTimes + fileEx);
                        PostedFile.SaveAs(savePathLocation);
                        return SavePath + DateTimes + fileEx;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is reported as the exception message in place of a path, so
                    // callers tell a path from a message only by its content.
                    return ex.Message;
                }
            else
                return "请选择一个文件再上传!";
        }
    }
}
