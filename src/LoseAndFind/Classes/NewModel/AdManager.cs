/*
 * Reads and writes rows of the Ad table in MySQL through static methods. Each method takes a new
 * connection from ConnectionPool.OpenConnection, opens it, runs one parameterized command and
 * disposes it before returning. The four readers map a row to an Ad the same way, and then fill
 * the ad's pet through PetManager for each row while the reader is still open. GetAdById also
 * attaches the owning client through ClientManager. Writers return an Ad rebuilt from their
 * arguments, null, or a bool from the affected row count, and no state is kept between calls.
 */
using LoseAndFind.Classes.Model;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;

namespace LoseAndFind.Classes.NewModel
{
    /// <summary>
    /// Holds no fields, so each method is independent and can be called in any order.
    /// </summary>
    public class AdManager
    {

        /// <summary>
        /// Inserts one ad and returns it with its new id. The Ad is built from the arguments rather
        /// than read back, so its pet and client stay unset.
        /// </summary>
        public static Ad SaveAd(int idClient, string title, string town, string image, string metro, string region, string street, string house, DateTime dataPublication, string description, int idStatus)
        {
            // The INSERT and SELECT LAST_INSERT_ID() run as one batch on the same connection,
            // which matters because LAST_INSERT_ID is tracked per connection. The INSERT yields no
            // result set, so ExecuteScalar returns the generated id from the SELECT.
            String sqlQuery = "INSERT INTO Ad (idClient, title, town, image, metro, region, street, house, dataPublication, description, idStatus) " +
                                "VALUES (@IdClient, @Title, @Town, @Image, @Metro, @Region, @Street, @House, @DataPublication, @Description, @IdStatus); " +
                                "SELECT LAST_INSERT_ID();";
            // Stays 0 if the scalar does not set it, and the check below turns 0 into a null
            // result.
            int newId = 0;
            // OpenConnection hands back a connection that is not open yet, so the Open call below
            // is required before the command can run.
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@IdClient", idClient);
                    command.Parameters.AddWithValue("@Title", title);
                    command.Parameters.AddWithValue("@Town", town);
                    command.Parameters.AddWithValue("@Image", image);
                    command.Parameters.AddWithValue("@Metro", metro);
                    command.Parameters.AddWithValue("@Region", region);
                    command.Parameters.AddWithValue("@Street", street);
                    command.Parameters.AddWithValue("@House", house);
                    command.Parameters.AddWithValue("@DataPublication", dataPublication);
                    command.Parameters.AddWithValue("@Description", description);
                    command.Parameters.AddWithValue("@IdStatus", idStatus);
                    connection.Open();
                    // LAST_INSERT_ID comes back as an unsigned 64-bit value that Convert.ToInt32
                    // narrows, so an id beyond the int range would throw OverflowException.
                    newId = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            // For example, if the database assigns id 17, the caller gets an Ad with id 17 and the
            // passed fields, while a result of 0 returns null.
            if (newId > 0)
            {
                return new Ad
                {
                    id = newId,
                    idClient = idClient,
                    title = title,
                    town = town,
                    image = image,
                    metro = metro,
                    region = region,
                    street = street,
                    house = house,
                    dataPublication = dataPublication,
                    description = description,
                    idStatus = idStatus
                };
            }
            return null;
        }

        /// <summary>
        /// Returns every ad whose idStatus equals statusId, in whatever order the database yields
        /// them, since the query has no ORDER BY. No match gives an empty list, never null.
        /// </summary>
        public static List<Ad> GetAdsByStatus(int statusId)
        {
            String sqlQuery = "SELECT * FROM Ad WHERE idStatus = @IdStatus";

            List<Ad> ads = new List<Ad>();

            // The connection is disposed when the using block ends, which with pooling enabled
            // hands it back to the pool.
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@IdStatus", statusId);

                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each column is located by name with GetOrdinal, so the mapping does
                            // not depend on column order in SELECT *. Only metro, region, street,
                            // house and description are checked with IsDBNull and become null. The
                            // columns id, idClient, title, town, image, dataPublication and
                            // idStatus are read directly and are expected to be non-NULL.
                            Ad ad = new Ad
                            {
                                id = reader.GetInt32(reader.GetOrdinal("id")),
                                idClient = reader.GetInt32(reader.GetOrdinal("idClient")),
                                title = reader.GetString(reader.GetOrdinal("title")),
                                town = reader.GetString(reader.GetOrdinal("town")),
                                image = reader.GetString(reader.GetOrdinal("image")),
                                metro = reader.IsDBNull(reader.GetOrdinal("metro")) ? null : reader.GetString(reader.GetOrdinal("metro")),
                                region = reader.IsDBNull(reader.GetOrdinal("region")) ? null : reader.GetString(reader.GetOrdinal("region")),
                                street = reader.IsDBNull(reader.GetOrdinal("street")) ? null : reader.GetString(reader.GetOrdinal("street")),
                                house = reader.IsDBNull(reader.GetOrdinal("house")) ? null : reader.GetString(reader.GetOrdinal("house")),
                                dataPublication = reader.GetDateTime(reader.GetOrdinal("dataPublication")),
                                description = reader.IsDBNull(reader.GetOrdinal("description")) ? null : reader.GetString(reader.GetOrdinal("description")),
                                idStatus = reader.GetInt32(reader.GetOrdinal("idStatus"))
                            };
                            // Runs once for each row read, keyed by the ad's own id, before the
                            // next row is fetched. A list of N ads therefore costs N extra lookups
                            // on top of this query.
                            ad.pet = PetManager.GetPetById(ad.id);
                            ads.Add(ad);
                        }
                    }
                }
            }
            return ads;
        }

        /// <summary>
        /// Works like GetAdsByStatus, but also keeps only ads owned by currentUserId, and both
        /// conditions must hold. For example, user 5 with status 1 returns only rows where idClient
        /// = 5 and idStatus = 1.
        /// </summary>
        public static List<Ad> GetAdsByUserId(int currentUserId, int statusId)
        {
            String sqlQuery = @"
        SELECT * 
        FROM Ad 
        WHERE idClient = @IdClient AND idStatus = @IdStatus";

            List<Ad> ads = new List<Ad>();

            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@IdClient", currentUserId);
                    command.Parameters.AddWithValue("@IdStatus", statusId);

                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The mapping is identical to GetAdsByStatus, so a change to the Ad
                            // columns must be made in all four readers.
                            Ad ad = new Ad
                            {
                                id = reader.GetInt32(reader.GetOrdinal("id")),
                                idClient = reader.GetInt32(reader.GetOrdinal("idClient")),
                                title = reader.GetString(reader.GetOrdinal("title")),
                                town = reader.GetString(reader.GetOrdinal("town")),
                                image = reader.GetString(reader.GetOrdinal("image")),
                                metro = reader.IsDBNull(reader.GetOrdinal("metro")) ? null : reader.GetString(reader.GetOrdinal("metro")),
                                region = reader.IsDBNull(reader.GetOrdinal("region")) ? null : reader.GetString(reader.GetOrdinal("region")),
                                street = reader.IsDBNull(reader.GetOrdinal("street")) ? null : reader.GetString(reader.GetOrdinal("street")),
                                house = reader.IsDBNull(reader.GetOrdinal("house")) ? null : reader.GetString(reader.GetOrdinal("house")),
                                dataPublication = reader.GetDateTime(reader.GetOrdinal("dataPublication")),
                                description = reader.IsDBNull(reader.GetOrdinal("description")) ? null : reader.GetString(reader.GetOrdinal("description")),
                                idStatus = reader.GetInt32(reader.GetOrdinal("idStatus"))
                            };
                            // Does the same per-row pet lookup as the other list readers; the
                            // client is not attached here.
                            ad.pet = PetManager.GetPetById(ad.id);
                            ads.Add(ad);
                        }
                    }
                }
            }
            return ads;
        }

        /// <summary>
        /// Returns the ads that currentUserId has rows for in AdInLikes, whatever the ads' status.
        /// </summary>
        public static List<Ad> GetAdsInLikesByUserId(int currentUserId)
        {
            // Selecting Ad.* keeps the AdInLikes columns out of the result, so the by-name mapping
            // reads Ad's own id and idClient rather than the join table's. Each matching AdInLikes
            // row yields one Ad, so two like rows for the same ad and user would list that ad
            // twice.
            String sqlQuery = @"
        SELECT Ad.* 
        FROM Ad 
        JOIN AdInLikes ON Ad.id = AdInLikes.idAd 
        WHERE AdInLikes.idClient = @CurrentUserId";

            List<Ad> ads = new List<Ad>();

            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@CurrentUserId", currentUserId);

                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Ad ad = new Ad
                            {
                                id = reader.GetInt32(reader.GetOrdinal("id")),
                                idClient = reader.GetInt32(reader.GetOrdinal("idClient")),
                                title = reader.GetString(reader.GetOrdinal("title")),
                                town = reader.GetString(reader.GetOrdinal("town")),
                                image = reader.GetString(reader.GetOrdinal("image")),
                                metro = reader.IsDBNull(reader.GetOrdinal("metro")) ? null : reader.GetString(reader.GetOrdinal("metro")),
                                region = reader.IsDBNull(reader.GetOrdinal("region")) ? null : reader.GetString(reader.GetOrdinal("region")),
                                street = reader.IsDBNull(reader.GetOrdinal("street")) ? null : reader.GetString(reader.GetOrdinal("street")),
                                house = reader.IsDBNull(reader.GetOrdinal("house")) ? null : reader.GetString(reader.GetOrdinal("house")),
                                dataPublication = reader.GetDateTime(reader.GetOrdinal("dataPublication")),
                                description = reader.IsDBNull(reader.GetOrdinal("description")) ? null : reader.GetString(reader.GetOrdinal("description")),
                                idStatus = reader.GetInt32(reader.GetOrdinal("idStatus"))
                            };
                            ad.pet = PetManager.GetPetById(ad.id);
                            ads.Add(ad);
                        }
                    }
                }
            }
            return ads;
        }

        /// <summary>
        /// Returns the ad with both its pet and its owning client attached, or null.
        /// </summary>
        public static Ad GetAdById(String advertisementId)
        {
            if (!int.TryParse(advertisementId, out int id)) // id нет или это не число: такого объявления нет
            {
                return null;
            }
            // This point is reached only with a parsed number: "42" queries id 42, while null, ""
            // or "abc" already returned above without touching the database.
            string sqlQuery = "SELECT * FROM Ad WHERE id = @Id";

            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);

                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is read. An id that does not exist leaves the reader
                        // empty, and the method falls through to return null.
                        if (reader.Read())
                        {
                            Ad ad = new Ad
                            {
                                id = reader.GetInt32(reader.GetOrdinal("id")),
                                idClient = reader.GetInt32(reader.GetOrdinal("idClient")),
                                title = reader.GetString(reader.GetOrdinal("title")),
                                town = reader.GetString(reader.GetOrdinal("town")),
                                image = reader.GetString(reader.GetOrdinal("image")),
                                metro = reader.IsDBNull(reader.GetOrdinal("metro")) ? null : reader.GetString(reader.GetOrdinal("metro")),
                                region = reader.IsDBNull(reader.GetOrdinal("region")) ? null : reader.GetString(reader.GetOrdinal("region")),
                                street = reader.IsDBNull(reader.GetOrdinal("street")) ? null : reader.GetString(reader.GetOrdinal("street")),
                                house = reader.IsDBNull(reader.GetOrdinal("house")) ? null : reader.GetString(reader.GetOrdinal("house")),
                                dataPublication = reader.GetDateTime(reader.GetOrdinal("dataPublication")),
                                description = reader.IsDBNull(reader.GetOrdinal("description")) ? null : reader.GetString(reader.GetOrdinal("description")),
                                idStatus = reader.GetInt32(reader.GetOrdinal("idStatus"))
                            };
                            ad.pet = PetManager.GetPetById(ad.id);
                            // GetClientById opens its own pooled connection, and inside it
                            // GetTypeUserById opens another. At its deepest point this call
                            // therefore holds three connections at once. If the owner row is
                            // missing, client is left null.
                            ad.client = ClientManager.GetClientById(ad.idClient);
                            // Returning from inside the using blocks still disposes the reader,
                            // the command and the connection.
                            return ad;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the ad's idStatus to 2 instead of deleting the row, so the ad still exists and
        /// GetAdsByStatus(2) will list it, and BackAd sets it back to 1. Returns true when the
        /// update reports at least one row and false for an unknown id.
        /// </summary>
        public static bool RemoveAd(int id)
        {
            String sqlQuery = "UPDATE Ad SET idStatus = 2 WHERE id = @Id";
            int rowsAffected = 0;
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);
                    connection.Open();
                    rowsAffected = command.ExecuteNonQuery();
                }
            }
            return rowsAffected > 0;
        }

        /// <summary>
        /// Counterpart of RemoveAd that sets idStatus to 1; the result follows the same row-count
        /// rule.
        /// </summary>
        public static bool BackAd(int id)
        {
            String sqlQuery = "UPDATE Ad SET idStatus = 1 WHERE id = @Id";
            int rowsAffected = 0;
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);
                    connection.Open();
                    rowsAffected = command.ExecuteNonQuery();
                }
            }
            return rowsAffected > 0;
        }

        /// <summary>
        /// Removes the row for good, unlike RemoveAd, so a later GetAdById for this id returns
        /// null.
        /// </summary>
        public static bool DeleteAd(int id)
        {
            String sqlQuery = "DELETE FROM Ad WHERE id = @Id";
            int rowsAffected = 0;
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);
                    connection.Open();
                    rowsAffected = command.ExecuteNonQuery();
                }
            }
            return rowsAffected > 0;
        }

        /// <summary>
        /// Overwrites every column of ad idAd with the given values, including owner, publication
        /// date and status. Callers must pass the current values for any field they do not mean to
        /// change.
        /// </summary>
        public static Ad UpdateAd(int idAd, int idClient, string title, string town, string image, string metro, string region, string street, string house, DateTime dataPublication, string description, int idStatus)
        {
            string sqlQuery = "UPDATE Ad SET idClient = @IdClient, title = @Title, town = @Town, image = @Image, " +
                              "metro = @Metro, region = @Region, street = @Street, house = @House, " +
                              "dataPublication = @DataPublication, description = @Description, " +
                              "idStatus = @IdStatus WHERE id = @IdAd;";

            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    // @IdAd is added first but bound by name, so its position among the parameters
                    // does not matter.
                    command.Parameters.AddWithValue("@IdAd", idAd);
                    command.Parameters.AddWithValue("@IdClient", idClient);
                    command.Parameters.AddWithValue("@Title", title);
                    command.Parameters.AddWithValue("@Town", town);
                    command.Parameters.AddWithValue("@Image", image);
                    command.Parameters.AddWithValue("@Metro", metro);
                    command.Parameters.AddWithValue("@Region", region);
                    command.Parameters.AddWithValue("@Street", street);
                    command.Parameters.AddWithValue("@House", house);
                    command.Parameters.AddWithValue("@DataPublication", dataPublication);
                    command.Parameters.AddWithValue("@Description", description);
                    command.Parameters.AddWithValue("@IdStatus", idStatus);

                    connection.Open();

                    int rowsAffected = command.ExecuteNonQuery();
                    // When no row matched idAd the method returns null. Otherwise it returns an Ad
                    // rebuilt from the arguments, without pet or client, rather than one read back
                    // from the database.
                    if (rowsAffected > 0)
                    {
                        return new Ad
                        {
                            id = idAd,
                            idClient = idClient,
                            title = title,
                            town = town,
                            image = image,
                            metro = metro,
                            region = region,
                            street = street,
                            house = house,
                            dataPublication = dataPublication,
                            description = description,
                            idStatus = idStatus
                        };
                    }
                    return null;
                }
            }
        }
    }
}
