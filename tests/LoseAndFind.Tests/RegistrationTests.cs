/*
 * Runs the registration page of the running site end to end. A Visitor asks for a mailed code
 * through CheckRegSecond, reads the code back with Mail.CodeFor, confirms it with
 * btnCheckMail_Click and then posts the form back, while Db checks what the database holds. The
 * tests depend on that order: the Visitor's cookies carry the confirmation from the page method to
 * the later postback. Each test uses a fresh random login, so runs never meet an existing account.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace LoseAndFind.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public async Task SignUpWithTheMailedCodeCreatesTheAccountAndSignsIn()
        {
            // The "N" format gives 32 hex digits without dashes, so each run registers an address
            // that is not yet in use.
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            var visitor = new Visitor();
            // The HTML is kept because PostBack takes the hidden fields and prefixed control names
            // from it, and both postbacks below reuse it.
            string page = await visitor.Get("/Pages/Registration");
            (string, object)[] form = { ("loginReg", login), ("passwordReg", "pass1"), ("passwordConfirmReg", "pass1"), ("tbNameReg", "Борис"),
                ("tbNumberPhone", "+79991234567"), ("cbTypeUser", "Волонтёр"), ("btnReg", "Зарегистрироваться") };

            // A null "d" means the address is free and a code was mailed to it; a taken address
            // answers an empty string instead, as the last test shows.
            Assert.Equal(JsonValueKind.Null, (await visitor.Call("Registration", "CheckRegSecond", new { loginReg = login })).ValueKind);
            string code = Mail.CodeFor(login);
            string otherLogin = "other" + login; // a second visitor asks for a code before the first confirms
            Assert.Equal(JsonValueKind.Null, (await new Visitor().Call("Registration", "CheckRegSecond", new { loginReg = otherLogin })).ValueKind);
            // Posting the full form before any code is confirmed must not insert a User row for
            // this login.
            await visitor.PostBack("/Pages/Registration", page, form); // not confirmed yet: no account
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM User WHERE login = @l", ("@l", login)));
            // A wrong code is refused, and the next call shows that a valid code is tied to the
            // address it was mailed to.
            Assert.False((await visitor.Call("Registration", "btnCheckMail_Click", new { loginReg = login, tbCode = "x" })).GetBoolean());
            Assert.False((await visitor.Call("Registration", "btnCheckMail_Click", new { loginReg = otherLogin, tbCode = code })).GetBoolean());
            Assert.True((await visitor.Call("Registration", "btnCheckMail_Click", new { loginReg = login, tbCode = code })).GetBoolean());
            var response = await visitor.PostBack("/Pages/Registration", page, form);

            Assert.Equal("/Pages/Ads", response.RequestMessage.RequestUri.AbsolutePath);
            Assert.DoesNotContain("/Pages/Registration", await response.Content.ReadAsStringAsync()); // header of a signed-in visitor
            Assert.Equal("Волонтёр", Db.Scalar("SELECT TypeUser.title FROM User JOIN Client ON Client.id = User.id JOIN TypeUser ON TypeUser.id = Client.idTypeUser WHERE login = @l", ("@l", login)));
            Assert.NotEqual("pass1", Db.Scalar("SELECT password FROM User WHERE login = @l", ("@l", login))); // kept as a hash
            // An empty answer from CheckAuth means the credentials were accepted; a new Visitor is
            // used so no session cookie helps.
            Assert.Equal("", (await new Visitor().Call("Authorization", "CheckAuth", new { loginAuth = login, passwordAuth = "pass1" })).GetString());
            // Client.image holds the name of the client's folder under Resources/Clients, which
            // registration must create on disk.
            string folder = (string)Db.Scalar("SELECT image FROM Client JOIN User ON User.id = Client.id WHERE login = @l", ("@l", login));
            Assert.True(Directory.Exists(Path.Combine(Db.Root, "src/LoseAndFind/Resources/Clients", folder)));
        }

        [Fact]
        public async Task AnEmailRegisteredAfterItsCodeWasConfirmedIsNotSignedInto()
        {
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            var visitor = new Visitor();
            string page = await visitor.Get("/Pages/Registration");
            await visitor.Call("Registration", "CheckRegSecond", new { loginReg = login });
            Assert.True((await visitor.Call("Registration", "btnCheckMail_Click", new { loginReg = login, tbCode = Mail.CodeFor(login) })).GetBoolean());
            // The account is inserted directly between confirmation and postback, so the address
            // is already taken when the form arrives.
            Db.AddUser(login, "secret"); // meanwhile, in another tab

            await visitor.PostBack("/Pages/Registration", page, ("loginReg", login), ("passwordReg", "pass1"), ("passwordConfirmReg", "pass1"),
                ("tbNameReg", "Борис"), ("tbNumberPhone", "+79991234567"), ("cbTypeUser", "Волонтёр"), ("btnReg", "Зарегистрироваться"));

            // Settings redirects a visitor who is not signed in to Authorization, so this proves
            // the postback did not sign into the other account.
            Assert.Equal("/Pages/Authorization", (await visitor.Http.GetAsync("/Pages/Settings.aspx")).RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public async Task SignUpWithARegisteredEmailIsRefused()
        {
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            Db.AddUser(login, "secret");

            Assert.Equal("", (await new Visitor().Call("Registration", "CheckRegSecond", new { loginReg = login })).GetString());
        }
    }
}
