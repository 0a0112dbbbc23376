/*
 * Reads and writes rows of the Pet table in MySQL. GetPetById runs one joined query and turns its
 * first row into a Pet with lookup objects, relying on GetTitle for columns the joins may leave
 * empty. SavePet and UpdatePet differ only in their SQL and pass all nine values to Execute, which
 * binds them and reports whether a row was affected. Each call opens and disposes its own
 * connection from ConnectionPool, so calls share no state.
 */
using LoseAndFind.Classes.Model;
using MySql.Data.MySqlClient;

namespace LoseAndFind.Classes.NewModel
{
    public class PetManager
    {
        // id питомца совпадает с id его объявления
        public static Pet GetPetById(int id)
        {
            // Breed and sex are joined against both the dog and the cat tables on the same id, so
            // one row carries both titles and the code keeps the pair that fits idType. LEFT JOIN
            // keeps the pet when a lookup row is missing and leaves that title NULL.
            string sqlQuery = "SELECT Pet.*, LoseOrFind.title AS loseOrFindTitle, Type.title AS typeTitle, Color.title AS colorTitle, " +
                              "BreedDog.title AS breedDogTitle, BreedCat.title AS breedCatTitle, MaleDog.title AS maleDogTitle, MaleCat.title AS maleCatTitle " +
                              "FROM Pet LEFT JOIN LoseOrFind ON LoseOrFind.id = Pet.idLoseOrFind LEFT JOIN Type ON Type.id = Pet.idType " +
                              "LEFT JOIN Color ON Color.id = Pet.idColor LEFT JOIN BreedDog ON BreedDog.id = Pet.idBreed " +
                              "LEFT JOIN BreedCat ON BreedCat.id = Pet.idBreed LEFT JOIN MaleDog ON MaleDog.id = Pet.idMale " +
                              "LEFT JOIN MaleCat ON MaleCat.id = Pet.idMale WHERE Pet.id = @Id";

            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);

                    connection.Open();
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is read; when no pet matches, control falls through
                        // to return null.
                        if (reader.Read())
                        {
                            // These columns are read with GetInt32 and GetBoolean without a NULL
                            // check, so each must hold a value.
                            Pet pet = new Pet
                            {
                                id = reader.GetInt32(reader.GetOrdinal("id")),
                                idBreed = reader.GetInt32(reader.GetOrdinal("idBreed")),
                                idType = reader.GetInt32(reader.GetOrdinal("idType")),
                                idColor = reader.GetInt32(reader.GetOrdinal("idColor")),
                                idMale = reader.GetInt32(reader.GetOrdinal("idMale")),
                                isChipping = reader.GetBoolean(reader.GetOrdinal("isChipping")),
                                isCollar = reader.GetBoolean(reader.GetOrdinal("isCollar")),
                                isCastrated = reader.GetBoolean(reader.GetOrdinal("isCastrated")),
                                idLoseOrFind = reader.GetInt32(reader.GetOrdinal("idLoseOrFind"))
                            };
                            // Lookup objects reuse the pet's own ids, so id is set even when the
                            // title is null because no lookup row matched.
                            pet.loseOrFind = new LoseOrFind { id = pet.idLoseOrFind, title = GetTitle(reader, "loseOrFindTitle") };
                            pet.type = new Type { id = pet.idType, title = GetTitle(reader, "typeTitle") };
                            pet.color = new Color { id = pet.idColor, title = GetTitle(reader, "colorTitle") };
                            // Any idType other than 1 takes the else branch. For example, idType 2
                            // fills breedCat and maleCat and leaves breedDog and maleDog null.
                            if (pet.idType == 1) // собака
                            {
                                pet.breedDog = new BreedDog { id = pet.idBreed, title = GetTitle(reader, "breedDogTitle") };
                                pet.maleDog = new MaleDog { id = pet.idMale, title = GetTitle(reader, "maleDogTitle") };
                            }
                            else
                            {
                                pet.breedCat = new BreedCat { id = pet.idBreed, title = GetTitle(reader, "breedCatTitle") };
                                pet.maleCat = new MaleCat { id = pet.idMale, title = GetTitle(reader, "maleCatTitle") };
                            }
                            return pet;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for a NULL column, which is how an unmatched LEFT JOIN appears, instead of
        /// calling GetString on it.
        /// </summary>
        private static string GetTitle(MySqlDataReader reader, string column)
        {
            return reader.IsDBNull(reader.GetOrdinal(column)) ? null : reader.GetString(reader.GetOrdinal(column));
        }

        /// <summary>
        /// Inserts with the id the caller passes rather than a generated one, and returns true when
        /// a row was written.
        /// </summary>
        public static bool SavePet(int id, int idBreed, int idType, int idColor, int idMale, bool isChipping, bool isCollar, bool isCastrated, int idLoseOrFind)
        {
            return Execute("INSERT INTO Pet (id, idBreed, idType, idColor, idMale, isChipping, isCollar, isCastrated, idLoseOrFind) " +
                           "VALUES (@Id, @IdBreed, @IdType, @IdColor, @IdMale, @IsChipping, @IsCollar, @IsCastrated, @IdLoseOrFind)",
                           id, idBreed, idType, idColor, idMale, isChipping, isCollar, isCastrated, idLoseOrFind);
        }

        /// <summary>
        /// Overwrites every column except id for the row with that id; returns false when no row
        /// counts as affected, for example when no Pet has that id.
        /// </summary>
        public static bool UpdatePet(int id, int idBreed, int idType, int idColor, int idMale, bool isChipping, bool isCollar, bool isCastrated, int idLoseOrFind)
        {
            return Execute("UPDATE Pet SET idBreed = @IdBreed, idType = @IdType, idColor = @IdColor, idMale = @IdMale, isChipping = @IsChipping, " +
                           "isCollar = @IsCollar, isCastrated = @IsCastrated, idLoseOrFind = @IdLoseOrFind WHERE id = @Id",
                           id, idBreed, idType, idColor, idMale, isChipping, isCollar, isCastrated, idLoseOrFind);
        }

        /// <summary>
        /// Shared by SavePet and UpdatePet: it binds all nine parameters, runs the statement and
        /// turns the affected-row count into a bool. Database errors are not caught here and reach
        /// the caller.
        /// </summary>
        private static bool Execute(string sqlQuery, int id, int idBreed, int idType, int idColor, int idMale, bool isChipping, bool isCollar, bool isCastrated, int idLoseOrFind)
        {
            int rowsAffected = 0;
            using (MySqlConnection connection = ConnectionPool.OpenConnection())
            {
                using (MySqlCommand command = new MySqlCommand(sqlQuery, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);
                    command.Parameters.AddWithValue("@IdBreed", idBreed);
                    command.Parameters.AddWithValue("@IdType", idType);
                    command.Parameters.AddWithValue("@IdColor", idColor);
                    command.Parameters.AddWithValue("@IdMale", idMale);
                    command.Parameters.AddWithValue("@IsChipping", isChipping);
                    command.Parameters.AddWithValue("@IsCollar", isCollar);
                    command.Parameters.AddWithValue("@IsCastrated", isCastrated);
                    command.Parameters.AddWithValue("@IdLoseOrFind", idLoseOrFind);
                    connection.Open();
                    rowsAffected = command.ExecuteNonQuery();
                }
            }
            return rowsAffected > 0;
        }
    }
}
