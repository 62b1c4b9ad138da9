// Sign-in stand-in: the real sign-in service is not rebuilt. No password is checked; the user's
// row is read from the database and fills the Globals.User* fields, the API's address (from the
// settings file) and a session token.
using System;
using System.Configuration;
using System.Reflection;
using id.go.torlator.fenlerio.khebat.Helper;
using MySql.Data.MySqlClient;

namespace id.go.torlator.fenlerio.khebat
{
    internal static class SignIn
    {
        /// <summary>
        /// Signs in the staff user with this username; false when there is none or the database
        /// can't be reached.
        /// </summary>
        public static bool Login(string username)
        {
            const string sql = "SELECT u.user_id, u.nik, u.nama_lengkap, p.kelurahan_id, k.nama_kelurahan, IFNULL(u.jabatan, ''), " +
                               "IFNULL(u.email, ''), p.grup FROM users u JOIN pegawai p ON p.user_id = u.user_id " +
                               "JOIN kelurahan k ON k.kelurahan_id = p.kelurahan_id WHERE u.username = @p_username";
            try
            {
                using (var conn = new DbConnection().GetDbConnection())
                using (var cmd = new MySqlCommand(sql, conn))
                {
                    conn.Open();
                    cmd.Parameters.AddWithValue("@p_username", username);
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (!reader.Read()) return false;
                        Globals.UserId = reader.GetInt32(0);
                        Globals.UserNik = reader.GetString(1);
                        Globals.UserNamaLengkap = reader.GetString(2);
                        Globals.UserKelurahanId = reader.GetInt32(3);
                        Globals.UserKelurahan = reader.GetString(4);
                        Globals.UserJabatan = reader.GetString(5);
                        Globals.UserEmail = reader.GetString(6);
                        Globals.UserGrup = reader.GetInt32(7).ToString();
                        Globals.UserLoginTime = DateTime.Now;
                        Globals.ApiAppBaseUrl = ConfigurationManager.AppSettings["ApiAppBaseUrl"];
                        Globals.ApiToken = Guid.NewGuid().ToString("N");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("LOGIN", nameof(SignIn), MethodBase.GetCurrentMethod()?.Name, e);
                return false;
            }
        }
    }
}
