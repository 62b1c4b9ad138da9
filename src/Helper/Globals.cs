/*
 * Holds application-wide static state: the registry root, UI colours, the Indonesian culture, the
 * API token and base URL, and the logged-in user's profile, all of which any code can read or
 * overwrite.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    class Globals
    {
        /// <summary>
        /// Every RegistryHelper path starts from this key, which ends with Application.ProductName.
        /// </summary>
        public static string RegistryRoot = @"SOFTWARE\TorlaTor\" + Application.ProductName;
        public static Color PrimaryBgColor = Color.FromArgb(255, 237, 241, 247);
        public static Color PrimaryButtonBar = Color.FromArgb(255, 255, 255, 255);
        public static CultureInfo CultureInfo = CultureInfo.CreateSpecificCulture("id-ID");

        // USER API TOKEN
        public static string ApiToken;
        public static string ApiAppBaseUrl;

        // USER PROFILE
        public static DateTime UserLoginTime { get; set; }
        /// <summary>
        /// The user fields start as null or false and keep those values until code assigns them.
        /// </summary>
        public static int? UserId { get; set; } = null;
        public static string UserNik { get; set; } = null;
        public static string UserNamaLengkap { get; set; } = null;
        public static int? UserKelurahanId { get; set; } = null;
        public static string UserKelurahan { get; set; } = null;
        public static string UserJabatan { get; set; } = null;
        public static string UserEmail { get; set; } = null;
        public static string UserGrup { get; set; } = null;
        public static bool UserSuper { get; set; } = false;
        public static string UserPwd { get; set; } = null;
    }
}
