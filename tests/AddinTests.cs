/*
 * NUnit tests for the add-in's Connect and Helper classes, each run against its own DTE2 created
 * from a locale number. They check four behaviours: connecting places one command on an "MRE"
 * toolbar and under the localized Tools menu, the Tools menu name follows the IDE language, adding
 * a command twice returns the first one, and adding a bar twice leaves only the newer one.
 */
using System;
using System.Collections;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;
using MRE;
using NUnit.Framework;

namespace Tests
{
    [TestFixture]
    public class AddinTests
    {
        /// <summary>
        /// Shared by every test; the command's full name "MRE.Connect.MRE" is this add-in name
        /// followed by the command name.
        /// </summary>
        static readonly AddIn AddIn = new AddIn("MRE.Connect");

        /// <summary>
        /// Each call builds a new IDE, so commands and bars from one test never reach another.
        /// </summary>
        static Helper HelperIn(int localeID, out DTE2 ide)
        {
            ide = new DTE2(localeID);
            return new Helper(ide, AddIn);
        }

        [Test]
        public void ConnectPutsTheCommandOnItsToolbarAndInTheLocalizedToolsMenu()
        {
            DTE2 ide = new DTE2(1031);
            // OnConnection takes its custom array by ref, so an empty one is passed.
            Array custom = new object[0];
            new Connect().OnConnection(ide, ext_ConnectMode.ext_cm_Startup, AddIn, ref custom);

            Command command = ide.Commands.Item("MRE.Connect.MRE", -1);
            CommandBar toolbar = ((CommandBars)ide.CommandBars)["MRE"];
            Assert.AreEqual(1, toolbar.Controls.Count);
            Assert.AreSame(command, toolbar.Controls["MRE"].Command);
            // With locale 1031 the Tools menu is named "Extras", so the MRE submenu is looked up
            // under that name in the menu bar.
            CommandBarPopup submenu = (CommandBarPopup)((CommandBarPopup)((CommandBars)ide.CommandBars)["MenuBar"].Controls["Extras"]).Controls["MRE"];
            Assert.AreEqual(1, submenu.Controls.Count);
            Assert.AreSame(command, submenu.Controls["MRE"].Command);
        }

        [Test]
        public void ToolsMenuNameFollowsTheIdeLanguage()
        {
            DTE2 ide;
            Assert.AreEqual("Tools", HelperIn(1033, out ide).GetCultureMenuName("Tools"));
            Assert.AreEqual("Extras", HelperIn(1031, out ide).GetCultureMenuName("Tools"));
            Assert.AreEqual("工具", HelperIn(2052, out ide).GetCultureMenuName("Tools"));
            Assert.IsNull(HelperIn(1042, out ide).GetCultureMenuName("Tools"), "a language without a key");
        }

        [Test]
        public void ALocaleThatCannotBeMadeGivesTheEnglishName()
        {
            DTE2 ide;
            Helper helper = HelperIn(1033, out ide);
            // LocaleID is changed by reflection after the Helper exists, so the lookup sees -7
            // only when GetCultureMenuName runs and must fall back to English.
            typeof(DTE2).GetProperty("LocaleID").SetValue(ide, -7, null);
            Assert.AreEqual("Tools", helper.GetCultureMenuName("Tools"));
        }

        [Test]
        public void AnExistingCommandIsReturnedUnchanged()
        {
            DTE2 ide;
            Helper helper = HelperIn(1033, out ide);
            Command first = helper.AddNamedCommand2("Build", "Build", "Build it", true, 1, ButtonType.COMMON_BUTTON);
            // The second call uses different text, icon number and button type, yet the command
            // from the first call comes back with its text and control type kept.
            Command again = helper.AddNamedCommand2("Build", "Other", "Other", true, 2, ButtonType.COMBOBOX_BUTTON);

            Assert.AreSame(first, again);
            Assert.AreEqual("Build", again.ButtonText);
            Assert.AreEqual(vsCommandControlType.vsCommandControlTypeButton, again.ControlType);
        }

        [Test]
        public void AddCommandBarReplacesAnOlderBarOfTheSameName()
        {
            DTE2 ide;
            Helper helper = HelperIn(1033, out ide);
            CommandBar older = helper.AddCommandBar("MRE");
            CommandBar newer = helper.AddCommandBar("MRE");

            ArrayList names = new ArrayList();
            foreach (CommandBar bar in (CommandBars)ide.CommandBars)
            {
                names.Add(bar.Name);
            }
            // After two adds of "MRE" the bar list holds MenuBar and one MRE, so the older bar was
            // removed, not kept beside the new one.
            CollectionAssert.AreEqual(new string[] { "MenuBar", "MRE" }, names);
            Assert.AreNotSame(older, newer);
            Assert.AreSame(newer, helper.GetCommandbarByName("MRE"));
            Assert.IsTrue(newer.Visible);
        }
    }
}
