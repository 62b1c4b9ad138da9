/*
 * Reads and writes string settings under Globals.RegistryRoot, or under a named subkey beneath it,
 * through RegistryCore.
 */
using System.Xml.Serialization;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    class RegistryHelper
    {
        /// <summary>
        /// A null subkey uses the root itself; the read value is cast to string, and null passes
        /// through the cast.
        /// </summary>
        public static string ReadSettings(string key, string subkey = null)
        {
            return (string)new RegistryCore
            {
                SubKey = subkey == null ? Globals.RegistryRoot : Globals.RegistryRoot + @"\" + subkey
            }.Read(key);
        }

        public static void SaveSettings(string key, string value, string subkey = null)
        {
            new RegistryCore
            {
                SubKey = subkey == null ? Globals.RegistryRoot : Globals.RegistryRoot + @"\" + subkey
            }.Write(key, value, RegistryValueKind.String);
        }
    }
}
