/*
 * Stateless helpers for web form input: they check and reformat numbers and dates, flag quote and
 * markup characters, hash text to hex MD5, pass text to SqlIn.Common.InputText for filtering, and
 * find a DropDownList item by value or text.
 */
using System;
using System.Text;
using System.Web.UI.WebControls;

namespace strClass
{
    /// <summary>
    /// 字符串处理类
    /// </summary>
    public class StringHelper
    {
        /// <summary>
        /// 是否为整数
        /// </summary>
        public static bool IsInteger(string s)
        {
            long n;
            // Parses as long, so digits beyond int range still count as an integer; null, empty or
            // decimal text gives false.
            return long.TryParse(s, out n);
        }

        /// <summary>
        /// 32位十六进制MD5
        /// </summary>
        public static string Get_MD5(string s)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // Null hashes as the empty string, and the 16 hash bytes become 32 lowercase hex
                // characters.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? string.Empty));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 过滤SQL字符
        /// </summary>
        public static string FilterSql(string s)
        {
            return SqlIn.Common.InputText(s ?? string.Empty);
        }

        /// <summary>
        /// 是否为日期
        /// </summary>
        public static bool IsDate(string s)
        {
            DateTime d;
            return DateTime.TryParse(s, out d);
        }

        /// <summary>
        /// 格式化为 yyyy-MM-dd，不是日期时返回空
        /// </summary>
        public static string FormatDate(string s)
        {
            DateTime d;
            // Any form that DateTime.TryParse accepts in the current culture is rewritten as
            // year-month-day, and a time part is dropped.
            return DateTime.TryParse(s, out d) ? d.ToString("yyyy-MM-dd") : "";
        }

        /// <summary>
        /// 是否含有非法字符
        /// </summary>
        public static bool VerifyString(string s)
        {
            // Null gives false; any one of the seven listed characters gives true, for example an
            // apostrophe in a name.
            return s != null && s.IndexOfAny(new char[] { '\'', '"', '<', '>', '%', ';', '\\' }) >= 0;
        }

        /// <summary>
        /// 下拉框中值或文本等于 s 的第一项的索引，没有时返回 -1
        /// </summary>
        public static int selectValue(DropDownList ddl, string s)
        {
            for (int i = 0; i < ddl.Items.Count; i++)
            {
                if (ddl.Items[i].Value == s || ddl.Items[i].Text == s)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
