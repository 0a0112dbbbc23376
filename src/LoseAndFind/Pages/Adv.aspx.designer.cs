namespace LoseAndFind
{
    public partial class Adv
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorization;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor imageAClient;
        protected global::System.Web.UI.WebControls.Image imgClient;
        protected global::System.Web.UI.WebControls.Label lblCloseAdv;
        protected global::System.Web.UI.WebControls.Image imgAnimal;
        protected global::System.Web.UI.WebControls.Label lblLoseOrFind;
        protected global::System.Web.UI.WebControls.Label lblTitleAnimal;
        protected global::System.Web.UI.WebControls.Label lblDataPublicationValue;
        protected global::System.Web.UI.WebControls.Label lblAddressValue;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::System.Web.UI.WebControls.Label lblTypeValue;
        protected global::System.Web.UI.WebControls.Label lblBreedValue;
        protected global::System.Web.UI.WebControls.Label lblColorValue;
        protected global::System.Web.UI.WebControls.Label lblMaleValue;
        protected global::System.Web.UI.WebControls.Label lblIsChippingValue;
        protected global::System.Web.UI.WebControls.Label lblIsCastratedValue;
        protected global::System.Web.UI.WebControls.Label lblIsCollarValue;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCloseAndEditAd;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divBackAndDelete;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divInfoAccount;
        protected global::System.Web.UI.WebControls.Image imgAClient;
        protected global::System.Web.UI.WebControls.Label lblTitleName;
        protected global::System.Web.UI.WebControls.Label lblTypeUser;
        protected global::System.Web.UI.WebControls.Label lblDataPublicationYear;
        protected global::System.Web.UI.WebControls.Label lblPhoneNumber;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorizationFooter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl imageAClientFooter;
        protected global::System.Web.UI.WebControls.Image imgClientFooter;
    }
}
