/*
 * Runs VRELauncher.exe as a separate process to build a small C project for ARM with GCC or the
 * ADS toolchain, picked through Run.SetCompiler before each run. SetUp writes a new project for
 * every test, with sources in two folders, a header folder, a library and a project file whose
 * Debug settings supply defines, include and library paths. The tests read the printed command
 * lines, check that W12.21/app.axf is an ARM ELF file, and cover argument errors, up-to-date
 * objects, a missing library and the -update switch. The last test calls VCProj directly to check
 * the makefile and source list it produces.
 */
using System.IO;
using System.Xml;
using NUnit.Framework;
using VRELauncher;

namespace Tests
{
    [TestFixture]
    public class LauncherTests
    {
        /// <summary>
        /// Reset by SetUp, so each test starts from an untouched project.
        /// </summary>
        string dir, project;

        /// <summary>A C project of two files (one in a sub-folder), a header, a library and its config.xml.</summary>
        [SetUp]
        public void MakeProject()
        {
            dir = Run.NewFolder();
            project = Path.Combine(dir, "app.vcproj");
            Directory.CreateDirectory(Path.Combine(dir, "src"));
            Directory.CreateDirectory(Path.Combine(dir, "inc"));
            Directory.CreateDirectory(Path.Combine(dir, "lib"));
            // main.c builds only if COUNT=3 from PreprocessorDefinitions reaches the compiler, and
            // calc.c only if the inc folder from AdditionalIncludeDirectories does.
            File.WriteAllText(Path.Combine(dir, "src/main.c"), "int add(int a, int b);\nint main(void) { return add(COUNT, 2); }\n");
            File.WriteAllText(Path.Combine(dir, "calc.c"), "#include \"calc.h\"\nint add(int a, int b) { return a + b + BASE; }\n");
            File.WriteAllText(Path.Combine(dir, "inc/calc.h"), "#define BASE 1\n");
            File.WriteAllText(Path.Combine(dir, "lib/util.lib"), "!<arch>\n");
            File.WriteAllText(Path.Combine(dir, "config.xml"), "<?xml version=\"1.0\"?>\n<packageinfo>\n  <output>\n    <type>0</type>\n    <mreversion>20</mreversion>\n  </output>\n</packageinfo>\n");
            // missing.c is listed but never written, and Release comes second with other settings,
            // so the tests can see which files and which configuration are used.
            File.WriteAllText(project, @"<?xml version=""1.0""?>
<VisualStudioProject ProjectType=""Visual C++"" Version=""9.00"" Name=""app"">
  <Configurations>
    <Configuration Name=""Debug|Win32"">
      <Tool Name=""VCPreBuildEventTool""/>
      <Tool Name=""VCCLCompilerTool"" Optimization=""0"" InlineFunctionExpansion=""0"" AdditionalIncludeDirectories=""inc;sdk"" PreprocessorDefinitions=""COUNT=3;WIN32"" StructMemberAlignment=""1"" WarningLevel=""4"" WarnAsError=""true"" DebugInformationFormat=""4""/>
      <Tool Name=""VCLinkerTool"" AdditionalDependencies=""util.lib"" AdditionalLibraryDirectories=""lib""/>
    </Configuration>
    <Configuration Name=""Release|Win32"">
      <Tool Name=""VCCLCompilerTool"" Optimization=""2"" WarningLevel=""0""/>
    </Configuration>
  </Configurations>
  <Files>
    <Filter Name=""Source Files"">
      <Filter Name=""Main Code"">
        <File RelativePath="".\src\main.c""/>
      </Filter>
      <Filter Name=""Lib"">
        <File RelativePath=""calc.c""/>
        <File RelativePath=""missing.c""/>
      </Filter>
    </Filter>
    <Filter Name=""Resource Files""/>
    <Filter Name=""Header Files"">
      <File RelativePath="".\inc\calc.h""/>
    </Filter>
  </Files>
</VisualStudioProject>
");
        }

        /// <summary>Sets the toolchain that Options keeps, then runs the launcher on the project.</summary>
        string Launch(ARMCompiler compiler, string arguments, int exitCode = 0)
        {
            Run.SetCompiler((int)compiler);
            string output;
            Assert.AreEqual(exitCode, Run.Exe("VRELauncher.exe", arguments, out output));
            return output;
        }

        string Axf
        {
            // The output file sits in a folder named by -exname under the project folder.
            get { return Path.Combine(dir, "W12.21/app.axf"); }
        }

        static void AssertArmElf(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            Assert.AreEqual("\u007fELF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
            // Byte 18 is the low byte of the little-endian e_machine field of the ELF header.
            Assert.AreEqual(40, bytes[18], "e_machine is ARM");
        }

        [Test]
        public void BuildsTheProjectWithGcc()
        {
            string output = Launch(ARMCompiler.GCC, "-i " + project + " -exname W12.21");

            // Objects go to an arm folder beside the project, and each define from the project
            // becomes a -D option.
            StringAssert.Contains("arm-none-eabi-gcc -O2 -marm -mcpu=arm926ej-s -c \"" + dir + "/src/main.c\" -o \"" + dir + "/arm/main.o\" -DCOUNT=3 -DWIN32 -I", output);
            StringAssert.Contains("-I\"" + dir + "/inc\"", output);
            // The link takes main.o and calc.o in the project's file order, with util.lib found in
            // the lib folder; missing.c yields no object.
            StringAssert.Contains("arm-none-eabi-gcc -nostdlib -e main \"" + dir + "/arm/main.o\" \"" + dir + "/arm/calc.o\" \"" + dir + "/lib/util.lib\" -o \"" + Axf + "\"", output);
            AssertArmElf(Axf);
        }

        [Test]
        public void BuildsTheProjectWithTheAdsStandIn()
        {
            string output = Launch(ARMCompiler.ADS12, "-i " + project + " -exname W12.21");

            StringAssert.Contains("armcc -O2 -apcs /interwork -cpu ARM926EJ-S -c", output);
            StringAssert.Contains("armlink -ro-base 0x0 -entry main", output);
            AssertArmElf(Axf);
        }

        [Test]
        public void ArgumentErrorsBuildNothing()
        {
            // -1 leaves the process as 255.
            StringAssert.Contains("Exname not specify!", Launch(ARMCompiler.GCC, "-i " + project, 255));
            // Renaming makes the .txt path exist, so the check hits its extension; the next call
            // then names the .vcproj path that no longer exists.
            File.Move(project, project + ".txt");
            StringAssert.Contains("Input project file is not *.vcproj file!", Launch(ARMCompiler.GCC, "-i " + project + ".txt -exname W12.21", 255));
            StringAssert.Contains("The project file [" + project + "] is not exist.", Launch(ARMCompiler.GCC, "-i " + project + " -exname W12.21", 255));
            // No arm folder shows that none of these errors started a compile.
            Assert.IsFalse(Directory.Exists(Path.Combine(dir, "arm")));
        }

        [Test]
        public void UpToDateObjectsAreKeptUnlessAll()
        {
            Launch(ARMCompiler.GCC, "-i " + project + " -exname W12.21");
            // With no source changed since the first build, every object is reported up to date
            // and no compile command is printed.
            string output = Launch(ARMCompiler.GCC, "-i " + project + " -exname W12.21");
            StringAssert.Contains("Up to date: " + dir + "/arm/main.o", output);
            StringAssert.DoesNotContain("-c \"", output);

            // -all compiles every source again even though the objects are current.
            output = Launch(ARMCompiler.GCC, "-all -i " + project + " -exname W12.21");
            StringAssert.DoesNotContain("Up to date", output);
            StringAssert.Contains("-c \"" + dir + "/src/main.c\"", output);
        }

        [Test]
        public void LibraryFoundNowhereStopsTheLink()
        {
            // With util.lib gone from the lib folder, the link does not run and no axf is
            // produced.
            File.Delete(Path.Combine(dir, "lib/util.lib"));
            StringAssert.Contains("Cannot find the library: util.lib", Launch(ARMCompiler.GCC, "-i " + project + " -exname W12.21"));
            Assert.IsFalse(File.Exists(Axf));
        }

        [Test]
        public void UpdatePointsTheDebuggerAtTheEmulator()
        {
            File.WriteAllText(Path.Combine(dir, "app.ini"), "/emu/MoDIS/MoDIS.exe\n");
            // The launcher is to update this existing .user file beside the project.
            string user = Path.Combine(dir, "app.vcproj.HOST.me.user");
            File.WriteAllText(user, "<?xml version=\"1.0\"?>\n<VisualStudioUserFile>\n  <Configurations>\n    <Configuration Name=\"Debug|Win32\">\n      <DebugSettings Command=\"\"/>\n    </Configuration>\n  </Configurations>\n</VisualStudioUserFile>\n");
            Launch(ARMCompiler.GCC, "-i " + project + " -exname W12.21 -update");

            XmlDocument doc = new XmlDocument();
            doc.Load(user);
            // After -update the Debug command is the emulator path read from app.ini.
            Assert.AreEqual("/emu/MoDIS/MoDIS.exe", ((XmlElement)doc.SelectSingleNode("//DebugSettings")).GetAttribute("Command"));
        }

        [Test]
        public void VCProjWritesTheMakefileFromTheFirstConfiguration()
        {
            string makefile = Path.Combine(dir, "makefile");
            VCProj vcproj = new VCProj(project, makefile);
            vcproj.ParserVCProj();

            string text = File.ReadAllText(makefile);
            // Only the first configuration, Debug|Win32, feeds these flags; Release's Optimization
            // 2 and WarningLevel 0 never appear.
            StringAssert.Contains("CFLAGS+= -Wall -Werror -O0 -g -Ono-inline __packed  -I inc -I sdk\n", text);
            StringAssert.Contains("LDFLAGS+= -libpath lib\nLIBS+=-lutil\n", text);
            // Each filter becomes a variable named in upper case with spaces as underscores, such
            // as "Main Code" giving MAIN_CODE, with backslashes turned into slashes; missing.c
            // stays listed here.
            StringAssert.Contains("MAIN_CODE= \\\n\t./src/main.c\nLIB= \\\n\tcalc.c \\\n\tmissing.c\nRESOURCE_FILES=\nHEADER_FILES= \\\n\t./inc/calc.h\n", text);
            StringAssert.Contains("SRCS=$(MAIN_CODE) $(LIB) $(RESOURCE_FILES) $(HEADER_FILES) \n", text);
            // SrcFileList holds full paths of only the .c files that exist, so missing.c and the
            // header are left out.
            CollectionAssert.AreEqual(new string[] { dir + "/src/main.c", dir + "/calc.c" }, vcproj.SrcFileList);
        }
    }
}
