/*
 * Reads and writes key/value pairs in an INI file through the Windows profile-string functions,
 * with one section per disk named "Disk" followed by a number. IniReadValue and IniWriteValue pass
 * the instance's path to kernel32 on every call. IniGetConfigSettings calls IniReadValue once per
 * key to fill a CONFIG_SETTINGS struct from one section. IniInitDiskValue resets five keys of one
 * disk section in a file it locates by itself.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Ini
{
    public class IniFile
    {
        /// <summary>
        /// Every read and write on this instance targets this path. Because it is a public field,
        /// reassigning it redirects later calls.
        /// </summary>
        public string path;

        private const string INI_FILENAME = "VeldaRo.ini";

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// IniGetConfigSettings looks these names up by position. Reordering or inserting entries
        /// would feed the wrong key into a struct field. Entry 0 is not used, because LogEvent is
        /// read by its literal name.
        /// </summary>
        private string[] iniFileItems = { "LogEvent", "DiskName", "PhysicalDisk", "LogicalDisk", "TotalDiskSize", "FreeDiskSize",
            "IsCustomProgramButtonPressed", "CustomProgramButtonPressed", "CustomProgramButtonPressedHidden", "IsCustomProgramDiskPlugged", "CustomProgramDiskPlugged", "CustomProgramDiskPluggedHidden", 
            "IsCustomProgramDiskUnPlugged", "CustomProgramDiskUnPlugged", "CustomProgramDiskUnPluggedHidden", "CheckDiskUsage", "DiskUsage", "ScanInterval",
            "IsCustomProgramDiskUsage", "CustomProgramDiskUsage", "CustomProgramDiskUsageHidden"};

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        public string IniReadValue(string Section, string Key)
        {
            // A missing key or section yields the empty default. Values longer than the
            // 255-character buffer come back truncated. The call's return count is ignored.
            StringBuilder buffer = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", buffer, 255, this.path);
            return buffer.ToString();
        }

        /// <summary>
        /// Holds the settings of one disk section. Flags are true only for the exact text "YES".
        /// The disk sizes stay as unparsed strings.
        /// </summary>
        public struct CONFIG_SETTINGS
        {
            public bool LogEvent;
            public string DiskName;
            public string PhysicalDisk;
            public string LogicalDisk;
            public string TotalDiskSize;
            public string FreeDiskSize;
            public bool IsCustomProgramButtonPressed;
            public string CustomProgramButtonPressed;
            public bool CustomProgramButtonPressedHidden;
            public bool IsCustomProgramDiskPlugged;
            public string CustomProgramDiskPlugged;
            public bool CustomProgramDiskPluggedHidden;
            public bool IsCustomProgramDiskUnPlugged;
            public string CustomProgramDiskUnPlugged;
            public bool CustomProgramDiskUnPluggedHidden;
            public bool CheckDiskUsage;
            public int DiskUsage;
            public int ScanInterval;
            public bool IsCustomProgramDiskUsage;
            public string CustomProgramDiskUsage;
            public bool CustomProgramDiskUsageHidden;
        }

        public void IniGetConfigSettings(int diskNumber, ref CONFIG_SETTINGS configSettings)
        {
            // diskNumber is used as given, so 2 reads section "Disk2". IniInitDiskValue, by
            // contrast, adds one to its index.
            string section = string.Format("Disk{0}", diskNumber);
            // The comparison is exact and case-sensitive, so "yes", "Yes" or a missing key all
            // give false. The same rule applies to every flag below.
            configSettings.LogEvent = (IniReadValue(section, "LogEvent") == "YES") ? true : false;
            configSettings.DiskName = IniReadValue(section, iniFileItems[1]);
            configSettings.PhysicalDisk = IniReadValue(section, iniFileItems[2]);
            configSettings.LogicalDisk = IniReadValue(section, iniFileItems[3]);
            configSettings.TotalDiskSize = IniReadValue(section, iniFileItems[4]);
            configSettings.FreeDiskSize = IniReadValue(section, iniFileItems[5]);
            configSettings.IsCustomProgramButtonPressed = (IniReadValue(section, iniFileItems[6]) == "YES") ? true : false;
            configSettings.CustomProgramButtonPressed = IniReadValue(section, iniFileItems[7]);
            configSettings.CustomProgramButtonPressedHidden = (IniReadValue(section, iniFileItems[8]) == "YES") ? true : false;
            configSettings.IsCustomProgramDiskPlugged = (IniReadValue(section, iniFileItems[9]) == "YES") ? true : false;
            configSettings.CustomProgramDiskPlugged = IniReadValue(section, iniFileItems[10]);
            configSettings.CustomProgramDiskPluggedHidden = (IniReadValue(section, iniFileItems[11]) == "YES") ? true : false;
            configSettings.IsCustomProgramDiskUnPlugged = (IniReadValue(section, iniFileItems[12]) == "YES") ? true : false;
            configSettings.CustomProgramDiskUnPlugged = IniReadValue(section, iniFileItems[13]);
            configSettings.CustomProgramDiskUnPluggedHidden = (IniReadValue(section, iniFileItems[14]) == "YES") ? true : false;
            configSettings.CheckDiskUsage = (IniReadValue(section, iniFileItems[15]) == "YES") ? true : false;
            // A missing, empty or non-numeric DiskUsage or ScanInterval reads as 0.
            int.TryParse(IniReadValue(section, iniFileItems[16]), out configSettings.DiskUsage);
            int.TryParse(IniReadValue(section, iniFileItems[17]), out configSettings.ScanInterval);
            configSettings.IsCustomProgramDiskUsage = (IniReadValue(section, iniFileItems[18]) == "YES") ? true : false;
            configSettings.CustomProgramDiskUsage = IniReadValue(section, iniFileItems[19]);
            configSettings.CustomProgramDiskUsageHidden = (IniReadValue(section, iniFileItems[20]) == "YES") ? true : false;
        }

        public void IniInitDiskValue(int diskIndex)
        {
            // This ignores this instance's path and builds a new one from the working directory at
            // call time. For example, a working directory of C:\app gives C:\app\VeldaRo.ini.
            // Changing the working directory therefore changes which file is written.
            IniFile IniFileObj = new IniFile(Directory.GetCurrentDirectory() + "\\" + INI_FILENAME);
            // diskIndex is zero-based, so index 0 writes section "Disk1". Only these five keys are
            // reset and all other keys in the section keep their values. The two size keys get "0"
            // rather than an empty string.
            IniFileObj.IniWriteValue("Disk" + (diskIndex + 1).ToString(), "DiskName", "");
            IniFileObj.IniWriteValue("Disk" + (diskIndex + 1).ToString(), "PhysicalDisk", "");
            IniFileObj.IniWriteValue("Disk" + (diskIndex + 1).ToString(), "LogicalDisk", "");
            IniFileObj.IniWriteValue("Disk" + (diskIndex + 1).ToString(), "TotalDiskSize", "0");
            IniFileObj.IniWriteValue("Disk" + (diskIndex + 1).ToString(), "FreeDiskSize", "0");
        }
    }
}
