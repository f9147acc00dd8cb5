/*
 * Builds a project from the command line. openfile stores the arguments, and build then does all
 * the work in one pass. It reads the project's defines, include folders, sources and libraries
 * through VCProj and picks one toolchain's strings by the value RegOperate returns for "compiler".
 * It compiles each out-of-date source, then links every object with the libraries it finds. With
 * update set, it hands the first line of the project's .ini file to XmlParser for each matching
 * .user file. Every step prints to the console, and any failure ends the build at once.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace VRELauncher
{
    /// <summary>
    /// Builds a project for the ARM target: each source to arm\name.o with the chosen toolchain,
    /// then the objects and the project's libraries to output\exname\project.axf.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        private string _project;
        private string _exname;
        /// <summary>
        /// True compiles every source, whatever the file times.
        /// </summary>
        private bool _buildAll;
        /// <summary>
        /// True makes build finish by handing the emulator line to XmlParser.
        /// </summary>
        private bool _update;
        private string _config;

        public MainForm(string[] args)
        {
        }

        /// <summary>Keeps what build() needs; the config defaults to config.xml beside the project.</summary>
        public void openfile(string project, string exname, bool buildAll, bool update, string config)
        {
            _project = project;
            _exname = exname;
            _buildAll = buildAll;
            _update = update;
            // A non-empty config is resolved against the current directory, e.g. cfg.xml with
            // current folder C:\w gives C:\w\cfg.xml; config must not be null.
            _config = config.Length > 0 ? Path.GetFullPath(config) : Path.Combine(Path.GetDirectoryName(project), "config.xml");
        }

        /// <summary>Builds, printing each command and what the tool prints; stops at the first failure.</summary>
        public void build()
        {
            string dir = Path.GetDirectoryName(_project);
            string name = Path.GetFileNameWithoutExtension(_project);
            // Checked before the project is loaded, so nothing is created when it is missing.
            if (!File.Exists(_config))
            {
                Console.WriteLine("Cannot find the config file: " + _config);
                return;
            }

            VCProj vcproj = new VCProj(_project, Path.Combine(dir, "makefile"));
            if (vcproj.VcProj == null)
            {
                Console.WriteLine("Cannot load the project: " + _project);
                return;
            }
            vcproj.ParserVCProj();

            // Include, lib and AppConfig.ini come from the running assembly's folder, not the
            // project's.
            string tools = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            string include = Path.Combine(tools, "include");
            Options options = new Options(_config, include, Path.Combine(include, "service"), Path.Combine(tools, "lib"), Path.Combine(tools, "AppConfig.ini"));
            // The ADS strings stay for any value other than RVCT31 or GCC.
            string cpu = options.AdsCpu, compiler = options.AdsCompiler, linker = options.AdsLinker;
            switch ((ARMCompiler)Convert.ToInt32(new RegOperate().GetRegitemValue("compiler")))
            {
                case ARMCompiler.RVCT31:
                    cpu = options.RvctCpu; compiler = options.RvctCompiler; linker = options.RvctLinker;
                    break;
                case ARMCompiler.GCC:
                    cpu = options.GCCCpu; compiler = options.GCCCompiler; linker = options.GCCLinker;
                    break;
            }

            // One flag string is reused on every compile line, e.g. "WIN32;_DEBUG" gives " -DWIN32
            // -D_DEBUG".
            string flags = "";
            foreach (string define in Split(vcproj.PreprocessorDefinition))
            {
                flags += " -D" + define;
            }
            // The tool folders come first, so their -I flags precede the project's.
            ArrayList includes = new ArrayList(options.IncludePath);
            includes.AddRange(Split(vcproj.AdditionalInclude));
            foreach (string folder in includes)
            {
                flags += " -I" + Quote(FromProject(dir, folder));
            }

            string objects = "";
            string arm = Path.Combine(dir, "arm");
            Directory.CreateDirectory(arm);
            foreach (string source in vcproj.SrcFileList)
            {
                string obj = Path.Combine(arm, Path.GetFileNameWithoutExtension(source) + ".o");
                // Every object joins the link line, whether it was compiled now or kept.
                objects += " " + Quote(obj);
                // Kept only when the object is newer than its own source; other files' times are
                // not compared.
                if (!_buildAll && File.Exists(obj) && File.GetLastWriteTime(obj) > File.GetLastWriteTime(source))
                {
                    Console.WriteLine("Up to date: " + obj);
                }
                else if (!Execute(compiler + " " + cpu + " -c " + Quote(source) + " -o " + Quote(obj) + flags))
                {
                    // The first failed compile ends the build: later sources are skipped and
                    // nothing is linked.
                    return;
                }
            }

            // The tool lib folders are searched before the project's, and the first folder holding
            // the file wins.
            ArrayList libFolders = new ArrayList(options.LibPath);
            libFolders.AddRange(Split(vcproj.IncludeLib));
            string libs = "";
            foreach (string lib in Split(vcproj.AdditionalDependencies))
            {
                string found = null;
                foreach (string folder in libFolders)
                {
                    string file = Path.Combine(FromProject(dir, folder), lib);
                    if (File.Exists(file))
                    {
                        found = file;
                        break;
                    }
                }
                if (found == null)
                {
                    Console.WriteLine("Cannot find the library: " + lib);
                    return;
                }
                libs += " " + Quote(found);
            }

            // An empty OutputPath means the project folder; otherwise it is taken relative to the
            // project.
            string output = string.IsNullOrEmpty(options.OutputPath) ? dir : FromProject(dir, options.OutputPath);
            output = Path.Combine(output, _exname);
            Directory.CreateDirectory(output);
            if (!Execute(linker + objects + libs + " -o " + Quote(Path.Combine(output, name + ".axf"))))
            {
                return;
            }

            if (_update)
            {
                string ini = Path.Combine(dir, name + ".ini");
                if (!File.Exists(ini))
                {
                    Console.WriteLine("Cannot find the emulator's file: " + ini);
                    return;
                }
                // Only the trimmed first line is used, so the file needs at least one line.
                string emulator = File.ReadAllLines(ini)[0].Trim();
                // E.g. for app.vcproj this matches app.vcproj.PC.me.user.
                foreach (string user in Directory.GetFiles(dir, Path.GetFileName(_project) + ".*.user"))
                {
                    Console.WriteLine("Debug command of " + user + ": " + emulator);
                    new XmlParser(user, emulator).Parser();
                }
            }
        }

        /// <summary>The entries of a project setting, separated by ';', ',' or blanks.</summary>
        private static string[] Split(string value)
        {
            // Null gives no entries, and repeated separators give no empty ones, e.g. "A; B,,C"
            // gives A, B, C.
            return value == null ? new string[0] : value.Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>A folder as the project names it, relative entries taken from the project folder.</summary>
        private static string FromProject(string dir, string folder)
        {
            // A rooted folder replaces dir in Path.Combine, and GetFullPath resolves "..", e.g.
            // dir C:\p with ..\inc gives C:\inc.
            return Path.GetFullPath(Path.Combine(dir, folder.Replace('\\', Path.DirectorySeparatorChar)));
        }

        private static string Quote(string path)
        {
            // Keeps a path with spaces as one argument.
            return "\"" + path + "\"";
        }

        /// <summary>Runs a tool's command line, whose first word is the tool; true when it exits with 0.</summary>
        private static bool Execute(string command)
        {
            Console.WriteLine(command);
            command = command.Trim();
            // Splits at the first space, so the tool's path must hold no space, e.g. "armcc --cpu
            // X -c a.c" runs armcc with "--cpu X -c a.c".
            int space = command.IndexOf(' ');
            ProcessStartInfo start = new ProcessStartInfo(space < 0 ? command : command.Substring(0, space), space < 0 ? "" : command.Substring(space + 1));
            // Shell execution must be off for the output to be redirected.
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            try
            {
                using (Process process = Process.Start(start))
                {
                    // A null Data marks the end of a stream, so it is not printed.
                    process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) { if (e.Data != null) Console.WriteLine(e.Data); };
                    process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { if (e.Data != null) Console.WriteLine(e.Data); };
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    // With no timeout this also waits for the redirected streams to be drained.
                    process.WaitForExit();
                    if (process.ExitCode == 0)
                    {
                        return true;
                    }
                    Console.WriteLine("Build failed: exit code " + process.ExitCode);
                }
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // A tool that cannot be started, e.g. one not found, is reported here and counts
                // as a failure.
                Console.WriteLine("Build failed: " + e.Message);
            }
            return false;
        }
    }
}
