// Opens the launcher's Options dialog for the project folder given on the command line, with the
// include, library and settings paths that the launcher's build passes.
using System;
using System.IO;
using System.Windows.Forms;
using VRELauncher;

class OptionsExample
{
    [STAThread]
    static void Main(string[] args)
    {
        string tools = Path.GetDirectoryName(typeof(Options).Assembly.Location);
        string include = Path.Combine(tools, "include");
        Application.Run(new Options(Path.Combine(Path.GetFullPath(args[0]), "config.xml"), include, Path.Combine(include, "service"), Path.Combine(tools, "lib"), Path.Combine(tools, "AppConfig.ini")));
    }
}
