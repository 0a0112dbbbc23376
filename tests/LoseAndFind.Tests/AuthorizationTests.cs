/*
 * Tests signing in, the CheckAuth messages and password recovery through the Authorization page's
 * postbacks and page methods.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace LoseAndFind.Tests
{
    public class AuthorizationTests
    {
        [Fact]
        public async Task LogInGoesToAdsSignedInAndTheLogInPageThenSendsToAds()
        {
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            Db.AddUser(login, "secret");
            var visitor = new Visitor();
            await visitor.SignIn(login, "secret");
            await SettingsTests.SignOut(visitor); // clears where an earlier page asked to come back to
            string page = await visitor.Get("/Pages/Authorization");
            // A wrong password leaves the visitor signed out, so the protected Settings page still
            // sends them to Authorization.
            await visitor.PostBack("/Pages/Authorization", page, ("loginAuth", login), ("passwordAuth", "wrong"), ("btnEnter", "Войти"));
            Assert.Equal("/Pages/Authorization", (await visitor.Http.GetAsync("/Pages/Settings.aspx")).RequestMessage.RequestUri.AbsolutePath);

            // CheckAuth returns an empty string for a correct pair, and one of two messages
            // otherwise.
            Assert.Equal("", (await visitor.Call("Authorization", "CheckAuth", new { loginAuth = login, passwordAuth = "secret" })).GetString());
            var response = await visitor.PostBack("/Pages/Authorization", page, ("loginAuth", login), ("passwordAuth", "secret"), ("btnEnter", "Войти"));

            Assert.Equal("/Pages/Ads", response.RequestMessage.RequestUri.AbsolutePath);
            Assert.Contains("href=\"/Pages/Settings.aspx\"", await response.Content.ReadAsStringAsync());
            // A visitor who is already signed in is sent from the sign-in page to Ads.
            Assert.Equal("/Pages/Ads", (await visitor.Http.GetAsync("/Pages/Authorization")).RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public async Task CheckAuthNamesAnUnknownUserAndAWrongPassword()
        {
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            Db.AddUser(login, "secret");
            var visitor = new Visitor();

            Assert.Equal("Данный пользователь не зарегистрирован", (await visitor.Call("Authorization", "CheckAuth", new { loginAuth = "x" + login, passwordAuth = "secret" })).GetString());
            Assert.Equal("Пароль не верный", (await visitor.Call("Authorization", "CheckAuth", new { loginAuth = login, passwordAuth = "wrong" })).GetString());
        }

        [Fact]
        public async Task PasswordRecoveryWithTheMailedCodeReplacesThePassword()
        {
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            Db.AddUser(login, "old");
            var visitor = new Visitor();

            // CheckRegSecond accepts only a registered mail. A wrong code is refused, a new
            // password is refused before the code is confirmed, and the right code is refused when
            // paired with another mail.
            Assert.False((await visitor.Call("Authorization", "CheckRegSecond", new { tbMail = "x" + login })).GetBoolean());
            Assert.True((await visitor.Call("Authorization", "CheckRegSecond", new { tbMail = login })).GetBoolean());
            Assert.False((await visitor.Call("Authorization", "btnCheckMail_Click", new { tbMail = login, tbCode = "000000x" })).GetBoolean());
            Assert.False((await visitor.Call("Authorization", "CheckNewPassword", new { tbMail = login, passwordReg = "new" })).GetBoolean());
            Assert.False((await visitor.Call("Authorization", "btnCheckMail_Click", new { tbMail = "x" + login, tbCode = Mail.CodeFor(login) })).GetBoolean());
            Assert.True((await visitor.Call("Authorization", "btnCheckMail_Click", new { tbMail = login, tbCode = Mail.CodeFor(login) })).GetBoolean());
            Assert.True((await visitor.Call("Authorization", "CheckNewPassword", new { tbMail = login, passwordReg = "new" })).GetBoolean());

            // A completed recovery signs the visitor in, and afterwards only the new password
            // works.
            Assert.Contains("href=\"/Pages/Settings.aspx\"", await visitor.Get("/Pages/Ads")); // signed in
            var other = new Visitor();
            Assert.Equal("Пароль не верный", (await other.Call("Authorization", "CheckAuth", new { loginAuth = login, passwordAuth = "old" })).GetString());
            Assert.Equal("", (await other.Call("Authorization", "CheckAuth", new { loginAuth = login, passwordAuth = "new" })).GetString());
        }
    }
}
