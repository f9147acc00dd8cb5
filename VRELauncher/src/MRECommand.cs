/*
 * Parses launcher options, checks the project file and version name, and then, under a named
 * single-instance mutex, hands them to MainForm to open and build the project. Main returns 0 on
 * success and -1 on an argument error, a second instance or an exception. XmlParser is not called
 * in the shown flow. It loads an XML user file, sets the Command attribute of every DebugSettings
 * element under each configuration in Configurations to a given directory, and saves the file. Its
 * Parser method drives this in order: load, ParserRoot, save, with each level passing nodes down
 * to the next.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualStudio.VCProjectEngine;

namespace VRELauncher
{
    internal static class Program
    {
        /// <summary>
        /// Exit Code:
        /// -1: Some exception , exit when command error
        /// 0:  Success exit
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // With no arguments at all, usage is printed and -1 returned before any option is
            // looked at.
            if (args.Length < 1)
            {
                Console.WriteLine("Build MRE Application");
                Console.WriteLine("Command error");
                Console.WriteLine("Command [-all] [-i <project file *.vcproj>] [-exname <version name W12.21>]");
                return -1;
            }
            
            try
            {
                // error gathers every validation failure, so all messages print before Main
                // decides; each check below only sets it.
                bool error = false;
                bool buildAll = false;

                string vcprojpathinput = String.Empty;
                string exnameinput = String.Empty;

                string configInput = String.Empty;
                bool boptUpdate=false;


                // Options may come in any order. One that takes a value consumes the next
                // argument, and a missing value sets error and stops parsing. Arguments that match
                // nothing are skipped without notice.
                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i] == "-all")
                    {
                        buildAll = true;
                    }
                    else if (args[i] == "-config")
                    {
                        i++;
                        if (i >= args.Length)
                        {
                            error = true;
                            break;
                        }
                        configInput = args[i];
                    }
                    else if (args[i] == "-update")
                    {
                        boptUpdate = true;
                    }
                    else if (args[i] == "-i")
                    {
                        i++;
                        if (i >= args.Length)
                        {
                            error = true;
                            break;
                        }
                        vcprojpathinput = args[i];
                    }
                    else if (args[i] == "-exname")
                    {
                        i++;
                        if (i >= args.Length)
                        {
                            error = true;
                            break;
                        }
                        exnameinput = args[i];
                    }


                }

                           
                // At least six characters are needed; for example "a.vcproj" is 8 and passes. If
                // -i was never given the path stays empty, and GetFullPath on it throws, which the
                // catch below turns into -1.
                if (vcprojpathinput.Length < 6)
                {
                    error = true;
                    Console.WriteLine("Build MRE Application");
                    Console.WriteLine("Input project format error!");
                    Console.WriteLine("Command [-all] [-i <project file *.vcproj>] [-exname <version name W12.21>] [-o <Ouput path>] [-update]");
                }

            
                string vcprojpath = Path.GetFullPath(vcprojpathinput);
                Console.WriteLine(vcprojpath);

                // The extension comparison ignores case, so "X.VCPROJ" is taken too.
                if (Path.GetExtension(Path.GetFileName(vcprojpath)).ToLower() != ".vcproj")
                {
                    error = true;
                    Console.WriteLine("Build MRE Application");
                    Console.WriteLine("Input project file is not *.vcproj file!");
                    Console.WriteLine("Command [-all] [-i <project file *.vcproj>] [-exname <version name W12.21>] [-o <Ouput path>] [-update]");
                }

                if (exnameinput.Length < 1)
                {
                    error = true;
                    Console.WriteLine("Build MRE Application");
                    Console.WriteLine("Exname not specify!");
                    Console.WriteLine("Command [-all] [-i <project file *.vcproj>] [-exname <version name W12.21>] [-o <Ouput path>] [-update]");
                }
                // Existence is checked on the full path, so a relative -i is resolved against the
                // current directory.
                if (!File.Exists(vcprojpath))
                {
                    Console.WriteLine("Build MRE Application");
                    Console.WriteLine("Command error");
                    Console.WriteLine("The project file [" + vcprojpath + "] is not exist.");
                    error = true;
                }

                // On an argument error nothing is built and Main returns -1.
                if (!error)
                {
                    bool ret;
                    // The named mutex is requested as initially owned; ret is true only when this
                    // process created it, which makes ret the single-instance test across
                    // processes.
                    Mutex appHasRun = new Mutex(true, Application.ProductName, out ret);
                    if (ret)
                    {
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        // MainForm also receives the raw args. openfile runs before build, so the
                        // project path, version name, -all, -update and -config values are in
                        // place when building starts.
                        MainForm frmEditor = new MainForm(args);
                        frmEditor.openfile(vcprojpath, exnameinput, buildAll,boptUpdate,configInput);
                        frmEditor.build();
                        // The mutex is released once the build is over, so the single-instance
                        // guard covers the whole build.
                        appHasRun.ReleaseMutex();
                    }
                    else
                    {
                        // A second instance only shows this warning and exits with -1, building
                        // nothing.
                        MessageBox.Show(null, "There is already an application running, please close it before run a new one.\n\nThe application is exiting...", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Application.Exit();
                        return -1;
                    }

                    // Reaching here means build returned; Main then falls through to return 0.
                    System.Diagnostics.Trace.WriteLine("log file path:");
                    Console.WriteLine("Done");
                }
                else
                {
                    return -1;
                }

            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Holds the file to rewrite (_path) and the value written into each Command attribute (_dir).
    /// </summary>
    internal class XmlParser
    {

        private XmlDocument _xmlDoc;

        private string _path;
        private string _dir;

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public XmlParser(string path, string dir)
        {
            _path = path;
            _dir = dir;
            _xmlDoc = new XmlDocument();
        }
        /// <summary>
        /// With this constructor Path must be set before Parser is called; _dir stays empty, so
        /// Command attributes get an empty value.
        /// </summary>
        public XmlParser()
        {
            _path = string.Empty;
            _dir = string.Empty;
            _xmlDoc = new XmlDocument();
        }
        public void Parser()
        {
            // With no resolver, Load does not fetch external resources such as a DTD the file
            // refers to.
            _xmlDoc.XmlResolver = null;
            _xmlDoc.Load(_path);
            ParserRoot();
            // Saving to the same path overwrites the loaded file, so the edit is made in place.
            _xmlDoc.Save(_path);
        }

        public void ParserRoot()
        {
            // SelectSingleNode returns null when the document element is not VisualStudioUserFile,
            // and reading ChildNodes then throws NullReferenceException.
            XmlNode root = _xmlDoc.SelectSingleNode("VisualStudioUserFile"); //node是一个XmlNode对象
            XmlNodeList childNodes = root.ChildNodes;
            foreach (XmlNode node in childNodes)
            {
                if (node.Name == "Configurations")
                {
                    ParserConfigurations(node);
                }
            }
        }
        public void ParserConfigurations(XmlNode node)
        {
            XmlNodeList childNodes = node.ChildNodes;
            // Every child of Configurations is treated as a configuration; no name check is made
            // at this level.
            foreach (XmlNode child in childNodes)
            {
                ParserConfiguration(child);
            }
        }
        public void ParserConfiguration(XmlNode node)
        {
            XmlNodeList childNodes = node.ChildNodes;
            foreach (XmlNode child in childNodes)
            {
                // Each child must be an element; a comment or another node type makes this cast
                // throw InvalidCastException.
                XmlElement element = (XmlElement)child; //将子节点类型转换为XmlElement类型；
                if (element.Name == "DebugSettings")
                {
                    // SetAttribute adds Command if it is absent or replaces its value, so every
                    // DebugSettings element found ends up with the same directory.
                    element.SetAttribute("Command", _dir);
                }
            }
        }
    }

}
