/*
 * Reads and writes Windows INI files through the kernel32 private-profile functions, either at the
 * file held in the public path field or at a path given to each call. Single values go through
 * StringBuilder-based imports with fixed 2048-character buffers. Listings of sections, keys and
 * section entries go through IntPtr imports into unmanaged buffers that are freed in finally
 * blocks. Windows returns those listings as strings separated by null characters, which are
 * trimmed and split into arrays. Write failures are shown in a message box rather than thrown.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DPD6NConfig
{
    internal class RWIniFile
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
        /// Buffer size for section and key name listings, counted in characters; buffers are
        /// allocated as MaxSectionSize * sizeof(char) bytes, so 32767 two-byte characters take
        /// 65534 bytes.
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
        /// Leaves path null, so path must be assigned before calling any method that has no inipath
        /// argument.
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
                // The method only shows a message box naming the file and then returns normally,
                // so the caller cannot tell that the write failed.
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

            // Writes to inipath alone; the path field is neither read nor changed, so one object
            // can serve several files.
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
            // The empty default makes a missing section or key return an empty string, the same as
            // a key whose value is empty; a value longer than 2047 characters comes back cut to
            // fit the buffer.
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
            // 0x40000 is 262144 bytes; the import is ANSI, so one byte holds one character and
            // this matches the character count passed as nSize.
            IntPtr returnedString = Marshal.AllocCoTaskMem(0x40000);
            try
            {
                int bytesReturned = GetPrivateProfileSection(section, returnedString, 0x40000, this.path);
                if (bytesReturned > 0)
                {
                    // Windows writes key=value entries each ended by a null, plus a final null,
                    // and the returned count leaves out that final null. For "a=1\0b=2\0\0" it
                    // returns 8, so 7 characters "a=1\0b=2" are read, dropping the last entry's
                    // own terminator so the split adds no empty string at the end.
                    builder.Append(Marshal.PtrToStringAnsi(returnedString, bytesReturned - 1));
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(returnedString);
            }
            string str = builder.ToString();
            // new char[1] is an array holding a single '\0', so Split cuts at each null; an empty
            // or missing section leaves the builder empty and yields one empty string, not an
            // empty array.
            return str.Split(new char[1]);
        }

        private static string[] ConvertNullSeperatedStringToStringArray(IntPtr ptr, int valLength)
        {
            // A zero count means Windows copied nothing, and the early return gives an empty array
            // instead of one empty string.
            if (valLength == 0)
            {
                return new string[0];
            }
            // The count leaves out only the final terminator, so one character less is read to
            // drop the last name's own null; PtrToStringAuto reads characters in the same width as
            // the Auto imports.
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
                // A null key asks Windows for the names of every key in the section rather than
                // one value, laid out as null-separated strings.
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
        /// Returns a section's values in the order Windows lists its keys, so index i matches index
        /// i of GetKeyNames for the same section and file.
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
                    // Each value is read again through IniReadValue, so it has that method's
                    // 2048-character limit and empty-string default.
                    keyvalues[i] = IniReadValue(sectionName, keyNames[i], inipath);
                }

                // Returning inside try still runs the finally block; the key names are managed
                // strings by then, so freeing the buffer leaves them intact.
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
            // A null key makes WritePrivateProfileString delete the whole section, with all its
            // keys, from the given file.
            IniWriteValue(sectionName, null, null, inipath);
        }

        public void ClearSection(string sectionName)
        {
            // Deletes the section from the file in path; a failure shows the same message box as
            // any other write.
            IniWriteValue(sectionName, null, null);
        }

        #endregion


    }
}
