using Microsoft.Win32;

namespace VRELauncher
{
    /// <summary>
    /// The launcher's per-user settings, values under HKEY_CURRENT_USER\SOFTWARE\MRE.
    /// </summary>
    class RegOperate
    {
        private const string MreKey = "SOFTWARE\\MRE";

        public bool IsRegitemExist(string name)
        {
            return GetRegitemValue(name) != null;
        }

        /// <summary>True when SOFTWARE\MRE has a subkey of this name.</summary>
        public bool IsRegKeyExist(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(MreKey + "\\" + name))
            {
                return key != null;
            }
        }

        /// <summary>The value as text, or null when it is absent.</summary>
        public string GetRegitemValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(MreKey))
            {
                object value = key == null ? null : key.GetValue(name);
                return value == null ? null : value.ToString();
            }
        }

        /// <summary>Creates the key at this path under HKEY_CURRENT_USER.</summary>
        public void CreateRegItem(string path)
        {
            Registry.CurrentUser.CreateSubKey(path).Close();
        }

        public void SetRegitemValue(string name, object value, RegistryValueKind kind)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(MreKey))
            {
                key.SetValue(name, value, kind);
            }
        }
    }
}
