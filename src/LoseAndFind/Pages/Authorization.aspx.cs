/*
 * Serves the login page and the page methods behind password recovery, and sends visitors who are
 * already signed in on to the ad list. Recovery takes three calls, and Helper enforces their
 * order. CheckRegSecond mails a six-digit code to an existing account. btnCheckMail_Click records
 * the address in Helper.confirmedMail only when the code matches. CheckNewPassword changes the
 * password only for that confirmed address, then signs the user in. Enter handles the normal login
 * postback and redirects to the page stored in Helper.valueOfPage.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using LoseAndFind.Classes.Model;
using LoseAndFind.Classes.NewModel;
using LoseAndFind.Pages;
using System.Web.Security;
using System.Net;
using System.Net.Mail;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace LoseAndFind
{
    public partial class Authorization : System.Web.UI.Page
    {
        public Client client = new Client();
        public User currentUser = new User();

        public User user = new User();

        protected void Page_Load(object sender, EventArgs e)
        {
            HttpBrowserCapabilities browser = HttpContext.Current.Request.Browser;
            if (browser.IsMobileDevice) // мобильная версия
            {
                Page.Items["DeviceType"] = "mobile";
                ulAuthorizationFooter.Visible = true;
                imageAClientFooter.Visible = false;
            }
            else Page.Items["DeviceType"] = "desktop"; // для обычной версии

            // The header always shows the login links here, because anyone already signed in is
            // redirected away below.
            ulAuthorization.Visible = true;
            imageAClient.Visible = false;

            var login = HttpContext.Current.User.Identity.Name; // получаем логин из куки
            currentUser = UserManager.GetUserByLogin(login);
            if (currentUser != null)
            {
                Response.Redirect("~/Pages/Ads");
            }
        }

        [WebMethod]
        public static string CheckAuth(string loginAuth, string passwordAuth)
        {
            // Returns an empty string on success and a message for the client script otherwise.
            // When either field is empty the password is not compared, so a known login alone
            // returns an empty string.
            User foundUser = UserManager.GetUserByLogin(loginAuth);
            if (foundUser == null)
            {
                return "Данный пользователь не зарегистрирован";
            }
            else if (loginAuth != "" && passwordAuth != "" && !UserManager.CheckPassword(passwordAuth, foundUser.password))
            {
                return "Пароль не верный";
            }
            else return "";
        }

        [WebMethod(EnableSession = true)]
        public static bool CheckNewPassword(string tbMail, string passwordReg)
        {
            // Helper.confirmedMail is set only by btnCheckMail_Click after a matching code, so
            // this call fails unless that step ran first for the same address.
            if (tbMail != Helper.confirmedMail) // почта не подтверждена кодом
            {
                return false;
            }
            User foundUser = UserManager.GetUserByLogin(tbMail);
            if (foundUser == null)
            {
                return false;
            }
            foundUser.password = passwordReg;
            UserManager.UpdateUserPassword(foundUser.id, foundUser.password);

            // false makes the auth cookie non-persistent, so the sign-in ends when the browser
            // closes.
            FormsAuthentication.SetAuthCookie(tbMail, false);
            return true;
        }

        [WebMethod(EnableSession = true)]
        public static bool CheckRegSecond(string tbMail)
        {
            User foundUser = UserManager.GetUserByLogin(tbMail);
            if (foundUser == null)
            {
                return false;
            }
            try
            {
                using SmtpClient smtpClient = new SmtpClient();

                // The code and address are stored before sending, so a failed Send still replaces
                // any earlier code. Any exception makes the method return false.
                Helper.randomCode = GenerateDigitCode(6);
                Helper.codeMail = tbMail;
                smtpClient.UseDefaultCredentials = false; // Mono не поддерживает true; учётные данные задаются ниже
                // No host is set in code, so the server and port come from the application's mail
                // settings.
                smtpClient.EnableSsl = true;
                NetworkCredential credential = new NetworkCredential(
                    "mailer@mail.example",
                    "YOUR_SMTP_APP_PASSWORD");
                smtpClient.Credentials = credential;
                MailAddress from = new MailAddress("mailer@mail.example", "Lose and Find");
                MailAddress to = new MailAddress(tbMail, "");
                using MailMessage message = new MailMessage(from, to);
                MailAddress replyTo = new MailAddress("mailer@mail.example");
                message.ReplyToList.Add(replyTo);
                message.Subject = "Подтверждение почты";
                message.SubjectEncoding = System.Text.Encoding.UTF8;
                // IsBodyHtml below makes the <b> tags render as bold.
                message.Body = "Код подтверждения: <b>" + Helper.randomCode.ToUpper() + "</b>";
                message.BodyEncoding = System.Text.Encoding.UTF8;
                message.IsBodyHtml = true; // тело сообщения в виде HTML
                smtpClient.Send(message);

                return true;
                
            }
            catch
            {
                return false;
            }
        }

        // Генерация кода подтверждения из цифр
        private static string GenerateDigitCode(int length)
        {
            // Only bytes 0–249 are used, which gives 25 values per digit, so each digit is equally
            // likely. For example, 137 gives 7, while 253 is discarded and another byte is drawn.
            StringBuilder digits = new StringBuilder(length);
            byte[] buffer = new byte[1];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                while (digits.Length < length)
                {
                    rng.GetBytes(buffer);
                    if (buffer[0] < 250) digits.Append((char)('0' + buffer[0] % 10));
                }
            }
            return digits.ToString();
        }

        [WebMethod(EnableSession = true)]
        public static bool btnCheckMail_Click(string tbMail, string tbCode)
        {
            // On a match, this address becomes the only one CheckNewPassword will accept.
            if (!Helper.IsCodeFor(tbMail, tbCode)) // не правильный код
            {
                return false;
            }
            else
            {
                Helper.confirmedMail = tbMail;
                return true;
            }
        }

        public void Enter(object sender, EventArgs e)
        {
            // Only accounts with idRole 1 are logged in here. Any other role, or a wrong login or
            // password, leaves the page as it is with no message.
            user = UserManager.GetUserByLoginAndPassword(loginAuth.Text, passwordAuth.Text);
            if (user != null && user.idRole == 1) // юзер
            {
                FormsAuthentication.SetAuthCookie(loginAuth.Text, false); // add cookie
                // This check returns the user to the ad page that btnChangeValueOfPage recorded.
                // Response.Redirect ends the request, so the switch below is not reached.
                if (Helper.valueOfPage == "~/Pages/Adv?advertisementId=" + Helper.advertisementId)
                {
                    Response.Redirect("~/Pages/Adv?advertisementId=" + Helper.advertisementId);
                }
                // Settings sections go to absolute site URLs and MakeAd to its app path. Any other
                // value, including null, falls through to the ad list.
                switch (Helper.valueOfPage)
                {
                    case "~/Pages/Settings.aspx?section=divMyAds":
                        Response.Redirect("https://pets.example/Pages/Settings.aspx?section=divMyAds");
                        break;
                    case "~/Pages/Settings.aspx?section=divBells":
                        Response.Redirect("https://pets.example/Pages/Settings.aspx?section=divBells");
                        break;
                    case "~/Pages/Settings.aspx?section=divMessages":
                        Response.Redirect("https://pets.example/Pages/Settings.aspx?section=divMessages");
                        break;
                    case "~/Pages/Settings.aspx?section=divAdsInLikes":
                        Response.Redirect("https://pets.example/Pages/Settings.aspx?section=divAdsInLikes");
                        break;
                    case "~/Pages/Settings.aspx?section=divSecurity":
                        Response.Redirect("https://pets.example/Pages/Settings.aspx?section=divSecurity");
                        break;
                    case "~/Pages/MakeAd":
                        Response.Redirect("~/Pages/MakeAd");
                        break;
                    default:
                        Response.Redirect("~/Pages/Ads");
                        break;
                }

            }
        }
        protected void Reg(object sender, EventArgs e)
        {
            Response.Redirect("~/Pages/Registration");
        }

        protected void LinkButtonAd_Click(object sender, EventArgs e)
        {
            // This clears Helper.pressButton before the same MakeAd redirect used on the ad page.
            Helper.pressButton = false;
            Response.Redirect("~/Pages/MakeAd");
        }
    }
}
