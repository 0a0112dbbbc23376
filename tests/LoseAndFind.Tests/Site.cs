using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LoseAndFind.Tests
{
    // A visitor of the running site (scripts/start.sh): keeps its cookies as a browser does.
    public class Visitor
    {
        /// <summary>
        /// Http is exposed for requests that must not assert 200, such as reading where a redirect
        /// led.
        /// </summary>
        public readonly HttpClient Http;

        public Visitor()
        {
            // Each visitor has its own CookieContainer, so sessions never mix. The handler follows
            // redirects, so RequestMessage.RequestUri is the final page.
            Http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080") };
        }

        public async Task<string> Get(string path)
        {
            HttpResponseMessage response = await Http.GetAsync(path);
            // Redirects are followed first; any final status other than 200 fails the test.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadAsStringAsync();
        }

        // A page method, as the pages' scripts call it: answers the "d" of {"d": result}.
        public async Task<JsonElement> Call(string page, string method, object args)
        {
            // The property names of args must match the page method's parameter names.
            var content = new StringContent(JsonSerializer.Serialize(args), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await Http.PostAsync("/Pages/" + page + ".aspx/" + method, content);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("d");
        }

        // Signs in through the log-in page as a person would; answers where that led.
        public async Task<string> SignIn(string login, string password)
        {
            // The page is fetched first, for the hidden fields the postback needs.
            string page = await Get("/Pages/Authorization");
            // CheckAuth is asked first, as the page's script does, and any error text fails the
            // sign-in.
            Assert.Equal("", (await Call("Authorization", "CheckAuth", new { loginAuth = login, passwordAuth = password })).GetString());
            var response = await PostBack("/Pages/Authorization", page, ("loginAuth", login), ("passwordAuth", password), ("btnEnter", "Войти"));
            // This is the path of the last request after redirects.
            return response.RequestMessage.RequestUri.PathAndQuery;
        }

        // The MakeAd form as its script sends it (multipart, each dropdown's index), to MakeAd.aspx/UploadFile or /SaveChangesAdv.
        public async Task<HttpResponseMessage> SendAd(string method, string title, string address, int type, int breed, byte[] photo,
            string description = null, string fileName = "photo.png")
        {
            var form = new MultipartFormDataContent();
            // Fields that the test does not vary are fixed, and each dropdown is sent as an index.
            foreach (var (name, value) in new[] { ("tbTitle", title), ("txtDescription", description ?? "Описание " + title), ("tbAddress", address),
                ("ddlLoseOrFind", "1"), ("ddlType", type.ToString()), ("ddlBreed", breed.ToString()), ("ddlColor", "3"), ("ddlMale", "2"),
                ("cbIsChipping", "true"), ("cbIsCollar", "false"), ("cbIsCastrated", "true") })
                form.Add(new StringContent(value), name);
            // Without a photo, the file part is left out entirely.
            if (photo != null) form.Add(new ByteArrayContent(photo), "fileUpload", fileName);
            return await Http.PostAsync("/Pages/MakeAd.aspx/" + method, form);
        }

        // A postback of the page's form: its hidden fields, then each control (by id) with its value, a string or
        // a file's bytes (with its name, or as photo.png); follows the redirect.
        public async Task<HttpResponseMessage> PostBack(string path, string html, params (string id, object value)[] controls)
        {
            var form = new MultipartFormDataContent();
            // The regex needs the attributes in the order type, name, id, value. Values are
            // HTML-decoded because the page writes them encoded.
            foreach (Match hidden in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form.Add(new StringContent(WebUtility.HtmlDecode(hidden.Groups[2].Value)), hidden.Groups[1].Value);
            foreach (var (id, value) in controls)
            {
                // The full name, such as ctl00$content$loginAuth, is found by the id after its
                // last '$'. An id not on the page gives an empty name.
                string name = Regex.Match(html, "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
                // byte[] is tested first, then the tuple; any other value must be a string, or the
                // cast throws.
                if (value is byte[] file) form.Add(new ByteArrayContent(file), name, "photo.png");
                else if (value is (byte[] bytes, string fileName)) form.Add(new ByteArrayContent(bytes), name, fileName);
                else form.Add(new StringContent((string)value), name);
            }
            return await Http.PostAsync(path, form);
        }
    }

    // Mail that the SMTP stand-in saved.
    public static class Mail
    {
        // The confirmation code in the newest message to this address.
        public static string CodeFor(string address)
        {
            // Descending file names are taken as newest first. The "\r\n" keeps an address from
            // matching a longer one that begins with it.
            string message = Directory.GetFiles(Path.Combine(Db.Root, ".run/mail")).OrderByDescending(f => f)
                .Select(File.ReadAllText).First(m => m.Contains("To: " + address + "\r\n"));
            // The code is six bold digits in the body; when none are found, the result is an empty
            // string.
            return Regex.Match(Body(message), "<b>(\\d{6})</b>").Groups[1].Value;
        }

        // The decoded body of a saved message (Mono sends it in base64).
        public static string Body(string message) =>
            Encoding.UTF8.GetString(Convert.FromBase64String(message.Substring(message.IndexOf("\r\n\r\n")).Trim()));
    }

    // The site's database, with the settings of its Web.config.
    public static class Db
    {
        /// <summary>
        /// Root is found by walking up from the test binaries to the folder holding
        /// src/LoseAndFind/Web.config. If no folder has it, the walk reaches a null directory and
        /// throws.
        /// </summary>
        public static readonly string Root = FindRoot(AppContext.BaseDirectory);

        static string FindRoot(string dir) =>
            File.Exists(Path.Combine(dir, "src/LoseAndFind/Web.config")) ? dir : FindRoot(Path.GetDirectoryName(dir));

        /// <summary>
        /// An absent key gives an empty value.
        /// </summary>
        static string Setting(string config, string key) =>
            Regex.Match(config, "key=\"" + key + "\" value=\"([^\"]*)\"").Groups[1].Value;

        /// <summary>
        /// Static initializers run in text order, so Root must stay above this field or Build would
        /// read it as null.
        /// </summary>
        static readonly string ConnectionString = Build();

        static string Build()
        {
            string config = File.ReadAllText(Path.Combine(Root, "src/LoseAndFind/Web.config"));
            return $"Server={Setting(config, "DbHost")};Port={Setting(config, "DbPort")};Database={Setting(config, "DbName")};" +
                   $"User ID={Setting(config, "DbUser")};Password={Setting(config, "DbPassword")}";
        }

        public static object Scalar(string sql, params (string, object)[] parameters)
        {
            // Each query opens its own connection, and disposing closes it.
            using var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            using var command = new MySqlCommand(sql, connection);
            foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
            return command.ExecuteScalar();
        }

        // The password as the site keeps it: "salt:hash" in Base64, PBKDF2 with SHA-256.
        static string Hash(string password)
        {
            // A new 16-byte salt per call means the same password never gives the same string. The
            // result is 24 Base64 characters of salt, a colon, and 44 of the 32-byte hash, 69 in
            // all.
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32));
        }

        // A user with a client and no photo, as the registration leaves them; answers the id.
        public static int AddUser(string login, string password)
        {
            // Both statements run on one connection, so LAST_INSERT_ID() is this insert's id.
            int id = Convert.ToInt32(Scalar("INSERT INTO User (login, password, idRole) VALUES (@l, @p, 1); SELECT LAST_INSERT_ID();", ("@l", login), ("@p", Hash(password))));
            string folder = Guid.NewGuid().ToString();
            // The photo folder exists on disk before the Client row names it.
            Directory.CreateDirectory(Path.Combine(Root, "src/LoseAndFind/Resources/Clients", folder));
            // The values are positional, so they follow the Client table's column order.
            Scalar("INSERT INTO Client VALUES (@id, 'Анна', NOW(), '+79990001122', 1, @img)", ("@id", id), ("@img", folder));
            return id;
        }

        // An ad with its pet (a dog) and photo; answers the ad's id.
        public static int AddAd(int idClient, string title, int idStatus)
        {
            string folder = Guid.NewGuid().ToString();
            Directory.CreateDirectory(Path.Combine(Root, "src/LoseAndFind/Resources/Animals", folder));
            // Every ad gets the same picture, copied under the name photo.png.
            File.Copy(Path.Combine(Root, "src/LoseAndFind/Resources/picture.png"), Path.Combine(Root, "src/LoseAndFind/Resources/Animals", folder, "photo.png"));
            int id = Convert.ToInt32(Scalar("INSERT INTO Ad (idClient, title, town, image, dataPublication, description, idStatus) " +
                "VALUES (@c, @t, 'Москва', @img, NOW(), 'Описание', @s); SELECT LAST_INSERT_ID();", ("@c", idClient), ("@t", title), ("@img", folder), ("@s", idStatus)));
            // The Pet row takes the ad's id as its own, and its values are positional.
            Scalar("INSERT INTO Pet VALUES (@id, 2, 1, 3, 1, 1, 0, 1, 1)", ("@id", id));
            return id;
        }
    }
}
