namespace LoseAndFind
{
    public partial class Ads
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm adsForm;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorization;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor imageAClient;
        protected global::System.Web.UI.WebControls.Image imgClient;
        protected global::System.Web.UI.WebControls.Repeater AdsRepeater;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorizationFooter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl imageAClientFooter;
        protected global::System.Web.UI.WebControls.Image imgClientFooter;
    }
}
