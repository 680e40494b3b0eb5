namespace KBVault.Web.Public
{
    public partial class Print
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl articleTitle;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl articleContent;
    }
}
