namespace tormelor.system
{
    public partial class smallfenleiadd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.SiteMapPath SiteMapPath1;
        protected global::System.Web.UI.WebControls.TextBox txtbianhao;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.DropDownList ddlfenlei;
        protected global::System.Web.UI.WebControls.TextBox txtsmallfenlei;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.Label labmsg;
        protected global::System.Web.UI.WebControls.HiddenField tempid;
        protected global::System.Web.UI.WebControls.HiddenField hidsmallfenlei;
    }
}
