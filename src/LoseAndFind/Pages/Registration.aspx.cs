/*
 * Drives the sign-up page. A visitor requests a code mailed to the address, confirms it, and only
 * then may post the form that creates the user and client records and signs in. CheckRegSecond and
 * btnCheckMail_Click are page methods called from script, and they pass state to the postback
 * handler Reg only through the session properties of Pages.Helper: first the code and its address,
 * then the confirmed address. Signed-in visitors never see the form, as Page_Load sends them to
 * the ads list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Routing;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using LoseAndFind.Classes.Model;
using LoseAndFind.Classes.NewModel;
using System.Net.Mail;
using System.Net;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using System.Web.Services;
using System.Web.UI.HtmlControls;

namespace LoseAndFind
{
    public partial class Registration : System.Web.UI.Page
    {

        /// <summary>
        /// These fields live for one request only; Reg fills user and client from the form and then
        /// replaces them with the records the managers return.
        /// </summary>
        public User currentUser = new User();
        public Client client = new Client();
        public User user = new User();

        protected void Page_Init(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the type list is rebuilt each time
            // before the posted selection is applied.
            List<TypeUser> typesUser = UserManager.GetTypesUser();
            foreach (TypeUser type in typesUser)
            {
                cbTypeUser.Items.Add(type.title);
            }
            cbTypeUser.SelectedIndex = 0;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            HttpBrowserCapabilities browser = HttpContext.Current.Request.Browser;
            // Mobile devices get the sign-in links in the footer instead of the client picture; on
            // every device the header shows the sign-in links and hides the client picture.
            if (browser.IsMobileDevice)
            {
                Page.Items["DeviceType"] = "mobile";
                ulAuthorizationFooter.Visible = true;
                imageAClientFooter.Visible = false;
            }
            else
            {
                Page.Items["DeviceType"] = "desktop";
            }
            ulAuthorization.Visible = true;
            imageAClient.Visible = false;

            string login = HttpContext.Current.User.Identity.Name;
            // A visitor whose forms-authentication name matches an existing user is already
            // registered, so the page redirects to the ads list.
            currentUser = UserManager.GetUserByLogin(login);
            if (currentUser != null)
            {
                Response.Redirect("~/Pages/Ads");
            }

        }

        /// <summary>
        /// EnableSession is required for Pages.Helper's session properties to work inside this
        /// static method.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string CheckRegSecond(string loginReg)
        {

            // Return contract for the script: an empty string means the login is already taken,
            // null means the code was mailed, and any other text is the send error to show.
            if (UserManager.GetUserByLogin(loginReg) != null)
            {
                return "";
            }
            try
            {
                using SmtpClient smtp = new SmtpClient();

                // Four random bytes per digit: each group is read as a UInt32 and reduced modulo
                // 10, e.g. a group reading as 4294967295 gives the digit 5, so the code is six
                // digits from 000000 to 999999.
                byte[] randomBytes = new byte[6 * 4];
                using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(randomBytes);
                }
                Pages.Helper.randomCode = new string(Enumerable.Range(0, 6).Select(i => (char)('0' + BitConverter.ToUInt32(randomBytes, i * 4) % 10)).ToArray());
                // Code and address are stored together before sending, so requesting a code for
                // another address replaces both and the older code stops working.
                Pages.Helper.codeMail = loginReg;

                smtp.UseDefaultCredentials = false;
                smtp.EnableSsl = true;
                // The timeout is in milliseconds, so sending gives up after ten seconds and the
                // failure is reported through the catch below.
                smtp.Timeout = 10000;

                NetworkCredential credential = new NetworkCredential("mailer@mail.example", "<SMTP_PASSWORD>");

                smtp.Credentials = credential;

                MailAddress fromMail = new MailAddress("mailer@mail.example", "Lose and Find");
                MailAddress toMail = new MailAddress(loginReg, "");

                using MailMessage message = new MailMessage(fromMail, toMail);

                MailAddress replyTo = new MailAddress("mailer@mail.example");
                message.ReplyToList.Add(replyTo);
                message.Subject = "Подтверждение почты";
                message.SubjectEncoding = Encoding.UTF8;
                message.Body = "Код подтверждения: <b>" + Pages.Helper.randomCode.ToUpper() + "</b>";
                message.BodyEncoding = Encoding.UTF8;
                message.IsBodyHtml = true;

                smtp.Send(message);
                return null;
            }
            catch (Exception ex)
            {
                // The inner exception's message is appended when there is one; the
                // null-conditional keeps this line from throwing when there is none.
                return "Не удалось отправить сообщение: " + ex.Message + "\nРасшифровка: " + ex.InnerException?.Message;
            }
        }


        [WebMethod(EnableSession = true)]
        public static bool btnCheckMail_Click(string loginReg, string tbCode)
        {
            
            // A wrong code, a code sent to another address or no code sent yet all give false and
            // leave confirmedMail untouched.
            if (!Pages.Helper.IsCodeFor(loginReg, tbCode))
            {
                return false;
            }

            // Reg later requires this exact address in the login box.
            Pages.Helper.confirmedMail = loginReg;

            return true;

        }

        protected void Reg(Object sender, EventArgs e)
        {
            // Stops the postback unless this exact login was confirmed in this session through
            // btnCheckMail_Click.
            if (loginReg.Text != Pages.Helper.confirmedMail)
            {
                Response.Write("Почта не подтверждена");
                return;
            }
            user.idRole = 1;
            user.login = loginReg.Text;
            user.password = passwordReg.Text;

            client.name = tbNameReg.Text;
            client.dateRegistration = DateTime.Now;
            client.numberPhone = tbNumberPhone.Text;
            // The dropdown position becomes the type number: the first item gives 1, the third
            // gives 3.
            client.idTypeUser = cbTypeUser.SelectedIndex + 1;

            string path = Server.MapPath("~/Resources/Clients/");

            // Each client gets its own folder under Resources/Clients, named by a new GUID, and
            // that name is stored in client.image, which is how Helper later finds the client's
            // picture.
            string newSubfolderName = Guid.NewGuid().ToString();
            string subfolderPath = Path.Combine(path, newSubfolderName);

            Directory.CreateDirectory(subfolderPath);
            client.image = newSubfolderName;
            try
            {
                user = UserManager.RegisterUser(user.idRole, user.login, user.password);
            }
            catch (Exception ex)
            {
                Response.Write("Произошла ошибка: " + ex.Message);
                return;
            }
            // The client record takes the id of the user just created, linking the two.
            client.id = user.id;
            client = ClientManager.RegisterClient(client.id, client.name, client.dateRegistration, client.numberPhone, client.idTypeUser, client.image);
            try
            {
                // The second argument false issues a non-persistent cookie, so the sign-in ends
                // with the browser session.
                FormsAuthentication.SetAuthCookie(user.login, false);
            }
            catch (Exception ex)
            {
                Response.Write("Произошла ошибка: " + ex.Message);
            }
            Response.Redirect("~/Pages/Ads");
        }

        protected void Auth(Object sender, EventArgs e)
        {
            Response.Redirect("~/Pages/Authorization");
        }

        protected void LinkButtonAd_Click(object sender, EventArgs e)
        {
            // Clears the session flag before opening the ad form, so that form starts with
            // pressButton false.
            Pages.Helper.pressButton = false;
            Response.Redirect("~/Pages/MakeAd");
        }
    }
}
