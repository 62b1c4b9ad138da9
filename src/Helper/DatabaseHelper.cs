using System;
using System.Reflection;
using MySql.Data.MySqlClient;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    /// <summary>
    /// Small queries shared by the screens and controllers.
    /// </summary>
    public class DatabaseHelper : DbConnection
    {
        /// <summary>
        /// True when a row of table has whereField equal to value. Table and field names are the
        /// caller's own identifiers; the value goes in as a parameter.
        /// </summary>
        public bool CheckDataExist(string field, string table, string whereField, object value)
        {
            using (var conn = GetDbConnection())
            using (var cmd = new MySqlCommand($"SELECT {field} FROM {table} WHERE {whereField} = @p_value LIMIT 1", conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@p_value", value);
                using (var reader = cmd.ExecuteReader())
                    return reader.HasRows;
            }
        }

        /// <summary>
        /// Runs one statement; false when it throws.
        /// </summary>
        public bool ExecuteSqlString(string sql)
        {
            try
            {
                using (var conn = GetDbConnection())
                using (var cmd = new MySqlCommand(sql, conn))
                {
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("DATABASE", nameof(DatabaseHelper), MethodBase.GetCurrentMethod()?.Name, e);
                return false;
            }
        }
    }
}
