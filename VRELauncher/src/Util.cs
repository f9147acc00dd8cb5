using System;
using System.Collections.Generic;

namespace VRELauncher
{
    public class Util
    {
        /// <summary>
        /// Rewrites a drive-qualified path relative to the folder of basePath, e.g. with basePath
        /// "C:\p\config.xml", "C:\p\inc" becomes "inc" and "C:\sdk\lib" becomes "..\sdk\lib". A path
        /// on another drive stays as it is.
        /// </summary>
        public static void GetRelativePath(string basePath, ref string path)
        {
            char[] separators = { '\\', '/' };
            List<string> from = new List<string>(basePath.Split(separators, StringSplitOptions.RemoveEmptyEntries));
            string[] to = path.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            from.RemoveAt(from.Count - 1);
            if (from.Count == 0 || to.Length == 0 || !string.Equals(from[0], to[0], StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            int common = 1;
            while (common < from.Count && common < to.Length && string.Equals(from[common], to[common], StringComparison.OrdinalIgnoreCase))
            {
                common++;
            }
            List<string> parts = new List<string>();
            for (int i = common; i < from.Count; i++)
            {
                parts.Add("..");
            }
            for (int i = common; i < to.Length; i++)
            {
                parts.Add(to[i]);
            }
            path = parts.Count == 0 ? "." : string.Join("\\", parts.ToArray());
        }
    }
}
