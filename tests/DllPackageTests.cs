/*
 * Runs DllPackage.exe as a separate process on a project built in a temporary folder and checks
 * its exit code, its printed text and the packed file it leaves. The packed file lands in the
 * emulator's emu/WIN32FS/DRIVE_E/mre folder, which sits beside the emulator path named in app.ini.
 * The root, project and mre fields are overwritten by each MakeProject call, so a test that calls
 * it several times always packs its newest project. Most checks read the digest packer's argument
 * line, which the tool prints after a fixed heading.
 */
using System.IO;
using NUnit.Framework;

namespace Tests
{
    [TestFixture]
    public class DllPackageTests
    {
        /// <summary>
        /// Set by MakeProject and read by Pack and the assertions.
        /// </summary>
        string root, project, mre;

        /// <summary>A built project app.vcproj with its config.xml, and an emulator named by app.ini.</summary>
        void MakeProject(string mreversion, string type, string venus, string english, string developer)
        {
            // A new folder on each call keeps outputs of an earlier project in the same test from
            // being seen.
            root = Run.NewFolder();
            string dir = Path.Combine(root, "app");
            Directory.CreateDirectory(Path.Combine(dir, "debug"));
            File.WriteAllText(Path.Combine(dir, "debug/app.dll"), "FAKE DLL\n");
            project = Path.Combine(dir, "app.vcproj");
            File.WriteAllText(project, "<VisualStudioProject Name=\"app\"/>\n");
            // The tests expect the mre folder under root/emu, found from this MoDIS.exe path under
            // root/emu/MoDIS/bin.
            File.WriteAllText(Path.Combine(dir, "app.ini"), Path.Combine(root, "emu/MoDIS/bin/MoDIS.exe") + "\n");
            mre = Path.Combine(root, "emu/WIN32FS/DRIVE_E/mre");
            // Placeholders: {0} mreversion, {1} output type, {2} venus, {3} English name, {4}
            // developer; the other fields are fixed values the argument line is checked against.
            File.WriteAllText(Path.Combine(dir, "config.xml"), string.Format(@"<?xml version=""1.0""?>
<packageinfo>
  <userinfo>
    <developer>{4}</developer>
    <appversion>1.0</appversion>
    <english>{3}</english>
    <chinese>Zh</chinese>
    <cht>Tw</cht>
    <mem>500</mem>
    <imsi>460001</imsi>
  </userinfo>
  <output>
    <type>{1}</type>
    <mreversion>{0}</mreversion>
    <venus>{2}</venus>
    <Width>240</Width>
    <Height>320</Height>
  </output>
  <api>
    <category>File</category>
    <category>Audio</category>
  </api>
</packageinfo>
", mreversion, type, venus, english, developer));
        }

        /// <summary>
        /// Runs the packer from the test binaries on the current project and returns the text
        /// Run.Exe captured.
        /// </summary>
        string Pack(out int exitCode)
        {
            string output;
            exitCode = Run.Exe("DllPackage.exe", project, out output);
            return output;
        }

        static string DigistArguments(string output)
        {
            string[] lines = output.Split('\n');
            return lines[System.Array.IndexOf(lines, "Digist packer parameter:") + 1];
        }

        [Test]
        public void PacksVersion20AppIntoTheEmulator()
        {
            MakeProject("20", "0", "0", "Hello", "Tester");
            int exitCode;
            string output = Pack(out exitCode);

            Assert.AreEqual(0, exitCode, output);
            string packed = File.ReadAllText(Path.Combine(mre, "app.dll"));
            // For version 20 the packed file opens with a PKD header whose resolution 240x320
            // comes from Width and Height in config.xml.
            StringAssert.StartsWith("PKD resolution=240x320 vom=0\nFAKE DLL\nTAG Hello\n", packed);
            StringAssert.Contains("TAG PKD\nTAG Compress\nTAG NoVPI\n", packed);
            StringAssert.Contains("\nDIGEST ", packed);
            // Compared whole, including empty quoted fields, the double spaces and the trailing
            // space, so any change in field order or quoting fails here; the categories File and
            // Audio are joined as " File Audio".
            Assert.AreEqual("\"" + project + "\" \"Hello\" \"1.0\" \"Tester\" \"500\" \"NotSupportBg\" \"Not Support rotate\" "
                + "\"Hello\" \"Zh\" \"Tw\" \"460001\" \"\" \" File Audio\" \"dll\" \"ADS\" \"PKD\" \"Compress\" \"NoVPI\" "
                + "\"UnAdaptable\" \"15728960\" \"UnSysMemAble\" \"\" \"-1\" \"UNPUSH\" \"-1\" \"\"  \"UnAutoStart\"  "
                + "\"UnTransferImg\" \"NoIdleShortcut\" ", DigistArguments(output));
        }

        [Test]
        public void PacksBelow20WithTheResourceList()
        {
            MakeProject("15", "0", "0", "Hello", "Tester");
            string dir = Path.GetDirectoryName(project);
            // logo.png holds three bytes, which is the 3 the packer writes after its name.
            File.WriteAllText(Path.Combine(dir, "logo.png"), "PNG");
            File.WriteAllText(Path.Combine(dir, "app_res.lst"), "logo.png\n");
            int exitCode;
            string output = Pack(out exitCode);

            Assert.AreEqual(0, exitCode, output);
            // Below version 20 there is no PKD header, each listed resource is added as a RES line
            // with its byte size followed by its content, and the target field reads "DLL".
            StringAssert.StartsWith("FAKE DLL\nRES logo.png 3\nPNGTAG Hello\n", File.ReadAllText(Path.Combine(mre, "app.dll")));
            StringAssert.EndsWith("\"DLL\" \"Compress\" \"UnAdaptable\" \"15728960\" \"UnSysMemAble\" \"\" \"-1\" \"UNPUSH\" \"-1\" \"\"  \"UnAutoStart\"  \"UnTransferImg\" \"NoIdleShortcut\" ", DigistArguments(output));
        }

        [Test]
        public void Version10WithoutListPacksTheCopiedDllWithItsOwnPacker()
        {
            MakeProject("10", "0", "0", "Hello", "Tester");
            int exitCode;
            string output = Pack(out exitCode);

            Assert.AreEqual(0, exitCode, output);
            // Version 10 uses the packer in the MRE10Tools folder.
            StringAssert.Contains("MRE10Tools\\PackDigist.exe", output);
            StringAssert.StartsWith("FAKE DLL\nTAG Hello\n", File.ReadAllText(Path.Combine(mre, "app.dll")));
        }

        [Test]
        public void VenusValueGivesTheTargetAndTheVppName()
        {
            // venus "checked" gives the widget target and an app.vpp; "4" gives screenlock; "7"
            // gives NoVPI and keeps app.dll.
            MakeProject("20", "0", "checked", "Hello", "Tester");
            int exitCode;
            StringAssert.Contains("\"PKD\" \"Compress\" \"widget\" \"UnAdaptable\"", DigistArguments(Pack(out exitCode)));
            Assert.IsTrue(File.Exists(Path.Combine(mre, "app.vpp")));

            MakeProject("20", "0", "4", "Hello", "Tester");
            StringAssert.Contains("\"Compress\" \"screenlock\" \"UnAdaptable\"", DigistArguments(Pack(out exitCode)));

            MakeProject("20", "0", "7", "Hello", "Tester");
            StringAssert.Contains("\"Compress\" \"NoVPI\" \"UnAdaptable\"", DigistArguments(Pack(out exitCode)));
            Assert.IsTrue(File.Exists(Path.Combine(mre, "app.dll")));
        }

        [Test]
        public void OutputTypeRenamesThePackedApp()
        {
            // Output type 1 renames the app to .dlm and type 2 to .dlo; mreversion 30 gives
            // .vc.vxp.
            MakeProject("20", "1", "0", "Hello", "Tester");
            int exitCode;
            Pack(out exitCode);
            Assert.IsTrue(File.Exists(Path.Combine(mre, "app.dlm")));

            MakeProject("20", "2", "0", "Hello", "Tester");
            Pack(out exitCode);
            Assert.IsTrue(File.Exists(Path.Combine(mre, "app.dlo")));

            MakeProject("30", "0", "0", "Hello", "Tester");
            Pack(out exitCode);
            Assert.AreEqual(0, exitCode);
            Assert.IsTrue(File.Exists(Path.Combine(mre, "app.vc.vxp")));
        }

        [Test]
        public void NamesAreCapped()
        {
            // A 30-character English name is cut to 25 characters and a 25-character developer
            // name to 20.
            MakeProject("20", "0", "0", new string('e', 30), new string('d', 25));
            int exitCode;
            StringAssert.Contains("\"" + new string('e', 25) + "\" \"1.0\" \"" + new string('d', 20) + "\" ", DigistArguments(Pack(out exitCode)));
        }

        /// <summary>
        /// A digest packer that fills its error stream past the pipe's buffer and fails: the
        /// package stops with 1 instead of hanging or copying into the emulator.
        /// </summary>
        [Test]
        public void FailingDigistPackerStopsThePackage()
        {
            MakeProject("20", "0", "0", "Hello", "Tester");
            // The packer and its companion files are copied to their own folder so that the
            // PackDigist.exe placed beside them is the script below.
            string tools = Run.NewFolder();
            Directory.CreateDirectory(Path.Combine(tools, "ResEditor"));
            foreach (string file in new string[] { "DllPackage.exe", "libkernel32.so", "AppConfig.ini", "ResEditor/CmdShell.exe" })
            {
                File.Copy(Path.Combine(Run.Bin, file), Path.Combine(tools, file));
            }
            string packer = Path.Combine(tools, "PackDigist.exe");
            File.WriteAllText(packer, "#!/bin/sh\nhead -c 200000 /dev/zero | tr '\\0' x >&2\nexit 3\n");
            // The script must be executable to run; it writes 200000 bytes to its error stream and
            // exits with 3.
            System.Diagnostics.Process.Start("chmod", "+x " + packer).WaitForExit();

            string output;
            Assert.AreEqual(1, Run.Exe(Path.Combine(tools, "DllPackage.exe"), project, out output));
            StringAssert.Contains("Digist packer error.", output);
            // No mre folder means nothing was copied into the emulator after the failure.
            Assert.IsFalse(Directory.Exists(mre));
        }

        [Test]
        public void EarlyFailuresExitWithOne()
        {
            string output;
            // An empty argument and a relative path both end with 1; the relative one prints "The
            // path is wrong".
            Assert.AreEqual(1, Run.Exe("DllPackage.exe", "", out output));
            Assert.AreEqual(1, Run.Exe("DllPackage.exe", ".\\app.vcproj", out output));
            StringAssert.Contains("The path is wrong", output);

            MakeProject("20", "0", "0", "Hello", "Tester");
            Assert.AreEqual(1, Run.Exe("DllPackage.exe", project + ".missing", out output));
            StringAssert.Contains("The project can not be open:", output);

            // With config.xml gone, packing stops before the build output is read.
            File.Delete(Path.Combine(Path.GetDirectoryName(project), "config.xml"));
            int exitCode;
            StringAssert.Contains("Cannot find config file", Pack(out exitCode));
            Assert.AreEqual(1, exitCode);
        }
    }
}
