namespace tormelor
{
    public partial class top
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
