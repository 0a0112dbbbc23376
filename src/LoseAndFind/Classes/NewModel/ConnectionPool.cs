/*
 * Builds MySQL connections from appSettings values and offers a guarded close.
 */
using System;
using System.Web;
using MySql.Data.MySqlClient;
using System.Configuration;

namespace LoseAndFind.Classes.NewModel
{
    public static class ConnectionPool
    {
        /// <summary>
        /// Reads the five settings on every call and returns a new connection that is not open, so
        /// callers must call Open themselves. DbPort must parse as a uint, or uint.Parse throws.
        /// </summary>
        public static MySqlConnection OpenConnection()
        {
            String host = ConfigurationManager.AppSettings["DbHost"];
            String database = ConfigurationManager.AppSettings["DbName"];
            string username = ConfigurationManager.AppSettings["DbUser"];
            string password = ConfigurationManager.AppSettings["DbPassword"];
            string port = ConfigurationManager.AppSettings["DbPort"];

            // With Pooling on, the driver keeps a pool for this connection string sized between
            // these minimum and maximum values.
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder
            {
                Server = host,
                Database = database,
                UserID = username,
                Password = password,
                Port = uint.Parse(port),
                Pooling = true, // Включение пула соединений
                MinimumPoolSize = 5,
                MaximumPoolSize = 50
            };

            return new MySqlConnection(builder.ConnectionString);
        }

        public static void CloseConnection(MySqlConnection connection)
        {
            // Does nothing when the connection is null or not Open.
            if (connection != null && connection.State == System.Data.ConnectionState.Open)
            {
                connection.Close();
            }
        }
    }
}
