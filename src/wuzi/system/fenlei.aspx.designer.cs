namespace wuzi.system
{
    public partial class fenlei
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.SiteMapPath SiteMapPath1;
        protected global::System.Web.UI.WebControls.CheckBox CheckBox2;
        protected global::System.Web.UI.WebControls.LinkButton lbadd;
        protected global::System.Web.UI.WebControls.LinkButton lbdel;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.GridView gdv;
        protected global::xiaoqu.fenye fenye1;
    }
}
