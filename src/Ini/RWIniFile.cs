/*
 * Gives read and write access to Windows INI files by calling the kernel32 private-profile
 * functions, either on the file named by the public path field or on a path supplied per call.
 * Individual values pass through StringBuilder imports with 2048-character buffers. Section, key
 * and entry listings are copied into unmanaged buffers, converted, and released in finally blocks.
 * Those listings arrive as null-separated strings, which are trimmed of their last terminator and
 * split on the null character. A failed write pops up a message box instead of raising an
 * exception.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ini
{
    public class RWIniFile
    {
        const string version = "v1.0.0";
        /// <summary>
        /// File path 
        /// </summary>
        public string path;// Defined for whole class and will be used for all functions

        #region Imported functions
        /// <summary>
        /// 写入INI文件
        /// </summary>
        [DllImport("kernel32")]
        static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// 读取INI文件指定
        /// </summary>
        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Declared Ansi, so ReadSection decodes the buffer as ANSI text.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        static extern int GetPrivateProfileSection(string section, IntPtr lpReturnedString, int nSize, string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, uint nSize, string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, IntPtr lpReturnedString, uint nSize, string lpFileName);
        #endregion
        #region define Parameters
        /// <summary>
        /// Character capacity of the listing buffers; each buffer is MaxSectionSize * sizeof(char)
        /// bytes, 65534 bytes for 32767 two-byte characters.
        /// </summary>
        public const int MaxSectionSize = 32767;
        #endregion

        #region Constructors
        /// <summary>
        /// INIFile Constructor.
        /// </summary>
        /// <param name="INIPath"></param>
        public RWIniFile(string INIPath)
        {
           path=INIPath;
        }

        /// <summary>
        /// path stays null here, so it has to be set before any overload without an inipath
        /// argument is used.
        /// </summary>
        public RWIniFile()
        { }
        #endregion

        #region class method
        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        /// <param name="Section"></param>
        /// Section name
        /// <param name="Key"></param> 
        /// Key Name
        /// <param name="Value"></param> 
        /// Value Name
        public void IniWriteValue(string Section, string Key, string Value)
        {

            if (WritePrivateProfileString(Section, Key, Value, this.path) == 0)
            {
                // Failure is reported only by this message box; no exception is thrown and nothing
                // is returned, so calling code continues as if the write succeeded.
                MessageBox.Show(" Write" + path + "failed!! ");
            }
        }

        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        /// <param name="Section"></param>
        /// Section name
        /// <param name="Key"></param> 
        /// Key Name
        /// <param name="Value"></param> 
        /// Value Name
        public void IniWriteValue(string Section, string Key, string Value,string inipath)
        {

            // Only inipath is used, and the path field stays as it was.
            if (WritePrivateProfileString(Section, Key, Value, inipath) == 0)
            {
                MessageBox.Show(" Write" + inipath + "failed!! ");
            }
        }
 
        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(2048);
            // With "" as the default, a missing key and an empty value both give an empty string;
            // values longer than 2047 characters are truncated to the buffer.
            GetPrivateProfileString(Section, Key, "", temp, 2048, this.path);
            return temp.ToString();
        }
        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        public string IniReadValue(string Section, string Key, string inipath)
        {
            StringBuilder temp = new StringBuilder(2048);
            GetPrivateProfileString(Section, Key, "", temp, 2048, inipath);
            return temp.ToString();

        }

        public string[] ReadSection(string section)
        {
            StringBuilder builder = new StringBuilder();
            // 262144 bytes; with the ANSI import one byte per character, so the buffer matches the
            // nSize character count.
            IntPtr returnedString = Marshal.AllocCoTaskMem(0x40000);
            try
            {
                int bytesReturned = GetPrivateProfileSection(section, returnedString, 0x40000, this.path);
                if (bytesReturned > 0)
                {
                    // Entries arrive as key=value strings each ended by a null, followed by one
                    // more null that the count omits. For "x=5\0y=6\0\0" the count is 8 and 7
                    // characters "x=5\0y=6" are taken, so the split gives exactly two entries.
                    builder.Append(Marshal.PtrToStringAnsi(returnedString, bytesReturned - 1));
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(returnedString);
            }
            string str = builder.ToString();
            // Splitting on the single '\0' in new char[1] separates the entries; if nothing was
            // read the result is an array with one empty string.
            return str.Split(new char[1]);
        }

        private static string[] ConvertNullSeperatedStringToStringArray(IntPtr ptr, int valLength)
        {
            // Zero characters copied gives an empty array, where ReadSection would give one empty
            // string.
            if (valLength == 0)
            {
                return new string[0];
            }
            // One character less than the count is read so the last name's terminator is dropped
            // before splitting.
            string str = Marshal.PtrToStringAuto(ptr, valLength - 1);
            return str.Split(new char[1]);
        }
    

        public string[] GetSectionNames(string inipath)
        {
            IntPtr ptr = Marshal.AllocCoTaskMem(MaxSectionSize * sizeof(char));
            string[] names;
            try
            {
                int num = GetPrivateProfileSectionNames(ptr, MaxSectionSize, inipath);
                names = ConvertNullSeperatedStringToStringArray(ptr, num);
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptr);
            }
            return names;
        }

        public string[] GetSectionNames()
        {
            IntPtr ptr = Marshal.AllocCoTaskMem(MaxSectionSize * sizeof(char));
            string[] names;
            try
            {
                int num = GetPrivateProfileSectionNames(ptr, MaxSectionSize, path);
                names = ConvertNullSeperatedStringToStringArray(ptr, num);
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptr);
            }
            return names;
        }

        public string[] GetKeyNames(string sectionName, string inipath)
        {
            if (sectionName == null)
            {
                throw new ArgumentNullException("sectionName");
            }
            IntPtr ptr = Marshal.AllocCoTaskMem(MaxSectionSize * sizeof(char));
            string[] keyNames;
            try
            {
                // With a null key Windows lists every key name in the section as null-separated
                // strings.
                int num = GetPrivateProfileString(sectionName, null, null, ptr, MaxSectionSize, inipath);
                keyNames = ConvertNullSeperatedStringToStringArray(ptr, num);
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptr);
            }
            return keyNames;
        }


        /// <summary>
        /// Values come back in the order the keys are listed, so they line up index by index with
        /// GetKeyNames for the same section and file.
        /// </summary>
        public string[] GetKeyValueByNames(string sectionName, string inipath)
        {
            if (sectionName == null)
            {
                throw new ArgumentNullException("sectionName");
            }
            IntPtr ptr = Marshal.AllocCoTaskMem(MaxSectionSize * sizeof(char));
            try
            {
                int num = GetPrivateProfileString(sectionName, null, null, ptr, MaxSectionSize, inipath);
                var keyNames= ConvertNullSeperatedStringToStringArray(ptr, num);
                var keyvalues = new string[keyNames.Length];
                for (int i=0; i < keyNames.Length; i++)
                {
                    // Reads each value through IniReadValue, so the 2048-character limit and empty
                    // default apply here too.
                    keyvalues[i] = IniReadValue(sectionName, keyNames[i], inipath);
                }

                // The finally block still frees the buffer after this return; the key names were
                // already copied into managed strings.
                return keyvalues;
            }

           
            finally
            {
                Marshal.FreeCoTaskMem(ptr);
            }
          
        }


        public string[] GetKeyNames(string sectionName)
        {
            if (sectionName == null)
            {
                throw new ArgumentNullException("sectionName");
            }
            IntPtr ptr = Marshal.AllocCoTaskMem(MaxSectionSize * sizeof(char));
            string[] keyNames;
            try
            {
                int num = GetPrivateProfileString(sectionName, null, null, ptr, MaxSectionSize, path);
                keyNames = ConvertNullSeperatedStringToStringArray(ptr, num);
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptr);
            }
            return keyNames;
        }

        public void ClearSection(string sectionName, string inipath)
        {
            // A null key deletes the whole section, with every key in it, from inipath.
            IniWriteValue(sectionName, null, null, inipath);
        }

        public void ClearSection(string sectionName)
        {
            // Deletes the section from the file in path, with the same message box on failure.
            IniWriteValue(sectionName, null, null);
        }

        #endregion


    }
}
