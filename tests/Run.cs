using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Tests
{
    /// <summary>Runs a program of bin/ under Mono as a user would, and a folder to work in.</summary>
    static class Run
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(Run).Assembly.Location);

        public static int Exe(string exe, string arguments, out string output)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(Bin, exe) + " " + arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["PATH"] = Path.Combine(Bin, "../stubs/bin") + ":" + start.EnvironmentVariables["PATH"];
            using (Process process = Process.Start(start))
            {
                // A run that hangs is ended after a minute, failing its test and not the whole run.
                System.Threading.Tasks.Task<string> read = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                }
                output = read.Result;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>Chooses the launcher's toolchain as Options keeps it: the value and its key.</summary>
        public static void SetCompiler(int compiler)
        {
            Registry.CurrentUser.CreateSubKey("SOFTWARE\\MRE\\compiler").Close();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\MRE"))
            {
                key.SetValue("compiler", compiler, RegistryValueKind.DWord);
                key.SetValue("directory", 0, RegistryValueKind.DWord);
            }
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
