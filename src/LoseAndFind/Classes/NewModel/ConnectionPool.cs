using System;
using System.Web;
using MySql.Data.MySqlClient;
using System.Security.Policy;

namespace LoseAndFind.Classes.NewModel
{
    public static class ConnectionPool
    {
        public static MySqlConnection OpenConnection()
        {
            String host = "203.0.113.10";
            String database = "loseandfind";
            string username = "DB_USER";
            string password = "DB_PASSWORD";
            string port = "3306";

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

            string connectionString = builder.ConnectionString;
            MySqlConnection connection = new MySqlConnection(connectionString);
            return connection;
        }

        public static void CloseConnection(MySqlConnection connection)
        {
            if (connection != null && connection.State == System.Data.ConnectionState.Open)
            {
                connection.Close();
            }
        }
    }
}
