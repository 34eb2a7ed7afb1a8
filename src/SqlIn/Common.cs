/*
 * Trims the text, doubles single quotes, then removes a fixed list of exact lowercase phrases in
 * turn, returning "" when the trimmed text is empty.
 */
using System;
using System.Web;

namespace SqlIn
{
    public class Common
    {
        public static string InputText(string text)
        {
            // Trim is called directly on the argument, so a null argument throws.
            text = text.Trim();
            if (string.IsNullOrEmpty(text)) return string.Empty;

            // For example, O'Brien becomes O''Brien. String.Replace here is ordinal and
            // case-sensitive.
            text = text.Replace("'", "''");
            text = text.Replace("xp_cmdshell", "");
            text = text.Replace("exec master.dbo.xp_cmdshell", "");
            text = text.Replace("net localgroup administrators", "");
            text = text.Replace("delete from", "");
            text = text.Replace("net user", "");
            text = text.Replace("/add", "");
            text = text.Replace("drop table", "");
            text = text.Replace("update", "");
            return text;
        }
    }
}
