using Microsoft.Win32;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    /// <summary>
    /// Reads and writes values of SubKey under the current user's registry.
    /// </summary>
    public class RegistryCore
    {
        public string SubKey { get; set; }

        public object Read(string key)
        {
            using (var rk = Registry.CurrentUser.OpenSubKey(SubKey))
                return rk?.GetValue(key);
        }

        public void Write(string key, object value, RegistryValueKind kind)
        {
            using (var rk = Registry.CurrentUser.CreateSubKey(SubKey))
                rk.SetValue(key, value, kind);
        }
    }
}
