/*
 * Backs the account settings page and the client-script calls it exposes. Page_Load finds the
 * signed-in user by the forms identity name. With no user, it records a known section URL as the
 * return page and redirects to authorization. Otherwise it fills the profile labels and avatar and
 * binds three ad repeaters: liked, status 1 and status 2. The static WebMethods reload the user on
 * every call and share state through static Helper fields. Helper.client has to be set before the
 * image helpers run, and their result is read back from Helper.imagePath. btnSaveMail_Click stores
 * the confirmation code and address in Helper before btnCheckMail_Click checks them.
 */
using LoseAndFind.Classes;
using LoseAndFind.Classes.Model;
using LoseAndFind.Classes.NewModel;
using LoseAndFind.Pages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LoseAndFind
{
    public partial class Settings : System.Web.UI.Page
    {
        /// <summary>
        /// Reassigned from the identity name in Page_Load and again in each postback handler that
        /// needs it.
        /// </summary>
        public User currentUser;
        public List<AdInLikes> adsInLikes;
        /// <summary>
        /// Holds the like record for the item currently being bound in
        /// AdsInLikeRepeater_ItemDataBound; each item overwrites it.
        /// </summary>
        public AdInLikes adInLikes;
        public Client client;
        private string userEmail;
        /// <summary>
        /// Reused in turn for the liked, status 1 and status 2 lists in Page_Load.
        /// </summary>
        List<Ad> ads = new List<Ad>();

        protected void Page_Load(object sender, EventArgs e)
        {
            HttpBrowserCapabilities browser = Request.Browser;


            // The mobile branch only sets up the footer account block; the user is looked up again
            // below for every device type.
            if (browser.IsMobileDevice)
            {
                // Per-request marker in Page.Items, so it lasts only for this request.
                Page.Items["DeviceType"] = "mobile";

                userEmail = HttpContext.Current.User.Identity.Name;
                currentUser = UserManager.GetUserByLogin(userEmail);

                if (currentUser != null)
                {
                    ulAuthorizationFooter.Visible = false;
                    imageAClientFooter.Visible = true;

                    // Helper.client must be set before DownloadImageClientWhite, and the footer
                    // image URL is then taken from Helper.imagePath.
                    Helper.client = ClientManager.GetClientById(currentUser.id);
                    Helper.DownloadImageClientWhite(Server);
                    imgClientFooter.ImageUrl = Helper.imagePath;
                }
                else
                {
                    ulAuthorizationFooter.Visible = true;
                    imageAClientFooter.Visible = false;
                }
            }
            else
            {
                Page.Items["DeviceType"] = "desktop";
            }


            userEmail = HttpContext.Current.User.Identity.Name;
            currentUser = UserManager.GetUserByLogin(userEmail);



            // An anonymous visitor never reaches the profile code below. The return page is
            // recorded only for the exact absolute URLs listed; any other URL, such as an extra
            // query parameter or another section, leaves Helper.valueOfPage as it was.
            if (currentUser == null)
            {
                string url = HttpContext.Current.Request.Url.AbsoluteUri;
                switch (url)
                {
                    case "https://m.petboard.example/Pages/Settings.aspx?section=divBells":
                    case "https://petboard.example/Pages/Settings.aspx?section=divBells":
                        Helper.valueOfPage = "~/Pages/Settings.aspx?section=divBells";
                        break;

                    case "https://m.petboard.example/Pages/Settings.aspx?section=divMyAds":
                    case "https://petboard.example/Pages/Settings.aspx?section=divMyAds":
                        Helper.valueOfPage = "~/Pages/Settings.aspx?section=divMyAds";
                        break;

                    case "https://m.petboard.example/Pages/Settings.aspx?section=divMessages":
                    case "https://petboard.example/Pages/Settings.aspx?section=divMessages":
                        Helper.valueOfPage = "~/Pages/Settings.aspx?section=divMessages";
                        break;

                    case "https://m.petboard.example/Pages/Settings.aspx?section=divSecurity":
                    case "https://petboard.example/Pages/Settings.aspx?section=divSecurity":
                        Helper.valueOfPage = "~/Pages/Settings.aspx?section=divSecurity";
                        break;

                    case "https://m.petboard.example/Pages/Settings.aspx?section=divAdsInLikes":
                    case "https://petboard.example/Pages/Settings.aspx?section=divAdsInLikes":
                        Helper.valueOfPage = "~/Pages/Settings.aspx?section=divAdsInLikes";
                        break;

                }
                Response.Redirect("~/Pages/Authorization");
                // Keeps the rest of Page_Load from running with a null currentUser.
                return;
            }



            Helper.client = ClientManager.GetClientById(currentUser.id);
            Helper.DownloadImageClientWhite(Server);
            // The header avatar uses the white variant. The next call replaces Helper.imagePath
            // with the black variant, which the account and change-photo images use.
            imgClient.ImageUrl = Helper.imagePath;


            Helper.DownloadImageClientBlack(Server);
            ulAuthorization.Visible = false;
            imageAClient.Visible = true;
            imgClientAccount.ImageUrl = Helper.imagePath;
            lblNameAccount.Text = currentUser.client.name;
            lblTypeUserAccount.Text = currentUser.client.typeUser.title;
            // "d MMMM yyyy" in ru-RU gives the day without a leading zero, the genitive month name
            // and a four-digit year.
            lblDataRegAccount.Text = "Аккаунт с " + FormatPublishDateToYear(currentUser.client.dateRegistration);


            lblNameSidebar.Text = currentUser.client.name;
            lblMailSidebar.Text = currentUser.login;
            lblTypeUserSidebar.Text = currentUser.client.typeUser.title;
            lblIdSidebar.Text = "Номер профиля: " + currentUser.client.id;
            lblDateRegSidebar.Text = "Аккаунт с " + FormatPublishDateToYear(currentUser.client.dateRegistration);
            lblNumberPhone.Text = currentUser.client.numberPhone;

            imgClientChange.ImageUrl = Helper.imagePath;


            // An empty list shows the notice block with display:flex. Otherwise the notice is
            // hidden and DataBind raises AdsInLikeRepeater_ItemDataBound once per ad.
            ads = AdManager.GetAdsInLikesByUserId(currentUser.id);

            if (ads.Count == 0)
            {
                divAdsInLikesAttention.Style.Add("display", "flex");
            }
            else
            {
                divAdsInLikesAttention.Style.Add("display", "none");
                AdsInLikeRepeater.DataSource = ads;
                AdsInLikeRepeater.DataBind();
            }

            // The second argument picks the ad group: 1 feeds MyAdsRepeater and 2 feeds
            // ArchivedAdsRepeater, each with its own empty-list notice.
            ads = AdManager.GetAdsByUserId(currentUser.id, 1);
            if (ads.Count == 0)
            {
                divMyAdsAttention.Style.Add("display", "flex");
            }
            else
            {
                divMyAdsAttention.Style.Add("display", "none");
                MyAdsRepeater.DataSource = ads;
                MyAdsRepeater.DataBind();
            }

            ads = AdManager.GetAdsByUserId(currentUser.id, 2);
            if (ads.Count == 0)
            {
                divMyArchivedAdsAttention.Style.Add("display", "flex");
            }
            else
            {
                divMyArchivedAdsAttention.Style.Add("display", "none");
                ArchivedAdsRepeater.DataSource = ads;
                ArchivedAdsRepeater.DataBind();
            }
        }

        //Проверка пароля
        public static bool CheckChangePassword(string oldPassword, string newPassword)
        {
            string userEmail = HttpContext.Current.User.Identity.Name;
            User currentUser = UserManager.GetUserByLogin(userEmail);

            // Returns true only when the stored login together with the given old password matches
            // a user; newPassword plays no part here.
            User user = UserManager.GetUserByLoginAndPassword(currentUser.login, oldPassword);
            if (user == null)
            {
                return false;
            }
            return true;

        }

        //Смена пароля
        [WebMethod]
        public static bool ChangePassword(string oldPassword, string newPassword)
        {
            string userEmail = HttpContext.Current.User.Identity.Name;
            User currentUser = UserManager.GetUserByLogin(userEmail);


            // The old password is verified before anything is written; a mismatch returns false
            // with no update.
            if (!CheckChangePassword(oldPassword, newPassword))
            {
                return false;
            }

            currentUser = UserManager.GetUserByLogin(currentUser.login);
            currentUser.password = newPassword;
            // A failure in the update is written to the console and reported to the caller as
            // false instead of being thrown.
            try
            {
                UserManager.UpdateUserPassword(currentUser.id, currentUser.password);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Произошла ошибка: " + ex.Message);
                return false;
            }
        }

        //Перевод даты в формат "1 января 2024"
        public static string FormatPublishDateToYear(DateTime publishDateTime)
        {
            CultureInfo russianCulture = new CultureInfo("ru-RU");

            return publishDateTime.ToString("d MMMM yyyy", russianCulture);
        }

        //Перевод даты в формат "Сегодня, 15:47"
        public static string FormatPublishDateToMinute(DateTime publishDateTime)
        {
            // Compares by calendar day against DateTime.Now. If the time is today at 15:47, the
            // result is "Сегодня, 15:47". Yesterday gives "Вчера, 15:47". Another day this year
            // gives a zero-padded day, the month name and the time. An earlier year gives only the
            // date with "года" and no time.
            CultureInfo russianCulture = new CultureInfo("ru-RU");
            DateTime currentTime = DateTime.Now;
            DateTime today = currentTime.Date;
            DateTime yesterday = currentTime.Date.AddDays(-1);

            string timeFormat = "HH:mm";

            if (publishDateTime.Date == today)
            {
                return "Сегодня, " + publishDateTime.ToString(timeFormat);
            }
            else if (publishDateTime.Date == yesterday)
            {
                return "Вчера, " + publishDateTime.ToString(timeFormat);
            }
            else if (publishDateTime.Year == currentTime.Year)
            {
                return publishDateTime.ToString("dd MMMM", russianCulture) + ", " + publishDateTime.ToString(timeFormat);
            }
            else
            {
                return publishDateTime.ToString("dd MMMM yyyy года", russianCulture);
            }

        }

        /// <summary>
        /// Returns the stored name so the client script can show it when editing starts.
        /// </summary>
        [WebMethod]
        public static string btnChangeName_Click()
        {
            string userEmail = HttpContext.Current.User.Identity.Name;
            User currentUser = UserManager.GetUserByLogin(userEmail);
            return currentUser.client.name;
        }

        /// <summary>
        /// Returns the stored login, which is the email shown in the sidebar.
        /// </summary>
        [WebMethod]
        public static string btnChangeMail_Click()
        {
            string userEmail = HttpContext.Current.User.Identity.Name;
            User currentUser = UserManager.GetUserByLogin(userEmail);
            return currentUser.login;
        }

        [WebMethod]
        public static bool btnSaveName_Click(string tbNameSidebar)
        {
            string userEmail = HttpContext.Current.User.Identity.Name;
            User currentUser = UserManager.GetUserByLogin(userEmail);

            // An empty name is rejected before anything is saved.
            if (tbNameSidebar.Length < 1)
            {
                return false;
            }
            currentUser.client.name = tbNameSidebar;
            UserManager.UpdateClientName(currentUser.id, currentUser.client.name);
            return true;
        }

        /// <summary>
        /// Although the session is enabled, the code and target address are kept in static Helper
        /// fields rather than in Session.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static bool btnSaveMail_Click(string tbMailSidebar)
        {
            if (tbMailSidebar.Length < 1)
            {
                return false;
            }
            try
            {
                using SmtpClient smtpClient = new SmtpClient();

                // Six random bytes become six decimal digits, one per byte as '0' + b % 10. For
                // example, byte 47 gives '7' and byte 250 gives '0'.
                using (var random = RandomNumberGenerator.Create())
                {
                    byte[] codeBytes = new byte[6];
                    random.GetBytes(codeBytes);
                    Helper.randomCode = new string(codeBytes.Select(b => (char)('0' + b % 10)).ToArray());
                    // The code and address are stored before sending. A failed send therefore
                    // still replaces any earlier code.
                    Helper.codeMail = tbMailSidebar;
                }

                smtpClient.UseDefaultCredentials = false; // Mono не поддерживает true; учётные данные задаются ниже
                smtpClient.EnableSsl = true;
                NetworkCredential credential = new NetworkCredential("noreply@mailbox.example", "SMTP_PASSWORD");
                smtpClient.Credentials = credential;
                MailAddress from = new MailAddress("noreply@mailbox.example", "Lose and Find");
                // A malformed address makes the MailAddress constructor throw, and the catch below
                // turns that into false.
                MailAddress to = new MailAddress(tbMailSidebar, "");
                using MailMessage message = new MailMessage(from, to);

                MailAddress replyTo = new MailAddress("noreply@mailbox.example");
                message.ReplyToList.Add(replyTo);

                message.Subject = "Подтверждение почты";
                message.SubjectEncoding = System.Text.Encoding.UTF8;
                // The body is HTML, so the code is shown in bold.
                message.Body = "Код подтверждения: <b>" + Helper.randomCode.ToUpper() + "</b>";
                message.BodyEncoding = System.Text.Encoding.UTF8;
                message.IsBodyHtml = true;
                smtpClient.Send(message);
                return true;

            }
            catch
            {
                return false;
            }
        }

        [WebMethod(EnableSession = true)]
        public static bool btnCheckMail_Click(string tbMailSidebar, string tbCode)
        {
            string userEmail = HttpContext.Current.User.Identity.Name;
            User currentUser = UserManager.GetUserByLogin(userEmail);
            // The login changes only when Helper.IsCodeFor accepts this address and code pair;
            // otherwise nothing is saved.
            if (!Helper.IsCodeFor(tbMailSidebar, tbCode))
            {
                return false;
            }

            currentUser.login = tbMailSidebar;

            UserManager.UpdateUserLogin(currentUser.id, currentUser.login);
            return true;
        }

        /// <summary>
        /// Page_Load runs before this postback handler, so Helper.client and the other Helper
        /// fields are already set for the current user.
        /// </summary>
        protected void imgClientChange_Click(object sender, EventArgs e)
        {
            string userEmail = HttpContext.Current.User.Identity.Name;
            currentUser = UserManager.GetUserByLogin(userEmail);

            // The avatar is saved into a folder under Resources/Clients named by the client's
            // image value.
            var path = Server.MapPath("~/Resources/Clients/") + currentUser.client.image;

            // The old avatar is deleted only when a file was posted and Helper.IsImage accepts its
            // name.
            if (fileUploadImp.HasFile && Helper.IsImage(fileUploadImp.FileName))
            {
                Helper.DeleteImageClient(Server);

                // The new name is a GUID plus the original extension, so "photo.PNG" becomes
                // "<guid>.PNG".
                var fileName = Guid.NewGuid().ToString();
                var extension = Path.GetExtension(fileUploadImp.FileName);
                var fileNameWithExtension = fileName + extension;
                fileUploadImp.PostedFile.SaveAs(Path.Combine(path, fileNameWithExtension)); // в Mono нет PostedFiles; файл один
                // Reloads the black variant so all three avatar controls show the new file within
                // the same response.
                Helper.DownloadImageClientBlack(Server);
                imgClient.ImageUrl = Helper.imagePath;
                imgClientAccount.ImageUrl = Helper.imagePath;
                imgClientChange.ImageUrl = Helper.imagePath;
            }
        }

        /// <summary>
        /// Toggles a like. It returns true when a like was just added, and false when one was
        /// removed or no user is signed in.
        /// </summary>
        [WebMethod]
        public static bool btnAddInLikes_Click(int adId)
        {
            string userEmail = HttpContext.Current.User.Identity.Name;
            User currentUser = UserManager.GetUserByLogin(userEmail);

            if (currentUser == null)
            {
                return false;
            }

            AdInLikes adInLikes = AdInLikesManager.GetAdInLikesById(currentUser.id, adId);

            if (adInLikes == null)
            {
                adInLikes = new AdInLikes();

                adInLikes.idClient = currentUser.id;
                adInLikes.idAd = adId;
                AdInLikesManager.SaveAdInLikes(adInLikes.idClient, adInLikes.idAd);
                return true;
            }
            else
            {
                AdInLikesManager.RemoveAdInLikes(adInLikes.idClient, adInLikes.idAd);
                return false;
            }
        }

        /// <summary>
        /// Runs once per liked ad during DataBind.
        /// </summary>
        protected void AdsInLikeRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            string userEmail = HttpContext.Current.User.Identity.Name;
            currentUser = UserManager.GetUserByLogin(userEmail);



            Image imgAnimal = (Image)e.Item.FindControl("imgAnimal");
            Ad ad = (Ad)e.Item.DataItem;


            // Looks up the like record for this user and ad; it decides the heart icon below.
            adInLikes = AdInLikesManager.GetAdInLikesById(currentUser.id, ad.id);


            // Each ad's pictures sit in a folder named by ad.image. The first file from
            // Directory.GetFiles is shown, and a missing folder falls back to a placeholder
            // picture.
            var pathAnimal = Server.MapPath("~/Resources/Animals/" + ad.image);
            if (Directory.Exists(pathAnimal))
            {
                string[] imageFiles = Directory.GetFiles(pathAnimal);
                string firstImageFile = imageFiles[0];
                imgAnimal.ImageUrl = "/Resources/Animals/" + ad.image + "/" + Path.GetFileName(firstImageFile);
            }
            else
            {
                imgAnimal.ImageUrl = "/Resources/picture.png";
            }

            Button button = (Button)e.Item.FindControl("btnAddInLikes");
            // The filled heart is set only when a record exists with a nonzero client and record
            // id; otherwise the button keeps its markup style.
            if (adInLikes != null && adInLikes.idClient != 0 && adInLikes.id != 0)
            {
                button.Style["background-image"] = "url('/Resources/heartFull-active.svg')";
            }
            // The ad id is exposed as data-adid so the client script can send it to
            // btnAddInLikes_Click.
            button.Attributes["data-adid"] = ad.id.ToString();

        }

        /// <summary>
        /// Same picture selection as the liked list, without the heart button.
        /// </summary>
        protected void MyAdsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {


            Image imgAnimal = (Image)e.Item.FindControl("imgAnimal");
            Ad ad = (Ad)e.Item.DataItem;

            var pathAnimal = Server.MapPath("~/Resources/Animals/" + ad.image);
            if (Directory.Exists(pathAnimal))
            {
                string[] imageFiles = Directory.GetFiles(pathAnimal);
                string firstImageFile = imageFiles[0];
                imgAnimal.ImageUrl = "/Resources/Animals/" + ad.image + "/" + Path.GetFileName(firstImageFile);
            }
            else
            {
                imgAnimal.ImageUrl = "/Resources/picture.png";
            }


        }

        /// <summary>
        /// Same picture selection for the status 2 list.
        /// </summary>
        protected void ArchivedAdsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            Image imgAnimal = (Image)e.Item.FindControl("imgAnimal");
            Ad ad = (Ad)e.Item.DataItem;

            var pathAnimal = Server.MapPath("~/Resources/Animals/" + ad.image);
            if (Directory.Exists(pathAnimal))
            {
                string[] imageFiles = Directory.GetFiles(pathAnimal);
                string firstImageFile = imageFiles[0];
                imgAnimal.ImageUrl = "/Resources/Animals/" + ad.image + "/" + Path.GetFileName(firstImageFile);
            }
            else
            {
                imgAnimal.ImageUrl = "/Resources/picture.png";
            }

        }

        protected void MakeAd_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Pages/MakeAd");
        }

        protected void Ads_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Pages/Ads");
        }

        protected void LinkButtonAd_Click(object sender, EventArgs e)
        {
            // Resets the shared Helper.pressButton flag before leaving for the ad form.
            Helper.pressButton = false;
            Response.Redirect("~/Pages/MakeAd");
        }

        protected void exitAccount_Click(object sender, EventArgs e)
        {
            // Clears the return page that Page_Load may have stored, so an old section is not kept
            // after signing out.
            FormsAuthentication.SignOut();
            Helper.valueOfPage = "";
            Response.Redirect("~/Pages/Ads");
        }

        protected void deleteAccount_Click(object sender, EventArgs e)
        {
            // The user is looked up before SignOut so that the id is known for the deletion.
            string userEmail = HttpContext.Current.User.Identity.Name;
            currentUser = UserManager.GetUserByLogin(userEmail);
            FormsAuthentication.SignOut();
            UserManager.DeleteUserAndRelatedData(currentUser.id);
            Helper.valueOfPage = "";
            Response.Redirect("~/Pages/Ads");
        }

        /// <summary>
        /// Sends the message to the site's own mailbox with the sender's address as Reply-To. An
        /// invalid address or a send failure returns false.
        /// </summary>
        [WebMethod]
        public static bool btnHelp_Click(string tbHelp, string txtDescription)
        {
            try
            {
                SmtpClient smtpClient = new SmtpClient();
                smtpClient.UseDefaultCredentials = false;
                smtpClient.EnableSsl = true;
                NetworkCredential credential = new NetworkCredential("noreply@mailbox.example", "SMTP_PASSWORD");
                smtpClient.Credentials = credential;

                MailAddress from = new MailAddress("noreply@mailbox.example", "Lose and Find");
                MailAddress to = new MailAddress("noreply@mailbox.example", "Lose and Find");

                MailMessage message = new MailMessage(from, to);

                message.ReplyToList.Add(new MailAddress(tbHelp));

                message.Subject = "Вопросы, претензии, предложения";
                message.SubjectEncoding = System.Text.Encoding.UTF8;
                // The body is plain text, so the user's address, a blank line and their
                // description appear exactly as entered.
                message.Body = "Сообщение от: " + tbHelp + "\n\n" + txtDescription;
                message.BodyEncoding = System.Text.Encoding.UTF8;
                message.IsBodyHtml = false;

                smtpClient.Send(message);
                return true;

            }
            catch
            {
                return false;
            }
        }

    }
}
