/*
 * Stores and reads string settings in two places: the per-user application-data registry key that
 * Application.UserAppDataRegistry opens, and INI files through the kernel32 private-profile
 * functions.
 */
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DllPackage
{
    class IniOperate
    {
        // private var
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        // function
        public static string GetValue(string name, string defValue)
        {
            // The cast to string throws if the registry value exists with a non-string type. When
            // the value is missing, defValue is returned instead.
            return (string)(Application.UserAppDataRegistry.GetValue(name, defValue));
        }

        public static void SetValue(string name, string value)
        {
            Application.UserAppDataRegistry.SetValue(name, value);
        }

        public static void SetIniValue(string section, string key, string val, string filePath)
        {
            WritePrivateProfileString(section, key, val, filePath);
        }

        public static string GetIniValue(string section, string key, string def, string filePath)
        {
            StringBuilder temp = new StringBuilder(1024);

            // The buffer holds 1024 characters, so a longer value comes back cut short. A missing
            // key or file yields def.
            GetPrivateProfileString(section, key, def, temp, 1024, filePath);

            return temp.ToString();
        }
    }
}
