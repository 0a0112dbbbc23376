/*
 * End-to-end tests that drive the ad pages through Visitor and check the results in the database
 * with Db. Each test creates its own user with a GUID login, so tests can share one database
 * without clashing. They cover posting with and without a photo, coming back to a page after
 * signing in, viewing as owner and as a stranger, editing, archiving, republishing and deleting.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace LoseAndFind.Tests
{
    public class AdvTests
    {
        /// <summary>
        /// Read once for the class and reused as the uploaded picture and as the expected file
        /// size.
        /// </summary>
        static readonly byte[] Photo = File.ReadAllBytes(Path.Combine(Db.Root, "src/LoseAndFind/Resources/picture.png"));

        /// <summary>
        /// The returned id is also used as the client id in Db.AddAd, matching the shared user and
        /// client id in UserManager.
        /// </summary>
        static async Task<(Visitor, int)> SignedInOwner()
        {
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            int id = Db.AddUser(login, "secret");
            var visitor = new Visitor();
            await visitor.SignIn(login, "secret");
            return (visitor, id);
        }

        [Fact]
        public async Task PostAnAdSavesAdPetAndPhoto()
        {
            var (owner, client) = await SignedInOwner();
            string page = await owner.Get("/Pages/MakeAd");
            Assert.Contains("<option value=\"Собака\">Собака</option>", page);
            Assert.Contains("Лабрадор", (await owner.Call("MakeAd", "GetDropdownData", new { type = 1 })).GetProperty("ddl").ToString());

            string title = "Пёс " + Guid.NewGuid().ToString("N");
            var response = await owner.SendAd("UploadFile", title, "Москва, Тверской район, улица Ленина, 5", 1, 2, Photo);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The address is split at its commas into town, region, street and house, and the
            // parts keep their leading spaces. CONCAT_WS with '|' makes this visible: "Москва|
            // Тверской район|…".
            Assert.Equal("Москва| Тверской район| улица Ленина| 5|" + client,
                Db.Scalar("SELECT CONCAT_WS('|', town, region, street, house, idClient) FROM Ad WHERE title = @t AND idStatus = 1", ("@t", title)));
            Assert.Equal("Лабрадор", Db.Scalar("SELECT BreedDog.title FROM Ad JOIN Pet ON Pet.id = Ad.id JOIN BreedDog ON BreedDog.id = Pet.idBreed WHERE Ad.title = @t", ("@t", title)));
            string folder = (string)Db.Scalar("SELECT image FROM Ad WHERE title = @t", ("@t", title));
            // Ad.image names a folder under Resources/Animals that holds exactly one file,
            // photo.png.
            Assert.Equal("photo.png", Path.GetFileName(Directory.GetFiles(Path.Combine(Db.Root, "src/LoseAndFind/Resources/Animals", folder)).Single()));

            string second = "Кот " + Guid.NewGuid().ToString("N"); // with no description of its own
            Assert.Equal(HttpStatusCode.OK, (await owner.SendAd("UploadFile", second, "Москва", 2, 1, Photo, "")).StatusCode);
            // An empty description is stored as NULL, which comes back as DBNull.Value.
            Assert.Equal(DBNull.Value, Db.Scalar("SELECT description FROM Ad WHERE title = @t", ("@t", second)));
        }

        [Fact]
        public async Task PostingWithoutAPhotoSavesNothing()
        {
            var (owner, _) = await SignedInOwner();
            string title = "Без фото " + Guid.NewGuid().ToString("N");

            // All three attempts use one title, so the final COUNT of zero covers all of them.
            // These are: no file, a picture sent under a .txt name, and a visitor who is not
            // signed in.
            var response = await owner.SendAd("UploadFile", title, "Москва", 2, 1, null);
            var notAPicture = await owner.SendAd("UploadFile", title, "Москва", 2, 1, Photo, null, "notes.txt");
            var anonymous = await new Visitor().SendAd("UploadFile", title, "Москва", 2, 1, Photo);

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, notAPicture.StatusCode);
            Assert.Equal("/Pages/Authorization", anonymous.RequestMessage.RequestUri.AbsolutePath);
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM Ad WHERE title = @t", ("@t", title)));
        }

        [Fact]
        public async Task AnAnonymousVisitorToMakeAdLogsInAndComesBackToMakeAd()
        {
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            Db.AddUser(login, "secret");
            var visitor = new Visitor();

            // A visitor who is not signed in is sent to the sign-in page. After signing in, only
            // this visitor goes back to MakeAd, and someone else who signs in meanwhile lands on
            // Ads.
            Assert.Equal("/Pages/Authorization", (await visitor.Http.GetAsync("/Pages/MakeAd")).RequestMessage.RequestUri.AbsolutePath);
            string otherLogin = "other" + login; // who logs in meanwhile is not sent there
            Db.AddUser(otherLogin, "secret");
            Assert.Equal("/Pages/Ads", await new Visitor().SignIn(otherLogin, "secret"));
            Assert.Equal("/Pages/MakeAd", await visitor.SignIn(login, "secret"));
        }

        [Fact]
        public async Task TheAdPageShowsTheAdAndItsOwnerToOthersAndTheOwnerButtonsToTheOwner()
        {
            var (owner, client) = await SignedInOwner();
            int ad = Db.AddAd(client, "Смотрим " + Guid.NewGuid().ToString("N"), 1);

            string html = await new Visitor().Get("/Pages/Adv?advertisementId=" + ad);
            foreach (string text in new[] { "Смотрим", "Потерялся", "Собака", "Лабрадор", "Рыжий", "Короткая", "Москва", "Описание", "Анна", "Частное лицо", "Аккаунт с ", "+79990001122" })
                Assert.Contains(text, html);
            // The ctl00_MainContent_ prefix comes from the control being rendered inside the
            // master page's content area.
            Assert.Contains("Чипирован: <span id=\"ctl00_MainContent_lblIsChippingValue\">Да</span>", html);
            Assert.DoesNotContain("btnEditAdv", html);
            Assert.DoesNotContain("Объявление в архиве", html);

            string own = await owner.Get("/Pages/Adv?advertisementId=" + ad);
            Assert.Contains("btnEditAdv", own);
            // The search starts at divInfoAccount, so it checks that the account block is hidden
            // for the owner.
            Assert.Contains("display:none", own.Substring(own.IndexOf("divInfoAccount")));

            Db.Scalar("UPDATE Ad SET idStatus = 2 WHERE id = @id", ("@id", ad));
            Assert.Contains("Объявление в архиве", await new Visitor().Get("/Pages/Adv?advertisementId=" + ad));

            // Removes the owner's picture folder to check that the ad page still renders without
            // it.
            Directory.Delete(Path.Combine(Db.Root, "src/LoseAndFind/Resources/Clients", (string)Db.Scalar("SELECT image FROM Client WHERE id = @id", ("@id", client))));
            Assert.Contains("Смотрим", await new Visitor().Get("/Pages/Adv?advertisementId=" + ad)); // the owner's default picture
        }

        [Fact]
        public async Task LoggingInFromAnAdComesBackToThatAd()
        {
            var (_, client) = await SignedInOwner();
            int ad = Db.AddAd(client, "Вернуться", 1);
            string login = Guid.NewGuid().ToString("N") + "@example.com";
            Db.AddUser(login, "secret");
            var visitor = new Visitor();

            await visitor.Get("/Pages/Adv?advertisementId=" + ad);
            // This call, made before signing in, records the ad page as the place to return to.
            await visitor.Call("Adv", "btnChangeValueOfPage", new { });

            Assert.Equal("/Pages/Adv?advertisementId=" + ad, await visitor.SignIn(login, "secret"));
        }

        [Fact]
        public async Task TheOwnerEditsAnAdAndTheAdPageShowsTheNewValues()
        {
            var (owner, client) = await SignedInOwner();
            int ad = Db.AddAd(client, "Старый заголовок", 1);
            string path = "/Pages/Adv?advertisementId=" + ad;

            var edit = await owner.PostBack(path, await owner.Get(path), ("btnEditAdv", "Редактировать"));
            string form = await edit.Content.ReadAsStringAsync();
            Assert.Equal("/Pages/MakeAd", edit.RequestMessage.RequestUri.AbsolutePath);
            Assert.Contains("value=\"Старый заголовок\"", form);
            Assert.Contains("btnSaveChanges", form);

            // SendAd carries no ad id, so the ad being saved comes from the edit postback this
            // visitor made just before. Empty photo bytes keep the old photo, as the file size
            // check shows.
            var saved = await owner.SendAd("SaveChangesAdv", "Новый заголовок", "Казань", 2, 3, new byte[0]); // no new photo chosen
            Assert.Equal(HttpStatusCode.OK, saved.StatusCode);
            string folder = (string)Db.Scalar("SELECT image FROM Ad WHERE id = @id", ("@id", ad));
            Assert.Equal(Photo.Length, new FileInfo(Path.Combine(Db.Root, "src/LoseAndFind/Resources/Animals", folder, "photo.png")).Length);

            string html = await owner.Get(path);
            Assert.Contains("Новый заголовок", html);
            Assert.Contains("Кошка", html);
            Assert.Contains("Сиамская", html);
            Assert.Contains("Казань", html);
        }

        [Fact]
        public async Task TheOwnerArchivesRepublishesAndDeletesAnAd()
        {
            var (owner, client) = await SignedInOwner();
            int ad = Db.AddAd(client, "Архив", 1);
            int other = Db.AddAd(client, "Другое", 1);
            string path = "/Pages/Adv?advertisementId=" + ad;

            string page = await owner.Get(path);
            // Another visitor opens a different ad between the owner's GET and postback. The close
            // must still act on the owner's ad, and the other ad keeps status 1.
            await new Visitor().Get("/Pages/Adv?advertisementId=" + other); // someone else looks at another ad meanwhile
            var closed = await (await owner.PostBack(path, page, ("btnCloseAdv", "Снять с публикации"))).Content.ReadAsStringAsync();
            Assert.Contains("localStorage.setItem('deletionMessage', 'Объявление помещено в архив.'); window.location.href = 'Settings.aspx?section=divMyAds';", closed);
            Assert.Equal(2, Db.Scalar("SELECT idStatus FROM Ad WHERE id = @id", ("@id", ad)));
            Assert.Equal(1, Db.Scalar("SELECT idStatus FROM Ad WHERE id = @id", ("@id", other)));

            await owner.PostBack(path, await owner.Get(path), ("btnBackAdv", "Опубликовать снова"));
            Assert.Equal(1, Db.Scalar("SELECT idStatus FROM Ad WHERE id = @id", ("@id", ad)));

            // The status is set to 2 directly so that the delete button acts on an archived ad.
            Db.Scalar("UPDATE Ad SET idStatus = 2 WHERE id = @id", ("@id", ad));
            await owner.PostBack(path, await owner.Get(path), ("btnDeleteAdv", "Удалить навсегда"));
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM Ad WHERE id = @id", ("@id", ad)));
        }
    }
}
