using System;
using System.IO;
using System.Reflection;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    public class FileHelper
    {
        /// <summary>
        /// Writes the bytes to path, replacing a file there; false when it can't.
        /// </summary>
        public bool BytesToFile(byte[] contents, string path)
        {
            try
            {
                File.WriteAllBytes(path, contents);
                return true;
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("FILE", nameof(FileHelper), MethodBase.GetCurrentMethod()?.Name, e);
                return false;
            }
        }
    }
}
