/*
 * Static helpers for the logged-in user, permissions, lookups and logging. The identity getters
 * call check.islogin and then read the "xxuser" cookie. Permission helpers look up the control
 * table by role id and menu id, and candel combines them with getqx, where 0 means super
 * administrator. Each lookup reads one column through SqlHelper.ExecuteScalar and falls back to
 * "0" or "" when the id is not an integer or no row is found. Text goes into the SQL strings
 * through sqlstr, and numeric parts must pass isid or the check before them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using teldatec;
using System.Web.SessionState;
namespace velrinor
{
    public class userclass
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string sqlstr(string s)
        {
            // null is returned unchanged, and "a'b" becomes "a''b".
            return s == null ? s : s.Replace("'", "''");
        }
        /// <summary>
        /// 是否为整数ID
        /// </summary>
        private static bool isid(string s)
        {
            // Rejects null and "" before IsInteger, so callers return their fallback value without
            // running a query.
            return !string.IsNullOrEmpty(s) && strClass.StringHelper.IsInteger(s);
        }
        /// <summary>
        /// 得到审核的字符
        /// </summary>
        /// <param name="zt"></param>
        /// <returns></returns>
        public static string strzt(string zt)
        {
            // "0", any unknown code and null all give a plain 未审核. "1" and "2" come back wrapped
            // in font tags, ready for HTML output.
            string str = "未审核";
            switch (zt)
            {
                case "0":
                    str = "未审核";
                    break;
                case "1":
                    str = "<font color=red>不通过</font>";
                    break;
                case "2":
                    str = "<font color=green>通过</font>";
                    break;
            }
            return str;
        }
        /// <summary>
        /// 得到报修处里的成字符
        /// </summary>
        /// <param name="zt"></param>
        /// <returns></returns>
        public static string strbaoxiu(string zt)
        {
            // Same shape as strzt for repair status, with unknown codes giving 未处理.
            string str = "未处理";
            switch (zt)
            {
                case "0":
                    str = "未处理";
                    break;
                case "1":
                    str = "<font color=red>处理中</font>";
                    break;
                case "2":
                    str = "<font color=green>完成</font>";
                    break;
            }
            return str;
        }
        /// <summary>
        /// 返回是否具有此菜单的查看权限
        /// </summary>
        /// <param name="jueseid"></param>
        /// <param name="menuid"></param>
        /// <returns></returns>
        public static string isview(string jueseid, string menuid)
        {
            // Returns the id of the matching control row rather than a flag, so any value other
            // than "0" means the role has a row for this menu.
            string ret = "0";
            // Both ids are concatenated into the SQL unquoted, so they must pass isid first;
            // otherwise "0" is returned without a query.
            if (!isid(jueseid) || !isid(menuid)) return ret;
            object obj = SqlHelper.ExecuteScalar("select id from control where jueseid=" + jueseid + " and menuid=" + menuid);
            if (obj != null)
            {
                ret = obj.ToString();
            }
            return ret;
        }
        /// <summary>
        /// 取出菜单的ID
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string menuid(string url)
        {
            string ret = "0";
            // Needs an exact url match, and returns "0" when no menu row has this url.
            object obj = SqlHelper.ExecuteScalar("select menuid from menu where url='" + sqlstr(url) + "'");
            if (obj != null)
            {
                ret = obj.ToString();
            }
            return ret;
        }
        /// <summary>
        /// 返回是否具有此菜单的添加权限
        /// </summary>
        /// <param name="jueseid"></param>
        /// <param name="menuid"></param>
        /// <returns></returns>
        public static string isadd(string jueseid, string menuid)
        {
            // Returns the isadd column as text, or "0" when an id is not an integer or no row
            // matches. isedit and isdel below follow the same pattern for the edit and del
            // columns.
            string ret = "0";
            if (!isid(jueseid) || !isid(menuid)) return ret;
            object obj = SqlHelper.ExecuteScalar("select isadd from control where jueseid=" + jueseid + " and menuid=" + menuid);
            if (obj != null)
            {
                ret = obj.ToString();
            }
            return ret;
        }
        /// <summary>
        /// 返回是否具有此菜单的修改权限
        /// </summary>
        /// <param name="jueseid"></param>
        /// <param name="menuid"></param>
        /// <returns></returns>
        public static string isedit(string jueseid, string menuid)
        {
            string ret = "0";
            if (!isid(jueseid) || !isid(menuid)) return ret;
            object obj = SqlHelper.ExecuteScalar("select [edit] from control where jueseid=" + jueseid + " and menuid=" + menuid);
            if (obj != null)
            {
                ret = obj.ToString();
            }
            return ret;
        }
        /// <summary>
        /// 返回是否具有此菜单的删除权限
        /// </summary>
        /// <param name="jueseid"></param>
        /// <param name="menuid"></param>
        /// <returns></returns>
        public static string isdel(string jueseid, string menuid)
        {
            string ret = "0";
            if (!isid(jueseid) || !isid(menuid)) return ret;
            object obj = SqlHelper.ExecuteScalar("select del from control where jueseid=" + jueseid + " and menuid=" + menuid);
            if (obj != null)
            {
                ret = obj.ToString();
            }
            return ret;
        }
        /// <summary>
        /// 当前用户能否删除此菜单页的记录：超级管理员，或角色有此菜单的删除权限
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool candel(string url)
        {
            // When getqx() returns 0, the check stops there and isdel is never queried. Otherwise
            // the cookie's role and url's menu id must have del equal to "1". An unknown url gives
            // menu id "0", which is still queried.
            return getqx() == 0 || isdel(getjueseid(), menuid(url)) == "1";
        }
        /// <summary>
        /// 绑定下拉
        /// </summary>
        /// <param name="ddl"></param>
        public static void bindddl(string zd, DropDownList ddl)
        {
            // Splits the named config column on '|' into items whose text and value are the same:
            // "A|B|C" adds three items. The list is not cleared first, so a second call adds
            // duplicates. zd becomes the column expression.
            object obj = SqlHelper.ExecuteScalar("select " + zd + " from config");
            if (obj != null)
            {
                string str = obj.ToString();
                string[] sttr = str.Split('|');
                for (int i = 0; i < sttr.Length; i++)
                {
                    ddl.Items.Add(new ListItem(sttr[i].ToString(), sttr[i].ToString()));
                }
            }
        }
        /// <summary>
        /// 取出分享字符串
        /// </summary>
        /// <param name="lcid"></param>
        /// <returns></returns>
        public static string getfenxiang(string lcid)
        {

            string str = "";
            // Returns "" rather than "0" when lcid is not an integer or no liucheng row matches.
            if (!isid(lcid)) return str;
            object obj = SqlHelper.ExecuteScalar("select fenxiang from liucheng where id=" + lcid);
            if (obj != null)
            {
                str = obj.ToString();
            }
            return str;
        }
        /// <summary>
        /// 取得物资申购流程ID
        /// </summary>
        /// <returns></returns>
        public static string getwuziliucheng()
        {
            string str = "0";
            // Gets the flow name from config through check.getseting, then finds the liucheng row
            // with that name and qishi=1. Returns "0" when there is none. The next two methods
            // repeat this for other config columns.
            object obj = SqlHelper.ExecuteScalar("select id from liucheng where liucheng='" + sqlstr(check.getseting("wuzishengou")) + "' and qishi=1");
            if (obj != null)
            {
                str = obj.ToString();
            }
            return str;
        }
        /// <summary>
        /// 取得设备申购ID
        /// </summary>
        /// <returns></returns>
        public static string getshebeiliucheng()
        {
            string str = "0";
            object obj = SqlHelper.ExecuteScalar("select id from liucheng where liucheng='" + sqlstr(check.getseting("shebeishengou")) + "' and qishi=1");
            if (obj != null)
            {
                str = obj.ToString();
            }
            return str;
        }
        /// <summary>
        /// 取得物品报废流程ID
        /// </summary>
        /// <returns></returns>
        public static string getbaofeiliucheng()
        {
            string str = "0";
            object obj = SqlHelper.ExecuteScalar("select id from liucheng where liucheng='" + sqlstr(check.getseting("wupinbaofei")) + "' and qishi=1");
            if (obj != null)
            {
                str = obj.ToString();
            }
            return str;
        }
        /// <summary>
        /// 得到角色的权限菜单ID集合
        /// </summary>
        /// <param name="jueseid"></param>
        /// <returns></returns>
        public static string getmenuids(string jueseid)
        {
            // Returns juese.menu as stored. Its "0" fallback differs from the "" fallback of the
            // getters below.
            string str = "0";
            if (!isid(jueseid)) return str;
            object obj = SqlHelper.ExecuteScalar("select menu from juese where id=" + jueseid);
            if (obj != null)
            {
                str = obj.ToString();
            }
            return str;
        }
        /// <summary>
        /// 根据，userid得用户姓名
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>

        public static string getuserxm(string userid)
        {
            string str = "";
            // Returns "" when userid is empty, not an integer, or has no manage row. gettel,
            // getbumen and getqianzi follow the same pattern for their columns.
            if (userid != "" && strClass.StringHelper.IsInteger(userid))
            {
                object obj = SqlHelper.ExecuteScalar("select userxm from manage where id=" + userid);
                if (obj != null)
                {
                    str = obj.ToString();
                }

            }
            return str;
        }
        /// <summary>
        /// 得到用户的部门
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public static string getbumen(string userid)
        {
            string str = "";
            if (userid != "" && strClass.StringHelper.IsInteger(userid))
            {
                object obj = SqlHelper.ExecuteScalar("select bumen from manage where id=" + userid);
                if (obj != null)
                {
                    str = obj.ToString();
                }

            }
            return str;
        }
        /// <summary>
        /// 根据，userid得用户电话
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>

        public static string gettel(string userid)
        {
            string str = "";
            if (userid != "" && strClass.StringHelper.IsInteger(userid))
            {
                object obj = SqlHelper.ExecuteScalar("select tel from manage where id=" + userid);
                if (obj != null)
                {
                    str = obj.ToString();
                }

            }
            return str;
        }
        /// <summary>
        /// 得到物品名
        /// </summary>
        /// <param name="wupinid"></param>
        /// <returns></returns>
        public static string getwupin(string wupinid)
        {
            string str = "";
            if (wupinid != "" && strClass.StringHelper.IsInteger(wupinid))
            {
                // getguige, getdanwei and gettiaoma repeat this lookup on the wupin table for
                // other columns.
                object obj = SqlHelper.ExecuteScalar("select wupin from wupin where id=" + wupinid);
                if (obj != null)
                {
                    str = obj.ToString();
                }

            }
            return str;
        }
        /// <summary>
        /// 得到规格
        /// </summary>
        /// <param name="wupinid"></param>
        /// <returns></returns>
        public static string getguige(string wupinid)
        {
            string str = "";
            if (wupinid != "" && strClass.StringHelper.IsInteger(wupinid))
            {
                object obj = SqlHelper.ExecuteScalar("select guige from wupin where id=" + wupinid);
                if (obj != null)
                {
                    str = obj.ToString();
                }

            }
            return str;
        }
        /// <summary>
        /// 得到单位
        /// </summary>
        /// <param name="wupinid"></param>
        /// <returns></returns>
        public static string getdanwei(string wupinid)
        {
            string str = "";
            if (wupinid != "" && strClass.StringHelper.IsInteger(wupinid))
            {
                object obj = SqlHelper.ExecuteScalar("select danwei from wupin where id=" + wupinid);
                if (obj != null)
                {
                    str = obj.ToString();
                }

            }
            return str;
        }
        /// <summary>
        /// 得到条码
        /// </summary>
        /// <param name="wupinid"></param>
        /// <returns></returns>
        public static string gettiaoma(string wupinid)
        {
            string str = "";
            if (wupinid != "" && strClass.StringHelper.IsInteger(wupinid))
            {
                object obj = SqlHelper.ExecuteScalar("select tiaoma from wupin where id=" + wupinid);
                if (obj != null)
                {
                    str = obj.ToString();
                }

            }
            return str;
        }
        /// <summary>
        /// 得到签字照片
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public static string getqianzi(string userid)
        {
            string str = "";
            if (userid != "" && strClass.StringHelper.IsInteger(userid))
            {
                object obj = SqlHelper.ExecuteScalar("select qianming from manage where id=" + userid);
                if (obj != null)
                {
                    str = obj.ToString();
                }

            }
            return str;
        }
        /// <summary>
        /// 用cookies取出名称
        /// </summary>
        /// <returns></returns>
        public static string getxm()
        {
            // islogin runs first, so a missing cookie ends the response before the indexer below
            // is read. The name is returned URL-encoded; a space, for example, becomes "+".
            check.islogin();
            if (HttpContext.Current.Request.Cookies["xxuser"]["xm"] != null)
            {
                return HttpContext.Current.Server.UrlEncode(HttpContext.Current.Request.Cookies["xxuser"]["xm"].ToString());
            }
            else return "未知";

        }
        /// <summary>
        /// 用cookies取出当前登录用户的ID
        /// </summary>
        /// <returns></returns>
        public static string getuserid()
        {
            check.islogin();
            // islogin does not require an id value, so this falls back to "0" when the cookie has
            // none.
            if( HttpContext.Current.Request.Cookies["xxuser"]["id"]!= null)
            {
                return HttpContext.Current.Request.Cookies["xxuser"]["id"].ToString();
            }
            else
                return "0";
        }
        /// <summary>
        /// 取出CookiesJUESEid
        /// </summary>
        /// <returns></returns>
        public static string getjueseid()
        {
            check.islogin();
            if(HttpContext.Current.Request.Cookies["xxuser"]["jueseid"]!=null)
            {

                return HttpContext.Current.Request.Cookies["xxuser"]["jueseid"].ToString();
            }
            else 
                return "0";
        }
        /// <summary>
        /// 根据，卡号，得到学生ID
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        public static string getidbycard(string card)
        {
            // Looks a student up by exact card text with quotes doubled. Returns "0" when there is
            // no match.
            string str = "0";
            object obj = SqlHelper.ExecuteScalar("select id from student where card='" + sqlstr(card) + "'");
            if (obj != null)
            {
                str = obj.ToString();
            }
            return str;
        }
        /// <summary>
        /// 得到权限
        /// </summary>
        /// <returns></returns>
        public static byte getqx()
        {
            // qx starts at 0, the value that candel treats as super administrator.
            check.islogin();
            byte qx = 0;
            if(HttpContext.Current.Request.Cookies["xxuser"] != null)
            {
                // Role ids are compared as quoted text. The role's quanxian is converted with
                // Convert.ToByte, so it must fit in 0–255.
                string jueseid = HttpContext.Current.Request.Cookies["xxuser"]["jueseid"].ToString();
                object obj = SqlHelper.ExecuteScalar("select quanxian from juese where id='" + sqlstr(jueseid) + "'");
                if (obj != null)
                {
                    qx = System.Convert.ToByte(obj);
                }
                else
                {
                    // A missing role row gives 1, so that user is not treated as a super
                    // administrator.
                    qx = 1;//角色已删除，不是超级管理员
                }
            }
            return qx;
        }
        #region 记入日志
        /// <summary>
        /// shijian is written in its default culture-dependent string form and quoted. doing must
        /// be an integer string, or 0 is stored.
        /// </summary>
        public static void loginoutlog(long userid, DateTime shijian, string doing, string ip)
        {
            //插入上下班登录记录
            SqlHelper.ExecuteSql("insert into inoutdiary(userid,shijian,ip,doing)values(" + userid + ",'" + shijian + "','" + sqlstr(ip) + "'," + (isid(doing) ? doing : "0") + ")");
        }
        /// <summary>
        /// 操作系统日志
        /// </summary>
        /// <param name="userxm">名称</param>
        /// <param name="adminid">id</param>
        /// <param name="caozuo">操作的内容</param>
        public static void caozuolog(string userxm, string adminid, string caozuo, string shijian, string ip)
        {
            // adminid falls back to 0 when it is not an integer. Here shijian is already a string
            // and only has its quotes doubled.
            SqlHelper.ExecuteSql("insert into sysdiary(duixiang,adminid,shijian,ip,caozuo)values('" + sqlstr(userxm) + "'," + (isid(adminid) ? adminid : "0") + ",'" + sqlstr(shijian) + "','" + sqlstr(ip) + "','" + sqlstr(caozuo) + "')");
        }
        #endregion
    }
}
