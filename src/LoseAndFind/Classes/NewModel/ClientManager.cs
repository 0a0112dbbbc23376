/*
 * Stores and loads Client rows and resolves a client's TypeUser. Each method takes its own
 * connection from ConnectionPool.OpenConnection, opens it and disposes it at the end of a using
 * block. GetClientById calls GetTypeUserById while its own reader is still open, so the two
 * connections are held together, and AdManager.GetAdById calls GetClientById the same way.
 */
using LoseAndFind.Classes.Model;
using MySql.Data.MySqlClient;
using System;

namespace LoseAndFind.Classes.NewModel
{
    public class ClientManager
    {

        /// <summary>
        /// Inserts a client with the id the caller supplies and returns a Client built from the
        /// arguments; its typeUser is not filled in here.
        /// </summary>
        public static Client RegisterClient(int id, string name, DateTime dateRegistration, string numberPhone, int idTypeUser, string image)
        {
            string sqlQuery = "INSERT INTO Client (id, name, dateRegistration, numberPhone, idTypeUser, image) " +
                              "VALUES (@Id, @Name, @DateRegistration, @NumberPhone, @IdTypeUser, @Image); " +
                              "SELECT LAST_INSERT_ID();";
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);
                    command.Parameters.AddWithValue("@Name", name);
                    command.Parameters.AddWithValue("@DateRegistration", dateRegistration);
                    command.Parameters.AddWithValue("@NumberPhone", numberPhone);
                    command.Parameters.AddWithValue("@IdTypeUser", idTypeUser);
                    command.Parameters.AddWithValue("@Image", image);

                    connection.Open();
                    // The id parameter is overwritten with the scalar from SELECT
                    // LAST_INSERT_ID(), and that value, not the one passed in, decides the result.
                    // A value above 0 gives a Client carrying it, and any other value gives null.
                    id = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            if (id > 0)
            {
                return new Client
                {
                    id = id,
                    name = name,
                    dateRegistration = dateRegistration,
                    numberPhone = numberPhone,
                    idTypeUser = idTypeUser,
                    image = image
                };
            }
            return null;
        }

        /// <summary>
        /// Returns the client with its TypeUser attached, or null when no row has this id.
        /// </summary>
        public static Client GetClientById(int id)
        {
            string sqlQuery = "SELECT * FROM Client WHERE id = @Id";

            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);

                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Every column here, including numberPhone and image, is read without
                            // a NULL check, so these columns are expected to hold values.
                            Client client = new Client
                            {
                                id = reader.GetInt32(reader.GetOrdinal("id")),
                                name = reader.GetString(reader.GetOrdinal("name")),
                                dateRegistration = reader.GetDateTime(reader.GetOrdinal("dateRegistration")),
                                numberPhone = reader.GetString(reader.GetOrdinal("numberPhone")),
                                idTypeUser = reader.GetInt32(reader.GetOrdinal("idTypeUser")),
                                image = reader.GetString(reader.GetOrdinal("image"))
                            };
                            // This lookup comes after the Client is built because it needs
                            // idTypeUser. If the TypeUser row is missing, typeUser is left null.
                            client.typeUser = GetTypeUserById(client.idTypeUser);
                            return client;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads only id and title from the TypeUser row and returns null for an unknown id.
        /// </summary>
        public static TypeUser GetTypeUserById(int id)
        {
            string sqlQuery = "SELECT * FROM TypeUser WHERE id = @Id";

            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);

                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            TypeUser typeUser = new TypeUser
                            {
                                id = reader.GetInt32(reader.GetOrdinal("id")),
                                title = reader.GetString(reader.GetOrdinal("title")),
                            };
                            return typeUser;
                        }
                    }
                }
            }
            return null;
        }
    }
}
