using System;
using System.IO;
using System.Net;
using System.Net.Http;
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
        public readonly HttpClient Http;

        public Visitor()
        {
            Http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080") };
        }

        public async Task<string> Get(string path)
        {
            HttpResponseMessage response = await Http.GetAsync(path);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadAsStringAsync();
        }
    }

    // The site's database, with the settings of its Web.config.
    public static class Db
    {
        static readonly string Root = FindRoot(AppContext.BaseDirectory);

        static string FindRoot(string dir) =>
            File.Exists(Path.Combine(dir, "src/LoseAndFind/Web.config")) ? dir : FindRoot(Path.GetDirectoryName(dir));

        static string Setting(string config, string key) =>
            Regex.Match(config, "key=\"" + key + "\" value=\"([^\"]*)\"").Groups[1].Value;

        static string ConnectionString()
        {
            string config = File.ReadAllText(Path.Combine(Root, "src/LoseAndFind/Web.config"));
            return $"Server={Setting(config, "DbHost")};Port={Setting(config, "DbPort")};Database={Setting(config, "DbName")};" +
                   $"User ID={Setting(config, "DbUser")};Password={Setting(config, "DbPassword")}";
        }

        public static object Scalar(string sql, params (string, object)[] parameters)
        {
            using var connection = new MySqlConnection(ConnectionString());
            connection.Open();
            using var command = new MySqlCommand(sql, connection);
            foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
            return command.ExecuteScalar();
        }

        // A user with a client and no photo, as the registration leaves them; answers the id.
        public static int AddUser(string login, string password)
        {
            int id = Convert.ToInt32(Scalar("INSERT INTO User (login, password, idRole) VALUES (@l, @p, 1); SELECT LAST_INSERT_ID();", ("@l", login), ("@p", password)));
            Scalar("INSERT INTO Client VALUES (@id, 'Анна', NOW(), '+79990001122', 1, @img)", ("@id", id), ("@img", Guid.NewGuid().ToString()));
            return id;
        }

        // An ad with its pet (a dog); answers the ad's id.
        public static int AddAd(int idClient, string title, int idStatus)
        {
            int id = Convert.ToInt32(Scalar("INSERT INTO Ad (idClient, title, town, image, dataPublication, description, idStatus) " +
                "VALUES (@c, @t, 'Москва', 'none', NOW(), 'Описание', @s); SELECT LAST_INSERT_ID();", ("@c", idClient), ("@t", title), ("@s", idStatus)));
            Scalar("INSERT INTO Pet VALUES (@id, 2, 1, 3, 1, 1, 0, 1, 1)", ("@id", id));
            return id;
        }
    }
}
