using System.Configuration;
using MySql.Data.MySqlClient;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    /// <summary>
    /// Base of the controllers: a new, closed MySqlConnection from the settings file's "khebat"
    /// connection string.
    /// </summary>
    public class DbConnection
    {
        public MySqlConnection GetDbConnection()
        {
            return new MySqlConnection(ConfigurationManager.ConnectionStrings["khebat"].ConnectionString);
        }
    }
}
