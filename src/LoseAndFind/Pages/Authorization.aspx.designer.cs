namespace LoseAndFind
{
    public partial class Authorization
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorization;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor imageAClient;
        protected global::System.Web.UI.WebControls.TextBox loginAuth;
        protected global::System.Web.UI.WebControls.TextBox passwordAuth;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorizationFooter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl imageAClientFooter;
    }
}
