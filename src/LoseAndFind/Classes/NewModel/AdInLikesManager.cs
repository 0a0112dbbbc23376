/*
 * Records, looks up and removes pairings of a client id and an ad id in the AdInLikes MySQL table.
 * Each method gets its own connection for the call and passes both ids as parameters, so the
 * methods share no state and can be called in any order. A lookup returns the first matching row
 * or null, a save returns the new row with its generated id, and a removal reports whether any row
 * went.
 */
using LoseAndFind.Classes.Model;
using LoseAndFind.Classes.NewModel;
using MySql.Data.MySqlClient;
using System;

namespace LoseAndFind.Classes.NewModel
{
    public class AdInLikesManager
    {
        public static AdInLikes GetAdInLikesById(int idClient, int idAd)
        {
            string query = "SELECT * FROM AdInLikes WHERE idClient = @IdClient AND idAd = @IdAd";
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@IdClient", idClient);
                    command.Parameters.AddWithValue("@IdAd", idAd);
                    connection.Open();

                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is mapped; with no ORDER BY, which of several
                        // duplicate rows comes back is up to the server.
                        if (reader.Read())
                        {
                            // Columns are found by name through GetOrdinal, so their order in
                            // SELECT * does not matter.
                            var adInLikes = new AdInLikes
                            {
                                id = reader.GetInt32(reader.GetOrdinal("id")),
                                idClient = reader.GetInt32(reader.GetOrdinal("idClient")),
                                idAd = reader.GetInt32(reader.GetOrdinal("idAd"))
                            };

                            return adInLikes;
                        }
                        return null;
                    }
                }
            }
        }

        public static AdInLikes SaveAdInLikes(int idClient, int idAd)
        {
            // Both statements run in one command on one connection, which LAST_INSERT_ID needs
            // because it reports the id generated on the current connection.
            string query = "INSERT INTO AdInLikes (idClient, idAd) VALUES (@IdClient, @IdAd); SELECT LAST_INSERT_ID();";

            int insertedId = 0;

            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@IdClient", idClient);
                    command.Parameters.AddWithValue("@IdAd", idAd);
                    connection.Open();

                    insertedId = Convert.ToInt32(command.ExecuteScalar());
                }
            }

            // An id of 0 means no auto-increment value came back, so null is returned instead of a
            // row with id 0.
            if (insertedId > 0)
            {
                var adInLikes = new AdInLikes
                {
                    id = insertedId,
                    idClient = idClient,
                    idAd = idAd
                };

                return adInLikes;
            }

            return null;
        }

        public static bool RemoveAdInLikes(int idClient, int idAd)
        {
            // Deletes every row for the pair, not just one.
            string query = "DELETE FROM AdInLikes WHERE idClient = @IdClient AND idAd = @IdAd";

            int rowsAffected = 0;

            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@IdClient", idClient);
                    command.Parameters.AddWithValue("@IdAd", idAd);
                    connection.Open();

                    rowsAffected = command.ExecuteNonQuery();
                }
            }

            // Two duplicate rows deleted gives 2 and true; no match gives 0 and false.
            return rowsAffected > 0;
        }

    }
}
