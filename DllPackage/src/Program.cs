/*
 * Packs a .vcproj project's built debug DLL into an MRE package by running external tools that sit
 * next to this executable, then copies the result into an emulator's file system. Main checks the
 * project path and config.xml and reads settings through PackInfo. It then runs a resource packer
 * chosen by VREVersion and builds one long argument string of quoted values for PackDigist. Every
 * tool goes through DoAction, which runs it without a window, sends its error output to Trace and
 * treats only exit code 0 as success. GetExePath supplies the folder that the tool names are
 * appended to.
 */
using System;

namespace DllPackage
{
    class Program
    {
        /// <summary>
        /// Returns the directory of the running executable with its trailing separator kept, so
        /// callers append tool names directly, e.g. "C:\sdk\DllPackage.exe" becomes "C:\sdk\".
        /// </summary>
        static string GetExePath()
        {
            // The entry assembly is the running .exe; under Mono the main module is the runtime.
            string fileName = System.Reflection.Assembly.GetEntryAssembly().Location;

            // Walks back from the end, dropping one character per step until the last character is
            // a folder separator; a path with none ends as an empty string.
            for (int i = fileName.Length; i > 0; i--)
            {
                if (fileName[i-1]=='\\' || fileName[i-1]==System.IO.Path.DirectorySeparatorChar)
                {
                    break;
                }

                fileName = fileName.Remove(i-1);
            }

            return fileName;
        }
        /// <summary>
        /// Runs one external tool and waits for it. The result is true only when its error stream
        /// was read without an exception and it exited with code 0. The filePath argument is not
        /// read here.
        /// </summary>
        static bool DoAction(string commandline, string flag, string directory, string filePath)
        {
            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
            // The tool path comes quoted; Process.Start quotes it itself where needed.
            start.FileName = commandline.Trim('"');
            // The caller passes one preformatted string in which each argument is already quoted.
            start.Arguments = flag;
            // The tool runs in the project's own folder, because the directory argument is the
            // project file path and its folder is taken here.
            start.WorkingDirectory = System.IO.Path.GetDirectoryName(directory);
            // Redirecting the error stream requires UseShellExecute to be false.
            start.UseShellExecute = false;
            start.RedirectStandardError = true;

            start.CreateNoWindow = true;
            start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;


            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
            {
                // The error stream is read to its end before waiting for the exit, so a tool that
                // writes more than the pipe buffer holds is not left blocked.
                using (System.IO.StreamReader reader = process.StandardError)
                {
                    try
                    {
                        string result = reader.ReadToEnd();
                        // Error text goes only to Trace listeners and never to the console, and it
                        // does not by itself count as a failure.
                        if (result != "")
                        {
                            System.Diagnostics.Trace.WriteLine(result);
                        }
                    }
                    catch
                    {
                        // Leaving here disposes the process without waiting for it or checking its
                        // exit code.
                        return false;
                    }
                }

                process.WaitForExit();
                if (0 == process.ExitCode)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// The exit code is 0 only after every step succeeds. Each failure path prints a message,
        /// where one exists, and returns 1.
        /// </summary>
        static int Main(string[] args)
        {
            if(args.Length < 1)
            {
                // Environment.Exit ends the process here with code 1, so the return after it is
                // not reached.
                Environment.Exit(1);
                return 1;
            }

            // parse arg
            string path = args[0];


            // Refuses a path that begins with a colon, a dot (such as ".\app.vcproj") or a double
            // backslash (a network share) before the file is looked up.
            if (path.IndexOf(":") == 0
                || path.IndexOf(".") == 0
                || path.IndexOf("\\\\") == 0)
            {
                Console.WriteLine("The path is wrong, please check it again.");
                return 1;
            }

            if(!System.IO.File.Exists(path))
            {
                Console.WriteLine("The project can not be open:");
                Console.WriteLine(path);

                return 1;
            }

            System.Diagnostics.Trace.WriteLine(path);
            Console.WriteLine(path);

            string dir = System.IO.Path.GetDirectoryName(path);
            string motherProject = System.IO.Path.GetFileName(path);
            // With "C:\p\app.vcproj" this gives "C:\p\debug\app.dll". Replace changes every
            // ".vcproj" in the string, folder names included.
            string source = dir + "\\debug\\" + motherProject;
            source = source.Replace(".vcproj", ".dll");

            // For "C:\p\app.vcproj" the log path is "C:\p\app.temp". It is only traced and handed
            // to DoAction.
            string logPath = path.Replace(".vcproj",".temp");
            System.Diagnostics.Trace.WriteLine("log file path:");
            System.Diagnostics.Trace.WriteLine(logPath);

            // do mre packer
            if (System.IO.File.Exists(source))
            {
                // config.xml must sit in the project's folder. Without it, nothing is packed.
                if (!CheckConfigFile(path))
                {
                    Console.WriteLine("Cannot find config file\r\n");

                    return 1;
                }

                // parser config file
                //filename is config.xml and loaded in cur dir
                string configFilePath = System.IO.Path.GetDirectoryName(path);
                configFilePath += "\\config.xml";
                PackInfo packInfo = new PackInfo(configFilePath);
                // Every packInfo field read below is taken after this call has parsed config.xml.
                packInfo.ParserConfigFile(configFilePath);

                // An empty or absent IMSI stops the packing.
                if (String.IsNullOrEmpty(packInfo.IMSI))
                {
                    Console.WriteLine("IMSI number is empty.\r\n");
                    return 1;
                }

                // pack
                // 1, get sdk path
                string ExePath = GetExePath();


                // pack resource
                string flag = "";
                // GetExePath keeps the trailing separator, so the tool name is appended without
                // one. The quotes let DoAction strip them off again.
                string packer = "\"" + ExePath + "ResEditor\\CmdShell.exe\"";
                string pkg_res_file = "";
                bool bresexport = false;
                // Version 20 and above uses the ResEditor command shell. Older versions use
                // DllResPack, and only when a resource list file exists.
                if (packInfo.VREVersion >= 20)
                {
                    string pkgRes = packInfo.Width + "x" + packInfo.Height;
                    // For "C:\p\app.vcproj" the output argument is "\"C:\p\app.pkd\"", placed next
                    // to the project.
                    string resEditorOutput = "\"" + System.IO.Path.GetDirectoryName(path) + "\\" + System.IO.Path.GetFileNameWithoutExtension(path) + ".pkd" + "\"";
                    flag =  "pack -silent -resolution " + pkgRes;
                    flag = flag + " -o " + resEditorOutput;
                    flag = flag + " -e DLL";
                    // The -vom switch is added under the same condition that later selects
                    // "TransferImg" for the digest packer.
                    if (packInfo.bSupportVenus || packInfo.Transfer2AB2)
                    {
                        flag = flag + " -vom";
                    }

                    // process vcproj and dll
                    flag = flag + " \"" + path + "\"";
                    flag = flag + " \"" + source + "\"";

                    System.Diagnostics.Trace.WriteLine("Do Resource packer:");
                    System.Diagnostics.Trace.WriteLine(@"Resource packer command:");
                    System.Diagnostics.Trace.WriteLine(packer);
                    System.Diagnostics.Trace.WriteLine("Packer command parameters:");
                    System.Diagnostics.Trace.WriteLine(flag);
                    Console.WriteLine(flag);

                    // start process to do action
                    if (!DoAction(packer, flag, path, logPath))
                    {
                        Console.WriteLine("Pack Resource Error.\r\n");
                        return 1;

                    }

                }
                else
                {
                    packer = "\"" + ExePath + "DllResPack.exe\"";
                    // For "C:\p\app.vcproj" the list file is "C:\p\app_res.lst". When it is
                    // absent, no resource step runs and bresexport stays false.
                    pkg_res_file = System.IO.Path.GetDirectoryName(path) + "\\";
                    pkg_res_file += System.IO.Path.GetFileNameWithoutExtension(path);
                    pkg_res_file += "_res.lst";
                    
                    if (System.IO.File.Exists(pkg_res_file))
                    {
                        // Passes three quoted arguments: the project folder, the bare project name
                        // and the list file.
                        flag = "\"" + System.IO.Path.GetDirectoryName(path) + "\" ";
                        flag = flag + "\"" + System.IO.Path.GetFileNameWithoutExtension(path) + "\" ";
                        flag = flag + "\"" + pkg_res_file + "\"";

                        System.Diagnostics.Trace.WriteLine(packer);
                        System.Diagnostics.Trace.WriteLine(flag);
                        Console.WriteLine(packer);
                        Console.WriteLine(flag);

                        // start process to do action
                        if(!DoAction(packer, flag, path, logPath))
                        {
                            Console.WriteLine("Pack MRE1.0 resource error");
                            return 1;
                        }

                        // Marks that an MRE1.0 resource export ran, which later skips copying the
                        // debug DLL next to the project.
                        bresexport = true;

                    }
                }
                // pack dll
                string PackDigist;
                // Only version 10 uses the PackDigist in the MRE10Tools subfolder. Every other
                // version uses the one beside this executable.
                if (packInfo.VREVersion == 10)
                {
                    PackDigist = "\"" + ExePath + "\\MRE10Tools\\PackDigist.exe\"";
                }
                else
                {
                    PackDigist = "\"" + ExePath + "\\PackDigist.exe\"";
                }

                // Each value becomes its own quoted argument followed by a space, in a fixed
                // order. The true or false settings are written as paired words such as
                // "supportBg" and "NotSupportBg".
                flag = "\"" + path + "\"" + " " +
                    "\"" + packInfo.EnglishName + "\" " +
                    "\"" + packInfo.AppVersion + "\" " +
                    "\"" + packInfo.Developer + "\" " +
                    "\"" + packInfo.MemSize + "\" ";
                if (packInfo.SupportBg)
                {
                    flag = flag + "\"supportBg\" ";
                }
                else
                {
                    flag = flag + "\"NotSupportBg\" ";
                }

                if (packInfo.ScreenRotate)
                {
                    flag = flag + "\"support rotate\" ";
                }
                else
                {
                    flag = flag + "\"Not Support rotate\" ";
                }

                flag = flag + "\"" + packInfo.EnglishName + "\" ";
                flag = flag + "\"" + packInfo.ChineseName + "\" ";
                flag = flag + "\"" + packInfo.ChtName + "\" ";
                flag = flag + "\"" + packInfo.IMSI + "\" ";
                flag = flag + "\"" + packInfo.OperatorInfo + "\" ";

                // All API names go into one quoted argument, joined by spaces. For the list
                // {"a","b"} the argument is "\" a b\" ", with a leading space inside the quotes.
                flag = flag + "\"";

                foreach (String str in packInfo.APIList)
                {
                    flag = flag + " " + str;
                }

                flag = flag + "\" ";

                flag = flag + "\"dll\" ";
                flag = flag + "\"ADS\" ";
                // The last format word is "PKD" for version 20 and above and "DLL" below that,
                // matching the two resource packers.
                if (packInfo.VREVersion >= 20)
                {
                    flag = flag + "\"PKD\"";
                }
                else
                {
                    flag = flag + "\"DLL\"";
                }

                //compile option in AppConfig.ini
                string appConfigFile = ExePath + "\\AppConfig.ini";
                // Reads the Compress key in the [COMPILEROPTION] section of AppConfig.ini in the
                // tool folder. An empty or other value adds neither word.
                string compress = IniOperate.GetIniValue("COMPILEROPTION", "Compress", "", appConfigFile);
                // ToLower makes the comparison ignore case, so "False" and "FALSE" match as well.
                if (@"false" == compress.ToLower())
                {
                    flag = flag + " \"UnCompress\"";
                }
                else if (@"true" == compress.ToLower())
                {
                    flag = flag + " \"Compress\"";
                }


                // The VPI type word is added only for version 20 and above. With Venus support it
                // comes from OutputVPIType, and a type none of these branches name adds nothing.
                if (packInfo.VREVersion >= 20)
                {
                    if (packInfo.bSupportVenus)// support VPI
                    {
                        if (TargetVPIType.VPI_WIDGET == packInfo.OutputVPIType)
                        {
                            flag = flag + " \"widget\"";
                        }
                        else if (TargetVPIType.VPI_LAUNCHER == packInfo.OutputVPIType)
                        {
                            flag = flag + " \"launcher\"";
                        }
                        else if (TargetVPIType.VPI_SCREEN_LOCK == packInfo.OutputVPIType)
                        {
                            flag = flag + " \"screenlock\"";
                        }
                        else if (TargetVPIType.VPI_WALLPAPER == packInfo.OutputVPIType)
                        {
                            flag = flag + " \"wallpaper\"";
                        }
                        else if (TargetVPIType.VPI_OTHERS == packInfo.OutputVPIType)
                        {
                            flag = flag + " \"others\"";
                        }

                        System.Diagnostics.Trace.WriteLine("\r\nSupport:");
                        System.Diagnostics.Trace.WriteLine(flag);
                        System.Diagnostics.Trace.WriteLine("\r\n");
                    }
                    else // not support VPI
                    {
                        // Without Venus support, a VSP target is written as "VSP" and every other
                        // target as "NoVPI".
                        if (packInfo.OutputType == TargetType.VSP)
                        {
                            flag = flag + " \"VSP\"";
                        }
                        else
                        {
                            flag = flag + " \"NoVPI\"";
                        }
                        System.Diagnostics.Trace.WriteLine("\r\nNot support vpi.\r\n");
                    }
                }

                // The "Adaptable" and "UnAdaptable" words end with a space, so the size argument
                // after them is not preceded by another one.
                if (packInfo.AutoAdaptable)
                {
                    flag = flag + " \"Adaptable\" ";
                }
                else
                {
                    flag = flag + " \"UnAdaptable\" ";
                }

                // source size
                int size = (packInfo.Width << 16) | packInfo.Height;
                // Width sits in the upper 16 bits and height in the lower 16 bits. For 240x320
                // this gives (240 << 16) | 320 = 15728960. This argument has no trailing space,
                // which is why the next word begins with one.
                flag = flag + "\"" + size.ToString() + "\"";

                if (packInfo.UseSysMemory)
                {
                    flag = flag + " \"SysMemAble\" ";
                }
                else
                {
                    flag = flag + " \"UnSysMemAble\" ";
                }

                // The system memory size is passed whether or not UseSysMemory is set.
                flag = flag + "\"" + packInfo.SYSMemSize + "\" ";

                // The app ID and the three push values are passed as they are, in this order.
                flag = flag + "\"" + packInfo.AppID + "\" ";
                flag = flag + "\"" + packInfo.PushEnable + "\" ";
                flag = flag + "\"" + packInfo.PushID + "\" ";
                flag = flag + "\"" + packInfo.PushSenderID + "\" ";

                if (packInfo.AutoStart)
                {
                    flag = flag + " \"AutoStart\" ";
                }
                else
                {
                    flag = flag + " \"UnAutoStart\" ";
                }

                // Image transfer is chosen under the same condition as the resource packer's -vom
                // switch.
                if (packInfo.bSupportVenus || packInfo.Transfer2AB2)
                {
                    flag = flag + " \"TransferImg\" ";
                }
                else
                {
                    flag = flag + " \"UnTransferImg\" ";
                }
                if (packInfo.IdleShortCut)
                {
                    flag = flag + "\"IdleShortcut\" ";
                }
                else
                {
                    flag = flag + "\"NoIdleShortcut\" ";
                }

                // When no MRE1.0 resource export ran and the version is not exactly 20, the debug
                // DLL is copied next to the project before the digest packer runs.
                if (!bresexport && packInfo.VREVersion != 20)
                {
                    string SourceFilename = System.IO.Path.GetDirectoryName(path) + "\\debug\\" + System.IO.Path.GetFileNameWithoutExtension(path) + ".dll";
                    // For "C:\p\app.vcproj" the copy goes to "C:\p\app.dll", overwriting any file
                    // already there.
                    string DestinationFilename = path.Replace(".vcproj", ".dll");                    
                    if (!System.IO.File.Exists(SourceFilename))
                    {
                        Console.WriteLine("Cannot find the dll file in debug directory.");
                        return 1;
                    }

                    try
                    {
                        System.IO.File.Copy(SourceFilename, DestinationFilename, true);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        return 1;
                    }

                }

                System.Diagnostics.Trace.WriteLine("Do digist packer:");
                System.Diagnostics.Trace.WriteLine(@"Digist packer command");
                System.Diagnostics.Trace.WriteLine(PackDigist);
                System.Diagnostics.Trace.WriteLine("Digist packer parameter:");
                System.Diagnostics.Trace.WriteLine(flag);

                Console.WriteLine("Do digist packer:");
                Console.WriteLine(@"Digist packer command");
                Console.WriteLine(PackDigist);
                Console.WriteLine("Digist packer parameter:");
                Console.WriteLine(flag);

                // start process to do action
                if (!DoAction(PackDigist, flag, path, logPath))
                {
                    Console.WriteLine("Digist packer error.");
                    return 1;
                }

                // copy to specify directory
                string iniSource = path.Replace(".vcproj", ".ini");

                // The .ini file beside the project is optional. Without it, the packed file stays
                // in the project folder and Main still returns 0.
                if (System.IO.File.Exists(iniSource))
                {
                    // The first line names the emulator.
                    System.IO.StreamReader strReader = new System.IO.StreamReader(iniSource);

                    // Only the first line is read, and the reader is closed right after it.
                    string goal = strReader.ReadLine();
                    strReader.Close();
                    // ReadLine returns null for an empty file, and that case is stopped here along
                    // with a blank first line.
                    if (String.IsNullOrEmpty(goal))
                    {
                        Console.WriteLine("The emulator path is empty: " + iniSource);
                        return 1;
                    }

                    goal = System.IO.Path.GetDirectoryName(goal);
                    // Cuts the path at the last "MoDIS", e.g. "C:\x\MoDIS\bin\a.exe" gives "C:\x\"
                    // and then "C:\x\WIN32FS\DRIVE_E\mre". Without "MoDIS" the emulator's own folder
                    // holds WIN32FS, e.g. "C:\x\bin\WIN32FS\DRIVE_E\mre".
                    int i = goal.LastIndexOf("MoDIS");

                    if (i > -1)
                    {
                        goal = goal.Remove(i);
                    }

                    // The emulator's drive E is simulated by a folder, and the package is copied
                    // into its mre folder.
                    goal = System.IO.Path.Combine(goal, "WIN32FS\\DRIVE_E\\mre");

                    try
                    {
                        // CreateDirectory also creates any missing parent folders. Failures fall
                        // into the catch below.
                        if (!System.IO.Directory.Exists(goal))
                        {
                            System.IO.Directory.CreateDirectory(goal);
                        }

                        // vxp source path
                        string dllPathName = path.Replace(".vcproj", ".dll");

                        // The digest packer's output is taken to be the project-named .dll beside
                        // the project. Its final extension depends on the target type.
                        string outDllPathName = String.Empty;
                        if (TargetType.VSP == packInfo.OutputType)
                        {
                            outDllPathName = System.IO.Path.ChangeExtension(dllPathName, "vsp");
                        }

                        // Venus support gives ".vpp". Otherwise VSM gives ".dlm", VSO gives
                        // ".dlo", and any other target keeps the ".dll" name.
                        if (packInfo.bSupportVenus)
                        {
                            outDllPathName = System.IO.Path.ChangeExtension(dllPathName, "vpp");
                        }
                        else
                        {
                            if (TargetType.VSM == packInfo.OutputType)
                            {
                                outDllPathName = System.IO.Path.ChangeExtension(dllPathName, "dlm");
                            }
                            else if (TargetType.VSO == packInfo.OutputType)
                            {
                                outDllPathName = System.IO.Path.ChangeExtension(dllPathName, "dlo");
                            }
                            else
                            {
                                outDllPathName = dllPathName;
                            }
                        }



                        // For these targets the packed .dll is renamed. Any old file under the new
                        // name is deleted first, because File.Move throws when the destination
                        // exists.
                        if (TargetType.VSP == packInfo.OutputType ||
                            TargetType.VSM == packInfo.OutputType ||
                            TargetType.VSO == packInfo.OutputType ||
                            packInfo.bSupportVenus)
                        {
                            if (System.IO.File.Exists(outDllPathName))
                            {
                                System.IO.File.Delete(outDllPathName);
                            }
                            System.IO.File.Move(dllPathName, outDllPathName);
                        }
                        // aim path
                        goal = goal + "\\" + System.IO.Path.GetFileName(outDllPathName);
                        // For version 30 and above with a VXP target, the copy in the emulator
                        // folder gets a double extension.
                        if (packInfo.VREVersion >= 30
                            && TargetType.VXP == packInfo.OutputType)
                        {
                            if (TargetType.VSP == packInfo.OutputType)
                            {
                                goal = System.IO.Path.ChangeExtension(goal, "vc.vsp");
                            }
                            else if (packInfo.bSupportVenus)
                            {
                                goal = System.IO.Path.ChangeExtension(goal, "vc.vpp");
                            }
                            else
                            {
                                // ChangeExtension replaces only the last extension, so
                                // ".../mre/app.dll" becomes ".../mre/app.vc.vxp".
                                goal = System.IO.Path.ChangeExtension(goal, "vc.vxp");
                            }
                        }


                        System.Diagnostics.Trace.WriteLine(outDllPathName);
                        System.Diagnostics.Trace.WriteLine(goal);

                        Console.WriteLine(@"Source address:");
                        Console.WriteLine(outDllPathName);
                        Console.WriteLine(@"Destination address:");
                        Console.WriteLine(goal);
                        // The copy overwrites an existing file. If the source is missing, nothing
                        // is copied and Main still returns 0.
                        if (System.IO.File.Exists(outDllPathName))
                        {
                            System.IO.File.Copy(outDllPathName, goal ,true);
                        }
                    }
                    catch (System.Exception err)
                    {
                        // Any error while creating the folder, renaming or copying ends the run
                        // with code 1 after its message is printed and traced.
                        Console.WriteLine(err.Message);
                        System.Diagnostics.Trace.WriteLine(err.Message);
                        return 1;
                    }
                }

            }
            else
            {
                // If no built DLL exists in the debug folder, Main returns 1 without printing
                // anything.
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// this is a internal function for checking the file of config.xml
        /// </summary>
        /// <param name="projPath"></param>
        /// <returns></returns>
        private static bool CheckConfigFile(string projPath)
        {
            // parser config file
            //filename is config.xml and loaded in current directory
            string configFilePath = System.IO.Path.GetDirectoryName(projPath);
            configFilePath += "\\config.xml";

            // Builds the same path that Main builds again before it creates PackInfo. For
            // "C:\p\app.vcproj" this is "C:\p\config.xml".
            return System.IO.File.Exists(configFilePath);
        }

    }


}
