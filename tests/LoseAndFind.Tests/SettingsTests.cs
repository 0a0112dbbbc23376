/*
 * Checks the account settings page of the running site. Each test signs in a fresh user made by
 * Db.AddUser, uses the page methods through Visitor.Call or posts the form back, and then checks
 * the rendered HTML, the database rows or the saved mail. Seeded users get the fixed name and
 * phone that AddUser writes, and the profile assertions expect those values. SignOut submits the
 * page's exit button and returns the response after the redirect.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace LoseAndFind.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Inserts a user with password "secret" and signs in through the log-in page. It returns
        /// the visitor holding the session cookie, the user id and the login. Every call makes a
        /// separate user, so one test can use two of them.
        /// </summary>
        static async Task<(Visitor, int, string)> SignedIn()
        {
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            int id = Db.AddUser(login, "secret");
            var visitor = new Visitor();
            await visitor.SignIn(login, "secret");
            return (visitor, id, login);
        }

        /// <summary>
        /// The settings page is fetched first because PostBack needs its current hidden fields and
        /// control names.
        /// </summary>
        public static async Task<HttpResponseMessage> SignOut(Visitor visitor) =>
            await visitor.PostBack("/Pages/Settings.aspx", await visitor.Get("/Pages/Settings.aspx"), ("exitAccount", "Выйти"));

        [Fact]
        public async Task TheAccountPageShowsTheProfileAndTheOwnAdsArchiveAndLikedAds()
        {
            Assert.Equal("/Pages/Authorization", (await new Visitor().Http.GetAsync("/Pages/Settings.aspx")).RequestMessage.RequestUri.AbsolutePath);
            var (visitor, id, login) = await SignedIn();
            string empty = await visitor.Get("/Pages/Settings.aspx");
            // When all three lists are empty, each notice div is rendered visible with
            // display:flex.
            foreach (string notice in new[] { "divMyAdsAttention", "divMyArchivedAdsAttention", "divAdsInLikesAttention" })
                Assert.Contains(notice + "\" style=\"display:flex;\"", empty);

            // Status 1 is treated as active and 2 as archived; the liked ad belongs to another
            // user, so it can only appear in the liked list.
            int active = Db.AddAd(id, "Моё активное", 1);
            int archived = Db.AddAd(id, "Моё в архиве", 2);
            int liked = Db.AddAd(Db.AddUser(Guid.NewGuid().ToString("N") + "@example.com", "x"), "Чужое", 1);
            Assert.True((await visitor.Call("Settings", "btnAddInLikes_Click", new { adId = liked })).GetBoolean());
            string html = await visitor.Get("/Pages/Settings.aspx?section=divMyAds");

            // These values come from AddUser's seeded client row; "Сегодня, " is expected because
            // the registration date was set with NOW().
            foreach (string text in new[] { "Анна", "Частное лицо", "Аккаунт с ", login, "+79990001122", "Номер профиля: " + id, "Сегодня, " })
                Assert.Contains(text, html);
            // This cuts the HTML from the divMyAds element up to the archive heading, so the
            // active ad must fall inside that section and the archived one must not.
            string myAds = html.Substring(html.IndexOf("id=\"divMyAds\""), html.IndexOf("<h2>Архив") - html.IndexOf("id=\"divMyAds\""));
            Assert.Contains("href='/Pages/Adv?advertisementId=" + active + "'", myAds);
            Assert.DoesNotContain("Моё в архиве", myAds);
            Assert.Contains("href='/Pages/Adv?advertisementId=" + archived + "'", html.Substring(html.IndexOf("<h2>Архив")));
            Assert.Contains("href='/Pages/Adv?advertisementId=" + liked + "'", html.Substring(html.IndexOf("id=\"divAdsInLikes\"")));
            // Once every list has an entry, none of the notices should be visible.
            Assert.DoesNotContain("display:flex", html);
        }

        [Fact]
        public async Task ChangeNameSavesItAndRefusesAnEmptyOne()
        {
            var (visitor, _, _) = await SignedIn();

            // btnChangeName_Click returns the current name to fill the sidebar field; saving an
            // empty name is then refused.
            Assert.Equal("Анна", (await visitor.Call("Settings", "btnChangeName_Click", new { })).GetString());
            Assert.False((await visitor.Call("Settings", "btnSaveName_Click", new { tbNameSidebar = "" })).GetBoolean());
            Assert.True((await visitor.Call("Settings", "btnSaveName_Click", new { tbNameSidebar = "Вера" })).GetBoolean());

            Assert.Contains("lblNameAccount\">Вера</span>", await visitor.Get("/Pages/Settings.aspx"));
        }

        [Fact]
        public async Task ChangeEmailWithTheMailedCodeMakesItTheLoginAndAWrongCodeLeavesIt()
        {
            var (visitor, id, login) = await SignedIn();
            string newLogin = "new" + login;

            Assert.Equal(login, (await visitor.Call("Settings", "btnChangeMail_Click", new { })).GetString());
            // Saving a new address only mails a code to it; the login stays the same until
            // btnCheckMail_Click confirms the code.
            Assert.True((await visitor.Call("Settings", "btnSaveMail_Click", new { tbMailSidebar = newLogin })).GetBoolean());
            Assert.False((await visitor.Call("Settings", "btnCheckMail_Click", new { tbMailSidebar = newLogin, tbCode = "wrong" })).GetBoolean());
            // A valid code paired with a different address fails, and the stored login is still
            // the old one.
            Assert.False((await visitor.Call("Settings", "btnCheckMail_Click", new { tbMailSidebar = "other" + login, tbCode = Mail.CodeFor(newLogin) })).GetBoolean());
            Assert.Equal(login, Db.Scalar("SELECT login FROM User WHERE id = @id", ("@id", id)));
            Assert.True((await visitor.Call("Settings", "btnCheckMail_Click", new { tbMailSidebar = newLogin, tbCode = Mail.CodeFor(newLogin) })).GetBoolean());

            Assert.Equal(newLogin, Db.Scalar("SELECT login FROM User WHERE id = @id", ("@id", id)));
            // The password is untouched by the change, so the new login works with "secret".
            Assert.Equal("", (await new Visitor().Call("Authorization", "CheckAuth", new { loginAuth = newLogin, passwordAuth = "secret" })).GetString());
        }

        [Fact]
        public async Task ChangePasswordNeedsTheOldOneAndThenTheNewOneLogsIn()
        {
            var (visitor, _, login) = await SignedIn();

            // A wrong old password is refused, so the stored password stays "secret" for the next
            // call.
            Assert.False((await visitor.Call("Settings", "ChangePassword", new { oldPassword = "wrong", newPassword = "fresh" })).GetBoolean());
            Assert.True((await visitor.Call("Settings", "ChangePassword", new { oldPassword = "secret", newPassword = "fresh" })).GetBoolean());

            var other = new Visitor();
            // After the change, CheckAuth rejects the old password with its error text and accepts
            // the new one.
            Assert.Equal("Пароль не верный", (await other.Call("Authorization", "CheckAuth", new { loginAuth = login, passwordAuth = "secret" })).GetString());
            Assert.Equal("", (await other.Call("Authorization", "CheckAuth", new { loginAuth = login, passwordAuth = "fresh" })).GetString());
        }

        [Fact]
        public async Task ChangePhotoReplacesItInTheClientFolderAndShowsIt()
        {
            var (visitor, id, _) = await SignedIn();
            string folder = (string)Db.Scalar("SELECT image FROM Client WHERE id = @id", ("@id", id));
            byte[] photo = File.ReadAllBytes(Path.Combine(Db.Root, "src/LoseAndFind/Resources/picture.png"));

            // An upload named notes.txt is expected to save nothing, so the client folder stays
            // empty.
            await visitor.PostBack("/Pages/Settings.aspx", await visitor.Get("/Pages/Settings.aspx"), ("fileUploadImp", (photo, "notes.txt")), ("btnSavePhotoClient", "Сменить фото"));
            Assert.Empty(Directory.GetFiles(Path.Combine(Db.Root, "src/LoseAndFind/Resources/Clients", folder)));
            // Two valid uploads in a row, followed by Single below, show that a new photo replaces
            // the old one instead of adding a second file.
            await visitor.PostBack("/Pages/Settings.aspx", await visitor.Get("/Pages/Settings.aspx"), ("fileUploadImp", photo), ("btnSavePhotoClient", "Сменить фото"));
            await visitor.PostBack("/Pages/Settings.aspx", await visitor.Get("/Pages/Settings.aspx"), ("fileUploadImp", photo), ("btnSavePhotoClient", "Сменить фото"));

            string file = Path.GetFileName(Directory.GetFiles(Path.Combine(Db.Root, "src/LoseAndFind/Resources/Clients", folder)).Single());
            // The same file must appear as the avatar in the header on Ads and on the settings
            // page.
            Assert.Contains("imgClient\" class=\"client\" src=\"/Resources/Clients/" + folder + "/" + file + "\"", await visitor.Get("/Pages/Ads"));
            Assert.Contains("imgClientAccount\" class=\"client\" src=\"/Resources/Clients/" + folder + "/" + file + "\"", await visitor.Get("/Pages/Settings.aspx"));
        }

        [Fact]
        public async Task ALikeTogglesTheHeartAndTheLikedList()
        {
            var (visitor, id, _) = await SignedIn();
            int ad = Db.AddAd(id, "Нравится", 1);
            // A visitor who is not signed in cannot like an ad, so the call answers false.
            Assert.False((await new Visitor().Call("Settings", "btnAddInLikes_Click", new { adId = ad })).GetBoolean());

            Assert.True((await visitor.Call("Settings", "btnAddInLikes_Click", new { adId = ad })).GetBoolean());
            Assert.Contains("url(/Resources/heartFull-active.svg);\" data-adid=\"" + ad + "\"", await visitor.Get("/Pages/Ads"));
            // Split at the divAdsInLikes marker; element 1 is the HTML after it, which holds the
            // liked list.
            Assert.Contains("href='/Pages/Adv?advertisementId=" + ad + "'", (await visitor.Get("/Pages/Settings.aspx")).Split("id=\"divAdsInLikes\"")[1]);

            // A second call on the same ad answers false and removes the like, so the method
            // toggles.
            Assert.False((await visitor.Call("Settings", "btnAddInLikes_Click", new { adId = ad })).GetBoolean());
            Assert.Contains("url(/Resources/heartEmpty.png);\" data-adid=\"" + ad + "\"", await visitor.Get("/Pages/Ads"));
            Assert.DoesNotContain("advertisementId=" + ad + "'", (await visitor.Get("/Pages/Settings.aspx")).Split("id=\"divAdsInLikes\"")[1]);
        }

        [Fact]
        public async Task SignOutGoesToAdsSignedOut()
        {
            var (visitor, _, _) = await SignedIn();

            Assert.Equal("/Pages/Ads", (await SignOut(visitor)).RequestMessage.RequestUri.AbsolutePath);
            // After sign-out, the settings page redirects to Authorization again.
            Assert.Equal("/Pages/Authorization", (await visitor.Http.GetAsync("/Pages/Settings.aspx")).RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public async Task DeleteAccountRemovesUserClientAdsPetsAndLikes()
        {
            var (visitor, id, login) = await SignedIn();
            int ad = Db.AddAd(id, "Удаляемое", 1);
            // A second user likes the ad, so deleting the owner must also remove likes held by
            // other users.
            var (fan, _, _) = await SignedIn();
            await fan.Call("Settings", "btnAddInLikes_Click", new { adId = ad });

            var response = await visitor.PostBack("/Pages/Settings.aspx", await visitor.Get("/Pages/Settings.aspx"), ("deleteAccount", "Удалить аккаунт"));

            Assert.Equal("/Pages/Ads", response.RequestMessage.RequestUri.AbsolutePath);
            // The five counts are added together, so the result is 0 only if the user, client,
            // ads, the pet row keyed by the ad id and the likes are all gone.
            Assert.Equal(0L, Db.Scalar("SELECT (SELECT COUNT(*) FROM User WHERE id = @id) + (SELECT COUNT(*) FROM Client WHERE id = @id) + (SELECT COUNT(*) FROM Ad WHERE idClient = @id) " +
                "+ (SELECT COUNT(*) FROM Pet WHERE id = @ad) + (SELECT COUNT(*) FROM AdInLikes WHERE idAd = @ad)", ("@id", id), ("@ad", ad)));
            // CheckAuth now reports the login as not registered instead of a wrong password.
            Assert.Equal("Данный пользователь не зарегистрирован", (await new Visitor().Call("Authorization", "CheckAuth", new { loginAuth = login, passwordAuth = "secret" })).GetString());
        }

        [Fact]
        public async Task HelpMailsTheSupportAddressWithTheVisitorAsReplyTo()
        {
            var (visitor, _, login) = await SignedIn();
            string question = "Вопрос " + Guid.NewGuid().ToString("N");

            Assert.True((await visitor.Call("Settings", "btnHelp_Click", new { tbHelp = login, txtDescription = question })).GetBoolean());

            // Every saved message is read; Single fails if none or more than one carries this
            // visitor's login as Reply-To.
            string message = Directory.GetFiles(Path.Combine(Db.Root, ".run/mail")).Select(File.ReadAllText).Single(m => m.Contains("Reply-To: " + login));
            Assert.Contains("To: \"Lose and Find\" <noreply@mailbox.example>", message);
            // The body is base64 encoded, so Mail.Body decodes it before the question text is
            // searched for.
            Assert.Contains(question, Mail.Body(message));
        }
    }
}
