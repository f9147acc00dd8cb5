/*
 * Drives the Options dialog in place, reaching its private controls by reflection and clicking its
 * buttons, then checks the optioncfg.xml written beside config.xml and the compiler number kept
 * under HKEY_CURRENT_USER\SOFTWARE\MRE. SetUp makes a new folder with an output type 0 config.xml
 * and resets the stored compiler to 0 before each test. Tests that expect modal dialogs wrap those
 * steps in AnswerDialogs, whose timer closes the dialogs with OK. The last tests cover
 * BitmapForm's region, the FolderSel chooser and Util.GetRelativePath.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using NUnit.Framework;
using VRELauncher;

namespace Tests
{
    [TestFixture]
    public class OptionsTests
    {
        /// <summary>
        /// config is the config.xml path Open passes on; some tests rewrite it with another type
        /// before opening.
        /// </summary>
        string dir, config;

        [SetUp]
        public void MakeProject()
        {
            dir = Run.NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "inc"));
            config = WriteConfig("0");
            Run.SetCompiler(0);
        }

        string WriteConfig(string type, string venus = "0")
        {
            string file = Path.Combine(dir, "config.xml");
            File.WriteAllText(file, "<?xml version=\"1.0\"?>\n<packageinfo>\n  <output>\n    <type>" + type + "</type>\n    <mreversion>20</mreversion>\n    <venus>" + venus + "</venus>\n  </output>\n</packageinfo>\n");
            return file;
        }

        /// <summary>Options as the launcher's build creates it, shown on its Directory page so that its buttons click.</summary>
        Options Open()
        {
            // The two include folders and the library folder passed here are the first entries of
            // the lists the dialog shows and saves.
            Options options = new Options(config, "/sdk/include", "/sdk/include/service", "/sdk/lib", Path.Combine(Run.Bin, "AppConfig.ini"));
            options.Show();
            Control<TabControl>(options, "tbCtlOptions").SelectedIndex = 1;
            return options;
        }

        static T Control<T>(Options options, string name)
        {
            // Reads a private instance field by name; a wrong name makes GetField return null and
            // the call throw.
            return (T)typeof(Options).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(options);
        }

        static void Click(Options options, string button)
        {
            Control<Button>(options, button).PerformClick();
        }

        /// <summary>
        /// Writes the edit box and clicks buttonUpdate, which adds a new entry or, after a
        /// double-click on an entry, replaces it.
        /// </summary>
        static void Type(Options options, string text)
        {
            Control<TextBox>(options, "textOneItem").Text = text;
            Click(options, "buttonUpdate");
        }

        static void AssertListInStep(Options options, params string[] expected)
        {
            // The list behind the dialog and the ListBox must hold the same entries in the same
            // order.
            CollectionAssert.AreEqual(expected, options.IncludePath);
            CollectionAssert.AreEqual(expected, Control<ListBox>(options, "pathList").Items);
        }

        /// <summary>Answers OK to each modal dialog or message box that opens while the timer runs.</summary>
        static Timer AnswerDialogs()
        {
            Timer timer = new Timer();
            timer.Interval = 100;
            // The Tick handler runs on the UI thread while a modal loop pumps messages.
            timer.Tick += delegate
            {
                // OpenForms is copied first because closing a form changes it during the loop.
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    if (form.Modal)
                    {
                        form.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            // Returned so a using block disposes the timer, which stops it.
            return timer;
        }

        string[] Values(string element)
        {
            ArrayList values = new ArrayList();
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(dir, "optioncfg.xml"));
            foreach (XmlNode node in doc.SelectNodes("//" + element))
            {
                values.Add(node.InnerText);
            }
            return (string[])values.ToArray(typeof(string));
        }

        [Test]
        public void OkWritesTheOptionConfigThatOpensAgain()
        {
            Options options = Open();
            Control<ComboBox>(options, "cbxCompiler").SelectedItem = "GCC";
            Control<CheckBox>(options, "checkThumbC").Checked = true;
            Type(options, "inc");
            Click(options, "button1");

            // GCC is saved as 2, its position in the full list ADS1.2, RVCT3.1, GCC.
            Assert.AreEqual("2", Registry.CurrentUser.OpenSubKey("SOFTWARE\\MRE").GetValue("compiler").ToString());
            CollectionAssert.AreEqual(new string[] { "/sdk/include", "/sdk/include/service", "inc" }, Values("includepath"));
            CollectionAssert.AreEqual(new string[] { "/sdk/lib" }, Values("librarypath"));
            CollectionAssert.AreEqual(new string[] { "TRUE" }, Values("thumbenbale"));
            // With thumb checked, the thumb GCC entry holds the default "-O2 -mthumb"; element
            // names are matched as the file spells them.
            CollectionAssert.AreEqual(new string[] { "arm-none-eabi-gcc -O2 -mthumb" }, Values("gcctcccompiler"));
            CollectionAssert.AreEqual(new string[] { "0" }, Values("select"));

            // Editing the saved file before reopening proves the dialog reads its values back from
            // the file and not from defaults.
            File.WriteAllText(Path.Combine(dir, "optioncfg.xml"), File.ReadAllText(Path.Combine(dir, "optioncfg.xml")).Replace("-O2 -mthumb", "-Os -mthumb"));
            options = Open();
            AssertListInStep(options, "/sdk/include", "/sdk/include/service", "inc");
            Assert.IsTrue(options.ThumbEnable);
            Assert.AreEqual("arm-none-eabi-gcc -Os -mthumb", options.GCCCompiler);
            Assert.AreEqual("", options.OutputPath);
        }

        [Test]
        public void AdvanceInThumbModeKeepsThePlainCompiler()
        {
            // Separate plain and thumb GCC commands with thumb on, so the advanced dialog can show
            // which one it edits.
            File.WriteAllText(Path.Combine(dir, "optioncfg.xml"), "<?xml version=\"1.0\"?>\n<packageinfo>\n  <advanceoption>\n    <gcccompiler>gcc-plain</gcccompiler>\n"
                + "    <gcctcccompiler>gcc-thumb</gcctcccompiler>\n    <thumbenbale>TRUE</thumbenbale>\n  </advanceoption>\n</packageinfo>\n");
            Options options = Open();
            // btnAdvance is on page 0, and AnswerDialogs closes the advanced dialog with OK.
            Control<TabControl>(options, "tbCtlOptions").SelectedIndex = 0;
            using (AnswerDialogs())
            {
                Click(options, "btnAdvance");
            }
            Control<TabControl>(options, "tbCtlOptions").SelectedIndex = 1;
            Click(options, "button1");

            // OK from the advanced dialog in thumb mode leaves both commands as they were in the
            // file.
            CollectionAssert.AreEqual(new string[] { "gcc-plain" }, Values("gcccompiler"));
            CollectionAssert.AreEqual(new string[] { "gcc-thumb" }, Values("gcctcccompiler"));
        }

        [Test]
        public void WithoutConfigTheDialogOpensAndClosesAfterItsMessages()
        {
            // Without config.xml the dialog still opens after its messages are answered, lists all
            // three compilers, closes on OK and writes no option file.
            File.Delete(config);
            using (AnswerDialogs())
            {
                Options options = Open();
                CollectionAssert.AreEqual(new string[] { "ADS1.2", "RVCT3.1", "GCC" }, Control<ComboBox>(options, "cbxCompiler").Items);
                Click(options, "button1");
                Assert.IsTrue(options.IsDisposed);
            }
            Assert.IsFalse(File.Exists(Path.Combine(dir, "optioncfg.xml")));
        }

        [Test]
        public void BitmapFormTakesTheShapeOfItsBitmap()
        {
            // A new bitmap starts transparent, so only the red rectangle from (5,2) to (14,7) is
            // opaque; (6,3) falls inside it and (1,1) outside.
            Bitmap bitmap = new Bitmap(20, 10);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.FillRectangle(Brushes.Red, 5, 2, 10, 6);
            }
            Form form = new Form();
            BitmapForm.CreateControlRegion(form, bitmap);
            Assert.IsTrue(form.Region.IsVisible(6, 3));
            Assert.IsFalse(form.Region.IsVisible(1, 1));
        }

        [Test]
        public void ClosingUpdatesAnOlderFileAndReplacesItsLists()
        {
            // This file lacks the GCC and thumb entries, which closing must add with defaults
            // while keeping the ADS values, the select value and the library list.
            File.WriteAllText(Path.Combine(dir, "optioncfg.xml"), @"<?xml version=""1.0""?>
<packageinfo>
  <advanceoption>
    <adscpu>-cpu ARM7</adscpu>
    <adscompiler>armcc</adscompiler>
    <adslinker>armlink</adslinker>
    <rvctcpu>--cpu=ARM7</rvctcpu>
    <rvctcompiler>armcc</rvctcompiler>
    <rvctlinker>armlink</rvctlinker>
    <select>1</select>
    <option>
      <includepath>first</includepath>
      <includepath>C:\sdk\inc</includepath>
      <librarypath>lib</librarypath>
    </option>
  </advanceoption>
</packageinfo>
");
            Options options = Open();
            AssertListInStep(options, "first", "C:\\sdk\\inc");
            // Deleting "first" checks that the saved include list is replaced, not merged with the
            // older one.
            Control<ListBox>(options, "pathList").SelectedIndex = 0;
            Click(options, "btnDelete");
            Click(options, "button2");

            CollectionAssert.AreEqual(new string[] { "C:\\sdk\\inc" }, Values("includepath"));
            CollectionAssert.AreEqual(new string[] { "lib" }, Values("librarypath"));
            CollectionAssert.AreEqual(new string[] { "-cpu ARM7" }, Values("adscpu"));
            CollectionAssert.AreEqual(new string[] { "arm-none-eabi-gcc -O2 -marm" }, Values("gcccompiler"));
            CollectionAssert.AreEqual(new string[] { "FALSE" }, Values("thumbenbale"));
            CollectionAssert.AreEqual(new string[] { "1" }, Values("select"));
        }

        [Test]
        public void ListButtonsKeepTheShownListAndTheListBehindInStep()
        {
            Options options = Open();
            ListBox list = Control<ListBox>(options, "pathList");
            Type(options, "inc");
            AssertListInStep(options, "/sdk/include", "/sdk/include/service", "inc");

            // Moving index 2 up swaps it with index 1, and the selection follows it to 1.
            list.SelectedIndex = 2;
            Click(options, "btnUp");
            AssertListInStep(options, "/sdk/include", "inc", "/sdk/include/service");
            Assert.AreEqual(1, list.SelectedIndex);

            list.SelectedIndex = 0;
            Click(options, "btnDown");
            AssertListInStep(options, "inc", "/sdk/include", "/sdk/include/service");

            list.SelectedIndex = 1;
            // The private double-click handler is called with no event arguments; it puts the
            // selected entry into edit mode, renaming buttonUpdate to "Update".
            typeof(Options).GetMethod("pathList_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(options, new object[] { list, null });
            Assert.AreEqual("Update", Control<Button>(options, "buttonUpdate").Text);
            // In edit mode, typing replaces the selected "/sdk/include" at index 1 rather than
            // adding a new entry.
            Type(options, ".");
            AssertListInStep(options, "inc", ".", "/sdk/include/service");

            list.SelectedIndex = 2;
            Click(options, "btnDelete");
            AssertListInStep(options, "inc", ".");
            // Deleting the last entry moves the selection to the new last one, index 1.
            Assert.AreEqual(1, list.SelectedIndex);
        }

        [Test]
        public void OkStoresTheCompilerByItsNumberWhereTheListIsTrimmed()
        {
            // Output type 2 trims the list to RVCT3.1 and GCC; GCC is index 1 there but is still
            // stored as 2.
            config = WriteConfig("2");
            Options options = Open();
            CollectionAssert.AreEqual(new string[] { "RVCT3.1", "GCC" }, Control<ComboBox>(options, "cbxCompiler").Items);
            Control<ComboBox>(options, "cbxCompiler").SelectedItem = "GCC";
            Click(options, "button1");
            Assert.AreEqual("2", Registry.CurrentUser.OpenSubKey("SOFTWARE\\MRE").GetValue("compiler").ToString());

            // Deleting the option file keeps the next dialog from loading the GCC choice just
            // saved.
            File.Delete(Path.Combine(dir, "optioncfg.xml"));
            config = WriteConfig("1");
            options = Open();
            // With type 1 only ADS1.2 is offered, and OK stores 0.
            CollectionAssert.AreEqual(new string[] { "ADS1.2" }, Control<ComboBox>(options, "cbxCompiler").Items);
            Click(options, "button1");
            Assert.AreEqual("0", Registry.CurrentUser.OpenSubKey("SOFTWARE\\MRE").GetValue("compiler").ToString());

            // venus 1 sets bStyleVPI and drops GCC from the list.
            config = WriteConfig("0", "1");
            options = Open();
            Assert.IsTrue(options.bStyleVPI);
            CollectionAssert.AreEqual(new string[] { "ADS1.2", "RVCT3.1" }, Control<ComboBox>(options, "cbxCompiler").Items);
        }

        [Test]
        public void FolderChooserGivesTheFolderChosenInItsTree()
        {
            FolderSel chooser = new FolderSel();
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            TreeView tree = (TreeView)typeof(FolderSel).GetField("tvFolder", flags).GetValue(chooser);
            // Once shown, the chooser expands the root, selects its "tmp" child and clicks Select,
            // so ShowDialog returns OK without a user.
            chooser.Shown += delegate
            {
                tree.Nodes[0].Expand();
                foreach (TreeNode node in tree.Nodes[0].Nodes)
                {
                    if (node.Text == "tmp")
                    {
                        tree.SelectedNode = node;
                    }
                }
                ((Button)typeof(FolderSel).GetField("btnSelect", flags).GetValue(chooser)).PerformClick();
            };

            Assert.AreEqual(DialogResult.OK, chooser.ShowDialog());
            Assert.AreEqual("/tmp", chooser.FullPath);
        }

        [Test]
        public void GetRelativePathRewritesPathsOnTheSameDrive()
        {
            string path = "C:\\proj\\inc\\sub";
            // The path is rewritten in place relative to the config file's folder, C:\proj.
            Util.GetRelativePath("C:\\proj\\config.xml", ref path);
            Assert.AreEqual("inc\\sub", path);

            // The drive letter matches regardless of case, and a folder outside C:\proj is reached
            // through "..".
            path = "c:\\sdk\\include";
            Util.GetRelativePath("C:\\proj\\config.xml", ref path);
            Assert.AreEqual("..\\sdk\\include", path);

            // A path on another drive cannot be made relative and is left unchanged.
            path = "D:\\sdk\\include";
            Util.GetRelativePath("C:\\proj\\config.xml", ref path);
            Assert.AreEqual("D:\\sdk\\include", path);
        }
    }
}
