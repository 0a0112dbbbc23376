/*
 * Builds the public ad list page. Page_Load finds the signed-in user from the forms identity name
 * and shares it, and later its client, with Helper. It switches the header, and on mobile the
 * footer, between sign-in links and the account picture, then binds the repeater to ads with
 * status 1. During that bind AdsRepeater_ItemDataBound runs once for each ad, placing the ad in
 * Helper before calling Helper's image methods.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using LoseAndFind.Classes.Model;
using LoseAndFind.Classes.NewModel;
using LoseAndFind.Pages;

namespace LoseAndFind
{
    public partial class Ads : System.Web.UI.Page
    {
        public User currentUser;
        private string userEmail;

        protected void Page_Load(object sender, EventArgs e)
        {
            userEmail = HttpContext.Current.User.Identity.Name; // получаем email из куки
            currentUser = UserManager.GetUserByLogin(userEmail);
            // Set before DataBind, because the heart images for favourites are produced during
            // binding.
            Helper.currentUser = currentUser; // для сердечек избранного

            HttpBrowserCapabilities browser = HttpContext.Current.Request.Browser;
            if (browser.IsMobileDevice) // мобильная версия
            {
                Page.Items["DeviceType"] = "mobile";
                // The footer controls are set only in the mobile branch.
                ulAuthorizationFooter.Visible = currentUser == null;
                imageAClientFooter.Visible = currentUser != null;
            }
            else Page.Items["DeviceType"] = "desktop"; // для обычной версии

            if (currentUser != null)
            {
                ulAuthorization.Visible = false;
                imageAClient.Visible = true;
                // Helper.client is set before the picture download that follows, and
                // Helper.imagePath is read only after that call.
                Helper.client = ClientManager.GetClientById(currentUser.id);
                Helper.DownloadImageClientWhite(Server);
                imgClient.ImageUrl = Helper.imagePath; // для пользователей с иконкой в правом верхнем
                imgClientFooter.ImageUrl = Helper.imagePath;
            }
            else
            {
                ulAuthorization.Visible = true;
                imageAClient.Visible = false;
            }

            // Status 1 is the one AdsTests treats as published; its ads with status 2 must not
            // appear.
            AdsRepeater.DataSource = AdManager.GetAdsByStatus(1);
            AdsRepeater.DataBind();
        }

        protected void AdsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // The image calls below take no ad argument, so Helper.ad must hold this item's ad
            // before they run.
            Helper.ad = (Ad)e.Item.DataItem;

            Image imgAnimal = (Image)e.Item.FindControl("imgAnimal");
            imgAnimal.ImageUrl = Helper.DownloadImageAnimal(Server);

            System.Web.UI.HtmlControls.HtmlButton button = (System.Web.UI.HtmlControls.HtmlButton)e.Item.FindControl("btnAddInLikes");
            // Only "url" is prefixed here, so the returned value has to carry its own parentheses.
            button.Style["background-image"] = "url" + Helper.DownloadImageHeart();
            button.Attributes["data-adid"] = Helper.ad.id.ToString();
        }

        protected void LinkButtonAd_Click(object sender, EventArgs e)
        {
            Helper.pressButton = false;
            Response.Redirect("~/Pages/MakeAd");
        }
    }
}
