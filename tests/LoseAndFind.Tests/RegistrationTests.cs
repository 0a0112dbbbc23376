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
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            var visitor = new Visitor();
            string page = await visitor.Get("/Pages/Registration");

            Assert.Equal(JsonValueKind.Null, (await visitor.Call("Registration", "CheckRegSecond", new { loginReg = login })).ValueKind);
            Assert.False((await visitor.Call("Registration", "btnCheckMail_Click", new { loginReg = login, tbCode = "x" })).GetBoolean());
            Assert.True((await visitor.Call("Registration", "btnCheckMail_Click", new { loginReg = login, tbCode = Mail.CodeFor(login) })).GetBoolean());
            var response = await visitor.PostBack("/Pages/Registration", page, ("loginReg", login), ("passwordReg", "pass1"),
                ("passwordConfirmReg", "pass1"), ("tbNameReg", "Борис"), ("tbNumberPhone", "+79991234567"), ("cbTypeUser", "Волонтёр"), ("btnReg", "Зарегистрироваться"));

            Assert.Equal("/Pages/Ads", response.RequestMessage.RequestUri.AbsolutePath);
            Assert.DoesNotContain("/Pages/Registration", await response.Content.ReadAsStringAsync()); // header of a signed-in visitor
            Assert.Equal("Волонтёр", Db.Scalar("SELECT TypeUser.title FROM User JOIN Client ON Client.id = User.id JOIN TypeUser ON TypeUser.id = Client.idTypeUser WHERE login = @l AND password = 'pass1'", ("@l", login)));
            string folder = (string)Db.Scalar("SELECT image FROM Client JOIN User ON User.id = Client.id WHERE login = @l", ("@l", login));
            Assert.True(Directory.Exists(Path.Combine(Db.Root, "src/LoseAndFind/Resources/Clients", folder)));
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
