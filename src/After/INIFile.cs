/*
 * Reads and writes key values in an INI-style profile file through the Windows kernel32 profile
 * functions, with every call aimed at the path held by the instance.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace After
{
    class INIFile
    {
        private string filePath;
        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        public INIFile(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Follows the kernel32 profile rules, so passing a null value removes the key rather than
        /// storing text.
        /// </summary>
        public void Write(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, filePath);
        }

        /// <summary>
        /// Yields an empty string when the key or section is absent, because that is the default
        /// passed in; longer values are cut to 254 characters, since the 255-slot buffer keeps one
        /// slot for the terminator.
        /// </summary>
        public string Read(string section, string key)
        {
            StringBuilder retVal = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", retVal, 255, filePath);
            return retVal.ToString();
        }
    }
}
