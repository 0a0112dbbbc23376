namespace LoseAndFind
{
    public partial class Settings
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorization;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor imageAClient;
        protected global::System.Web.UI.WebControls.Image imgClient;
        protected global::System.Web.UI.HtmlControls.HtmlForm @set;
        protected global::System.Web.UI.WebControls.Button hiddenButton;
        protected global::System.Web.UI.WebControls.Image imgClientAccount;
        protected global::System.Web.UI.WebControls.Label lblNameAccount;
        protected global::System.Web.UI.WebControls.Label lblTypeUserAccount;
        protected global::System.Web.UI.WebControls.Label lblDataRegAccount;
        protected global::System.Web.UI.WebControls.Label lblNameSidebar;
        protected global::System.Web.UI.WebControls.TextBox tbNameSidebar;
        protected global::System.Web.UI.WebControls.ImageButton btnChangeName;
        protected global::System.Web.UI.WebControls.ImageButton btnSaveName;
        protected global::System.Web.UI.WebControls.ImageButton btnCancelName;
        protected global::System.Web.UI.WebControls.Label lblMailSidebar;
        protected global::System.Web.UI.WebControls.TextBox tbMailSidebar;
        protected global::System.Web.UI.WebControls.ImageButton btnChangeMail;
        protected global::System.Web.UI.WebControls.ImageButton btnSaveMail;
        protected global::System.Web.UI.WebControls.ImageButton btnCancelMail;
        protected global::System.Web.UI.WebControls.Label lblNumberPhone;
        protected global::System.Web.UI.WebControls.Label lblTypeUserSidebar;
        protected global::System.Web.UI.WebControls.Label lblIdSidebar;
        protected global::System.Web.UI.WebControls.Label lblDateRegSidebar;
        protected global::System.Web.UI.WebControls.FileUpload fileUploadImp;
        protected global::System.Web.UI.WebControls.Image imgClientChange;
        protected global::System.Web.UI.WebControls.Button btnSavePhotoClient;
        protected global::System.Web.UI.WebControls.Button exitAccount;
        protected global::System.Web.UI.WebControls.Button deleteAccount;
        protected global::System.Web.UI.WebControls.TextBox oldPasswordSett;
        protected global::System.Web.UI.WebControls.Label lblOldPasswordSett;
        protected global::System.Web.UI.WebControls.TextBox newPasswordSett;
        protected global::System.Web.UI.WebControls.Label lblNewPasswordSett;
        protected global::System.Web.UI.WebControls.TextBox newConfirmPasswordSett;
        protected global::System.Web.UI.WebControls.Label lblNewConfirmPasswordSett;
        protected global::System.Web.UI.WebControls.Label lblSaveOkSecuritySett;
        protected global::System.Web.UI.WebControls.Button btnChangePassword;
        protected global::System.Web.UI.WebControls.Label message;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMyAdsAttention;
        protected global::System.Web.UI.WebControls.Button btnMakeAd;
        protected global::System.Web.UI.WebControls.Repeater MyAdsRepeater;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMyArchivedAdsAttention;
        protected global::System.Web.UI.WebControls.Repeater ArchivedAdsRepeater;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAdsInLikesAttention;
        protected global::System.Web.UI.WebControls.Button btnAds;
        protected global::System.Web.UI.WebControls.Repeater AdsInLikeRepeater;
        protected global::System.Web.UI.WebControls.Label lblHelpRed;
        protected global::System.Web.UI.WebControls.TextBox tbHelp;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.Button btnHelp;
        protected global::System.Web.UI.WebControls.Label lblResultEnter;
        protected global::System.Web.UI.WebControls.Panel divCheckRegSecond;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblCorrectCode;
        protected global::System.Web.UI.WebControls.TextBox tbCode;
        protected global::System.Web.UI.WebControls.Button btnCheckMail;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorizationFooter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl imageAClientFooter;
        protected global::System.Web.UI.WebControls.Image imgClientFooter;
    }
}
