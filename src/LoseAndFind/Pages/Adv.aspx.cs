/*
 * Shows one lost-or-found pet advertisement, picked by the advertisementId query value, and lets
 * its author archive, restore, delete or edit it. Page_Load runs on every request: it finds the
 * signed-in user from the forms-auth name, reloads the ad and copies the id and the ad onto
 * Helper, so the button handlers that run later in a postback already have ad set. Only on the
 * first GET does it fill the labels, images and author-only panels, using the three formatting
 * helpers. Each handler calls AdManager, then emits a script that stores a message in localStorage
 * and opens the My Ads section of Settings.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LoseAndFind.Classes.Model;
using LoseAndFind.Classes.NewModel;
using LoseAndFind.Pages;
using System.Globalization;
using System.Web.Security;
using System.Collections.Generic;

namespace LoseAndFind
{
    public partial class Adv : System.Web.UI.Page
    {
        public static Pet pet;
        /// <summary>
        /// Reloaded in every Page_Load, including postbacks, and null when the id matches no ad.
        /// </summary>
        public Ad ad;
        public Client client;
        /// <summary>
        /// Treated as an anonymous visitor wherever it is null.
        /// </summary>
        public User currentUser;
        private string userEmail;

        protected void Page_Load(object sender, EventArgs e)
        {
            HttpBrowserCapabilities browser = HttpContext.Current.Request.Browser;
            // On mobile the footer copy of the login links or avatar is set here, and the user
            // lookup is repeated below for every device.
            if (browser.IsMobileDevice) // мобильная версия
            {
                Page.Items["DeviceType"] = "mobile";
                userEmail = HttpContext.Current.User.Identity.Name; // получаем email из куки
                currentUser = UserManager.GetUserByLogin(userEmail);
                if (currentUser != null)
                {
                    ulAuthorizationFooter.Visible = false;
                    imageAClientFooter.Visible = true;

                    // This follows the same sequence as the desktop header below: set
                    // Helper.client, run the download call, then use Helper.imagePath as the
                    // footer avatar URL.
                    Helper.client = ClientManager.GetClientById(currentUser.id);
                    Helper.DownloadImageClientWhite(Server);
                    imgClientFooter.ImageUrl = Helper.imagePath; // для пользователей с иконкой в правом верхнем
                }
                else
                {
                    ulAuthorizationFooter.Visible = true;
                    imageAClientFooter.Visible = false;
                }
            }
            else Page.Items["DeviceType"] = "desktop"; // для обычной версии

            userEmail = HttpContext.Current.User.Identity.Name; // получаем email из куки
            currentUser = UserManager.GetUserByLogin(userEmail);

            // The id is stored on Helper so that btnChangeValueOfPage and Authorization.Enter can
            // rebuild this page's URL. A missing query value leaves it null.
            Helper.advertisementId = Request.QueryString["advertisementId"];
            ad = AdManager.GetAdById(Helper.advertisementId);
            Helper.ad = ad;

            // При первом заходе на страницу
            if (!Page.IsPostBack)
            {
                // Response.Redirect ends the request here, so a null ad is never dereferenced
                // below. Postbacks have no such guard, and the handlers check ad for null instead.
                if (ad == null) Response.Redirect("~/Pages/Ads"); // объявления с таким id нет
                // Both action panels start hidden, and the author and status checks below turn on
                // at most one of them.
                divBackAndDelete.Visible = false;
                divCloseAndEditAd.Visible = false;
                if (currentUser != null)
                {
                    ulAuthorization.Visible = false;
                    imageAClient.Visible = true;
                    // Only the ad's author sees close/edit, and the author info block is hidden
                    // for them.
                    if (currentUser.id == ad.client.id)
                    {
                        divCloseAndEditAd.Visible = true;
                        divInfoAccount.Style.Add("display", "none");
                    }
                    Helper.client = ClientManager.GetClientById(currentUser.id);
                    Helper.DownloadImageClientWhite(Server);
                    imgClient.ImageUrl = Helper.imagePath; // для пользователей с иконкой в правом верхнем
                }
                else
                {
                    divInfoAccount.Style.Add("display", "grid");
                    ulAuthorization.Visible = true;
                    imageAClient.Visible = false;
                }

                lblLoseOrFind.Text = ad.pet.loseOrFind.title;
                lblTitleAnimal.Text = ad.title;
                
                // The date is shown relative to now, so an ad from today reads like "Сегодня,
                // 14:30". The registration date below uses the full-date format instead.
                lblDataPublicationValue.Text = FormatPublishDateToMinute(ad.dataPublication);
                lblAddressValue.Text = FormatAddress(ad.town, ad.region, ad.street, ad.house);
                lblDescription.Text = ad.description;

                lblTitleName.Text = ad.client.name;
                lblTypeUser.Text =  ad.client.typeUser.title;
                lblDataPublicationYear.Text = "Аккаунт с " + FormatPublishDateToYear(ad.client.dateRegistration);
                lblPhoneNumber.Text = ad.client.numberPhone;

                Helper.DownloadAdImageClient(Server);
                imgAClient.ImageUrl = Helper.imagePath; // для картинки аккаунта под описанием

                lblTypeValue.Text = ad.pet.type.title;
                // idType 1 reads the dog breed and sex fields, and every other type uses the cat
                // fields.
                if (ad.pet.idType == 1)
                {
                    lblBreedValue.Text = ad.pet.breedDog.title;
                    lblMaleValue.Text = ad.pet.maleDog.title; 
                }
                else
                {
                    lblBreedValue.Text = ad.pet.breedCat.title;
                    lblMaleValue.Text = ad.pet.maleCat.title;
                }
                lblColorValue.Text = ad.pet.color.title;
                if (ad.pet.isChipping)
                {
                    lblIsChippingValue.Text = "Да";
                }
                else
                {
                    lblIsChippingValue.Text = "Нет";
                }
                if (ad.pet.isCastrated)
                {
                    lblIsCastratedValue.Text = "Да";
                }
                else
                {
                    lblIsCastratedValue.Text = "Нет";
                }
                if (ad.pet.isCollar)
                {
                    lblIsCollarValue.Text = "Есть";
                }
                else
                {
                    lblIsCollarValue.Text = "Нет";
                }

                // ad.image names a folder of photos, not a file. The first path GetFiles returns
                // becomes the main picture, and the default picture is used when the folder is
                // empty.
                string[] filePaths = System.IO.Directory.GetFiles(Server.MapPath("~/Resources/Animals/" + ad.image));
                if (filePaths != null && filePaths.Length > 0)
                {
                    String firstImagePath = filePaths[0];
                    imgAnimal.ImageUrl = "/Resources/Animals/" + ad.image + "/" + System.IO.Path.GetFileName(firstImagePath);
                }
                else imgAnimal.ImageUrl = "/Resources/picture.png";

                // Status 2 is the archived state that CloseAdv sets. The photo is dimmed, the
                // title greyed, and the restore/delete panel replaces close/edit.
                if (ad.idStatus == 2)
                {
                    imgAnimal.CssClass = "adv-image-animal adinlike-deleted-opacity";
                    divCloseAndEditAd.Visible = false;
                    divBackAndDelete.Visible = true;
                    lblCloseAdv.Visible = true;
                    lblTitleAnimal.Style.Add("color", "gray");
                    
                }
                else
                {
                    lblCloseAdv.Visible = false;
                }
            }
        }

        // Получение выбранного значения для перехода из диалогового окна с авторизацией
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string btnChangeValueOfPage()
        {
            // This is called from page script as a page method. The assignment stores and returns
            // the same URL, and Authorization.Enter compares against that URL to send the user
            // back to this ad after login.
            return Helper.valueOfPage = "~/Pages/Adv?advertisementId=" + Helper.advertisementId;
        }

        // Форматирование даты на сайте
        public static string FormatPublishDateToMinute(DateTime publishDateTime)
        {
            // Comparisons use calendar dates, so an ad posted at 23:50 the day before reads
            // "Вчера" even a few minutes later. An ad from this year but before yesterday, posted
            // at 09:05, gives a two-digit day, the ru-RU month name and ", 09:05". Earlier years
            // also add the year and "года".
            DateTime now = DateTime.Now;
            DateTime today = now.Date;
            DateTime yesterday = now.Date.AddDays(-1);

            string timeFormat = "HH:mm"; // Формат времени

            if (publishDateTime.Date == today)
            {
                return "Сегодня, " + publishDateTime.ToString(timeFormat);
            }
            else if (publishDateTime.Date == yesterday)
            {
                return "Вчера, " + publishDateTime.ToString(timeFormat);
            }
            else if (publishDateTime.Year == now.Year)
            {
                return publishDateTime.ToString("dd MMMM", new CultureInfo("ru-RU")) + ", " + publishDateTime.ToString(timeFormat);
            }
            else
            {
                return publishDateTime.ToString("dd MMMM yyyy года", new CultureInfo("ru-RU")) + ", " + publishDateTime.ToString(timeFormat);
            }
        }

        // Форматирование даты регистрации на сайте
        public static string FormatPublishDateToYear(DateTime publishDateTime)
        {
            return publishDateTime.ToString("d MMMM yyyy", new CultureInfo("ru-RU")); // "d MMMM" день без 0 спереди и полный месяц
        }

        // Функция для формирования строки адреса из объекта ad
        protected string FormatAddress(string town, string region, string street, string house)
        {
            // Blank or null parts are dropped so no doubled separators appear. For example, town
            // "A", an empty region, street "B" and house "5" give "A, B, 5", and all-blank input
            // gives an empty string.
            List<string> addressParts = new List<string>();

            // Добавляем только существующие части адреса
            if (!string.IsNullOrWhiteSpace(town)) addressParts.Add(town);
            if (!string.IsNullOrWhiteSpace(region)) addressParts.Add(region);
            if (!string.IsNullOrWhiteSpace(street)) addressParts.Add(street);
            if (!string.IsNullOrWhiteSpace(house)) addressParts.Add(house);

            // Соединяем части через запятую и возвращаем
            return string.Join(", ", addressParts);
        }

        // Методы с кнопок
        protected void EditAdv(object sender, EventArgs e)
        {
            // The only difference from LinkButtonAd_Click is this flag: true here, false there,
            // before the same redirect to MakeAd.
            Helper.pressButton = true;
            Response.Redirect("~/Pages/MakeAd");
        }
        protected void CloseAdv(object sender, EventArgs e)
        {
            // ad was loaded by Page_Load on this same postback, and null means the id in the URL
            // matches no ad.
            if(ad != null)
            {
                // The status is set only on the in-memory object, and the stored change is made by
                // RemoveAd.
                ad.idStatus = 2;
                AdManager.RemoveAd(ad.id);
                string deletionMessage = "Объявление помещено в архив.";
                // The message goes into localStorage under 'deletionMessage' before the browser
                // moves to the My Ads section. The message texts contain no quotes, so they fit
                // inside the single-quoted literal.
                string script = "localStorage.setItem('deletionMessage', '" + deletionMessage + "'); window.location.href = 'Settings.aspx?section=divMyAds';";
                // The final true wraps the code in script tags, and the key "redirect" lets only
                // one such script register per page type.
                ScriptManager.RegisterStartupScript(this, GetType(), "redirect", script, true);
            }
            else
            {
                string deletionMessage = "Объявление не найдено.";
                string script = "localStorage.setItem('deletionMessage', '" + deletionMessage + "'); window.location.href = 'Settings.aspx?section=divMyAds';";
                ScriptManager.RegisterStartupScript(this, GetType(), "redirect", script, true);
            }
        }
        protected void BackAdv(object sender, EventArgs e)
        {
            if (ad != null)
            {
                // Status 1 is the published state, which reverses the 2 that CloseAdv sets.
                ad.idStatus = 1;
                AdManager.BackAd(ad.id);
                string deletionMessage = "Объявление опубликовано заново.";
                string script = "localStorage.setItem('deletionMessage', '" + deletionMessage + "'); window.location.href = 'Settings.aspx?section=divMyAds';";
                ScriptManager.RegisterStartupScript(this, GetType(), "redirect", script, true);
            }
            else
            {
                string deletionMessage = "Объявление не найдено.";
                string script = "localStorage.setItem('deletionMessage', '" + deletionMessage + "'); window.location.href = 'Settings.aspx?section=divMyAds';";
                ScriptManager.RegisterStartupScript(this, GetType(), "redirect", script, true);
            }
        }
        protected void DeleteAdv(object sender, EventArgs e)
        {
            if (ad != null)
            {
                // Unlike archiving, no status is set here and DeleteAd is called directly.
                AdManager.DeleteAd(ad.id);
                string deletionMessage = "Объявление удалено навсегда.";
                string script = "localStorage.setItem('deletionMessage', '" + deletionMessage + "'); window.location.href = 'Settings.aspx?section=divMyAds';";
                ScriptManager.RegisterStartupScript(this, GetType(), "redirect", script, true);
            }
            else
            {
                string deletionMessage = "Объявление не найдено.";
                string script = "localStorage.setItem('deletionMessage', '" + deletionMessage + "'); window.location.href = 'Settings.aspx?section=divMyAds';";
                ScriptManager.RegisterStartupScript(this, GetType(), "redirect", script, true);
            }
        }
        protected void LinkButtonAd_Click(object sender, EventArgs e)
        {
            // This is the same redirect as EditAdv, but with Helper.pressButton cleared.
            Helper.pressButton = false;
            Response.Redirect("~/Pages/MakeAd");
        }
    }
}
