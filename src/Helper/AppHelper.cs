using System.Security.Cryptography;
using System.Text;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    public static class AppHelper
    {
        private const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// A random key of size letters and digits, e.g. for the QR code of a letter.
        /// </summary>
        public static string GetUniqueKey(int size)
        {
            var data = new byte[size];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(data);
            var result = new StringBuilder(size);
            foreach (var b in data)
                result.Append(Chars[b % Chars.Length]);
            return result.ToString();
        }
    }
}
