namespace LoseAndFind
{
    public partial class Registration
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorization;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor imageAClient;
        protected global::System.Web.UI.WebControls.Image imgClient;
        protected global::System.Web.UI.HtmlControls.HtmlForm regForm;
        protected global::System.Web.UI.WebControls.Button hiddenButton;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCheckRegFirst;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblNameReg;
        protected global::System.Web.UI.WebControls.TextBox tbNameReg;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblNumberPhone;
        protected global::System.Web.UI.WebControls.TextBox tbNumberPhone;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblTypeUser;
        protected global::System.Web.UI.WebControls.DropDownList cbTypeUser;
        protected global::System.Web.UI.WebControls.Button btnReg;
        protected global::System.Web.UI.WebControls.Button btnRegHide;
        protected global::System.Web.UI.WebControls.Button btnAuth;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCheckReg;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblLoginReg;
        protected global::System.Web.UI.WebControls.TextBox loginReg;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblPasswordReg;
        protected global::System.Web.UI.WebControls.TextBox passwordReg;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblPasswordConfirmReg;
        protected global::System.Web.UI.WebControls.TextBox passwordConfirmReg;
        protected global::System.Web.UI.WebControls.Button btnR;
        protected global::System.Web.UI.WebControls.Button btnA;
        protected global::System.Web.UI.WebControls.Panel divCheckRegSecond;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblCorrectCode;
        protected global::System.Web.UI.WebControls.TextBox tbCode;
        protected global::System.Web.UI.WebControls.Button btnCheckMailGood;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulAuthorizationFooter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl imageAClientFooter;
        protected global::System.Web.UI.WebControls.Image imgClientFooter;
    }
}
