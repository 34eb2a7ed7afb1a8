namespace tormelor.system
{
    public partial class dangan
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.SiteMapPath SiteMapPath1;
        protected global::System.Web.UI.WebControls.CheckBox CheckBox2;
        protected global::System.Web.UI.WebControls.LinkButton lbadd;
        protected global::System.Web.UI.WebControls.LinkButton LinkButton1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox txtdangan;
        protected global::System.Web.UI.WebControls.DropDownList ddlbianhao;
        protected global::System.Web.UI.WebControls.DropDownList ddlfenlei;
        protected global::System.Web.UI.WebControls.DropDownList ddlsmallfenlei;
        protected global::System.Web.UI.WebControls.DropDownList ddllb;
        protected global::System.Web.UI.WebControls.DropDownList ddlangui;
        protected global::System.Web.UI.WebControls.DropDownList ddlguishi;
        protected global::System.Web.UI.WebControls.TextBox txtshijian1;
        protected global::System.Web.UI.WebControls.TextBox txtshijian2;
        protected global::System.Web.UI.WebControls.DropDownList ddluserxm;
        protected global::System.Web.UI.WebControls.DropDownList ddlzhigong;
        protected global::System.Web.UI.WebControls.Button ButtonSel;
        protected global::System.Web.UI.UpdateProgress UpdateProgress1;
        protected global::System.Web.UI.WebControls.GridView gdv;
        protected global::xiaoqu.fenye fenye1;
    }
}
