using System;
using System.Linq;

namespace EZProtocol
{
    /// <summary>
    /// INI File I/O routines.
    /// </summary>
    public class CINIFile
    {
        string _fileName;
        string _section;
        string _key;
        bool _fileExists;

        /// <summary>
        /// returns section, key or value count depending on options
        /// </summary>
        [System.Runtime.InteropServices.DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringW", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern int GetPrivateProfileStringW(string lpAppName, string lpKeyName, string lpDefault, string Buffer, int BufferLen, string lpFileName);

        /// <summary>
        /// Writes a new section, key or value
        /// </summary>
        [System.Runtime.InteropServices.DllImport("KERNEL32.DLL", EntryPoint = "WritePrivateProfileStringW", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern int WritePrivateProfileStringW(string lpAppName, string lpKeyName, string Buffer, string lpFileName);

        /// <summary>
        /// Constructor - opens INI file
        /// </summary>
        /// <param name="FileName">Name of the INI file</param>
        public CINIFile(string FileName)
        {
            _fileName = ".\\" + FileName;
            _section = null;
            _key = null;

            for (int i = 0; i < 7; i++)
            {
                // Relative paths resolve against the process working directory, not the
                // executable's folder.
                _fileExists = System.IO.File.Exists(_fileName);
                if (_fileExists) break;
                // Prepending ".\" + "." turns ".\f" into ".\..\f", then ".\..\..\f", so each retry
                // looks one parent folder higher: the current folder plus six parents in all.
                _fileName = ".\\." + _fileName;
            }

            if (_fileExists == false)
            {
                // With no drive letter, this path is rooted on the current drive.
                _fileName = "\\LorveVo\\" + FileName;
                _fileExists = System.IO.File.Exists(_fileName);
            }
        }

        /// <summary>
        /// Returns whether or not the INI file exists on the file system
        /// </summary>
        private Boolean FileExists() { return _fileExists; }
        /// <summary>
        /// Private function to actually do the communication
        /// </summary>
        private int GetValue(string Key, ref string s)
        {
            int retVal = 0;

            _key = Key;

            // use this function to make a larger string buffer
            s = new string(' ', 1024);

            // With a null key, the API returns every key name (or every section name when the
            // section is also null), each ending in "\0". The return value counts the characters
            // copied, without the final terminator. Output beyond the 1024-character buffer is cut
            // off.
            retVal = GetPrivateProfileStringW(_section, _key, "", s, s.Length, _fileName);

            //need to change 0s inside key strings into commas
            for (int i = 0; i < retVal; i++)
            {
                // This turns the separators inside the list into commas. The last name's
                // terminator lies past retVal, so the result has no trailing comma.
                if (s.Substring(i, 1) == "\0")
                {
                    s = s.Substring(0, i) + "," + s.Substring(i + 1);
                }
            }

            // only parse actual return bytes
            s = s.Substring(0, retVal);
            // A missing key yields the empty default, so 0 is returned and s is "".
            return retVal;
        }
        /// <summary>
        /// Configures the object to use a different section
        /// </summary>
        public void GoToSection(string Section)
        {
            _section = Section;
        }
        /// <summary>
        /// Retrieves the key names of the current section, separated by commas.
        /// This is useful when you don't know what keys are in a particular section
        /// </summary>
        public int GetKeys(ref string s) { return GetValue(null, ref s); }

        /// <summary>
        /// Retrieves the section names of the INI file, separated by commas.
        /// This is useful when you don't know what sections exist in the INI file.
        /// </summary>        
        public int GetSections(ref string s)
        {
            // This clears the selected section, so GoToSection must be called again before reading
            // values.
            _section = null;
            return GetValue(null, ref s);
        }
        /// <summary>
        /// Retrieves a string value from the INI file
        /// </summary>
        public string GetValue(string Key)
        {
            string s = "";
            GetValue(Key, ref s);
            return s;
        }
        /// <summary>
        /// Writes a string value to the INI file
        /// </summary>
        /// <param name="Key">Name of the key to write to</param>
        /// <param name="s">Value of the key to write</param>
        /// <returns></returns>
        public int PutValue(string Key, string s)
        {
            _key = Key;
            // This runs even when _fileExists is false. Passing null for s asks the API to delete
            // the key.
            return WritePrivateProfileStringW(_section, _key, s, _fileName);
        }
    }
}
