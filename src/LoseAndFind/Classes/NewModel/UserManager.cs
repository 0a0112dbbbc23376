/*
 * Reads and writes user accounts in a MySQL database and loads the id/title lookup tables. Every
 * public method opens its own connection through ConnectionPool, runs one parameterized command
 * and disposes it before returning, so calls share no state and need no order. Passwords are
 * hashed by HashPassword before RegisterUser or UpdateUserPassword store them, and
 * GetUserByLoginAndPassword reads the row by login and then verifies the stored "salt:hash" with
 * CheckPassword. The update and delete methods go through Execute, which binds @Id and @Value and
 * reports whether any row changed; the lookup getters go through GetList.
 */
using LoseAndFind.Classes.Model;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace LoseAndFind.Classes.NewModel
{
    public class UserManager
    {
        /// <summary>
        /// Returns the first matching row, or null when no row has this login. The client is then
        /// loaded from ClientManager with the user's own id, so this code expects a user and its
        /// client to share one id, as DeleteUserAndRelatedData also does.
        /// </summary>
        public static User GetUserByLogin(string login)
        {
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand("SELECT * FROM User WHERE login = @Login", connection))
                {
                    command.Parameters.AddWithValue("@Login", login);

                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Columns are found by name through GetOrdinal, so the column order of
                            // SELECT * does not matter, but a renamed column throws here.
                            User user = new User
                            {
                                id = reader.GetInt32(reader.GetOrdinal("id")),
                                login = reader.GetString(reader.GetOrdinal("login")),
                                password = reader.GetString(reader.GetOrdinal("password")),
                                idRole = reader.GetInt32(reader.GetOrdinal("idRole"))
                            };
                            user.client = ClientManager.GetClientById(user.id);
                            return user;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gives null both for an unknown login and for a wrong password, so a caller cannot tell
        /// the two cases apart from this result alone.
        /// </summary>
        public static User GetUserByLoginAndPassword(string login, string password)
        {
            User user = GetUserByLogin(login);
            // The && short-circuits, so CheckPassword runs only when a row was found and
            // user.password can be read.
            return user != null && CheckPassword(password, user.password) ? user : null;
        }

        // Пароль хранится не открытым текстом, а как "соль:хеш" PBKDF2 (SHA-256) в Base64
        public static string HashPassword(string password)
        {
            // A fresh 16-byte salt is drawn on each call, so hashing the same password twice gives
            // two different strings. For this reason CheckPassword recomputes the hash with the
            // stored salt instead of comparing against new HashPassword output.
            byte[] salt = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            // Base64 of the 16-byte salt is 24 characters and of the 32-byte hash is 44, so the
            // stored value is 24 + 1 + 44 = 69 characters. Base64 never contains ':', so the
            // separator is unambiguous.
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Pbkdf2(password, salt));
        }

        public static bool CheckPassword(string password, string stored)
        {
            // A stored value without exactly one colon gives false rather than an exception. A
            // part that is not valid Base64, however, makes Convert.FromBase64String throw
            // FormatException.
            string[] parts = stored.Split(':');
            return parts.Length == 2 && Pbkdf2(password, Convert.FromBase64String(parts[0])).SequenceEqual(Convert.FromBase64String(parts[1]));
        }

        private static byte[] Pbkdf2(string password, byte[] salt)
        {
            // The 10000 iterations, SHA-256 and 32-byte length must stay as they are: changing any
            // of them makes every stored hash fail verification.
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA256))
            {
                return pbkdf2.GetBytes(32);
            }
        }

        public static User RegisterUser(int idRole, string login, string password)
        {
            // The INSERT and LAST_INSERT_ID run as one batch on one connection. The INSERT returns
            // no rows, so ExecuteScalar returns the id that this insert generated.
            string sqlQuery = "INSERT INTO User (idRole, login, password) VALUES (@IdRole, @Login, @Password); SELECT LAST_INSERT_ID();";
            int newId = 0;
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@IdRole", idRole);
                    command.Parameters.AddWithValue("@Login", login);
                    command.Parameters.AddWithValue("@Password", HashPassword(password));
                    connection.Open();
                    newId = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            // newId keeps its starting value of 0 when no id comes back, and the method then
            // returns null. The returned User holds the password as it was passed in, while the
            // row holds its hash. Its client is not loaded.
            if (newId > 0)
            {
                return new User
                {
                    id = newId,
                    idRole = idRole,
                    login = login,
                    password = password
                };
            }
            return null;
        }

        public static bool UpdateUserPassword(int id, string password)
        {
            // Stores the same "salt:hash" format that RegisterUser writes, so CheckPassword can
            // verify the new password afterwards.
            return Execute("UPDATE User SET password = @Value WHERE id = @Id", id, HashPassword(password));
        }

        public static bool UpdateUserLogin(int id, string login)
        {
            return Execute("UPDATE User SET login = @Value WHERE id = @Id", id, login);
        }

        public static bool UpdateClientName(int id, string name)
        {
            // Here the id is matched against Client.id, not User.id.
            return Execute("UPDATE Client SET name = @Value WHERE id = @Id", id, name);
        }

        // Пользователь, его клиент, его объявления с питомцами и все связанные избранные
        public static bool DeleteUserAndRelatedData(int id)
        {
            // The statements run in this order: likes first, then pets whose id equals an ad id of
            // this client, then the ads, the client and the user. Each row that refers to another
            // row is removed before the row it refers to. @Value is bound to null and is not used
            // by this SQL.
            return Execute("DELETE FROM AdInLikes WHERE idClient = @Id OR idAd IN (SELECT id FROM Ad WHERE idClient = @Id); " +
                           "DELETE FROM Pet WHERE id IN (SELECT id FROM Ad WHERE idClient = @Id); " +
                           "DELETE FROM Ad WHERE idClient = @Id; " +
                           "DELETE FROM Client WHERE id = @Id; " +
                           "DELETE FROM User WHERE id = @Id;", id, null);
        }

        private static bool Execute(string sqlQuery, int id, string value)
        {
            int rowsAffected = 0;
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);
                    command.Parameters.AddWithValue("@Value", value);
                    connection.Open();
                    rowsAffected = command.ExecuteNonQuery();
                }
            }
            return rowsAffected > 0;
        }

        public static List<TypeUser> GetTypesUser()
        {
            // Each lookup getter passes a fixed table name and a factory that turns an (id, title)
            // pair into its model type.
            return GetList("TypeUser", (id, title) => new TypeUser { id = id, title = title });
        }

        public static List<Model.Type> GetTypes()
        {
            return GetList("Type", (id, title) => new Model.Type { id = id, title = title });
        }

        public static List<LoseOrFind> GetLoseOrFinds()
        {
            return GetList("LoseOrFind", (id, title) => new LoseOrFind { id = id, title = title });
        }

        public static List<Color> GetColors()
        {
            return GetList("Color", (id, title) => new Color { id = id, title = title });
        }

        public static List<BreedDog> GetBreedDogs()
        {
            return GetList("BreedDog", (id, title) => new BreedDog { id = id, title = title });
        }

        public static List<BreedCat> GetBreedCats()
        {
            return GetList("BreedCat", (id, title) => new BreedCat { id = id, title = title });
        }

        public static List<MaleDog> GetMaleDogs()
        {
            return GetList("MaleDog", (id, title) => new MaleDog { id = id, title = title });
        }

        public static List<MaleCat> GetMaleCats()
        {
            return GetList("MaleCat", (id, title) => new MaleCat { id = id, title = title });
        }

        // Справочник по порядку id: индекс в выпадающем списке соответствует id
        private static List<T> GetList<T>(string table, Func<int, string, T> create)
        {
            List<T> items = new List<T>();
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                // The table name is concatenated into the SQL because identifiers cannot be bound
                // as parameters. Only the literal names from the getters above reach it.
                using (MySqlCommand command = new MySqlCommand("SELECT id, title FROM " + table + " ORDER BY id", connection))
                {
                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position, 0 for id and 1 for title, so title
                            // must not be NULL, or GetString throws. An empty table gives an empty
                            // list.
                            items.Add(create(reader.GetInt32(0), reader.GetString(1)));
                        }
                    }
                }
            }
            return items;
        }
    }
}
