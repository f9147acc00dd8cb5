// Stand-in for the IDE (Visual Studio), the host program that loads the MRE add-in; it is not
// rebuilt. These are the types that the add-in's Helper and Connect use from EnvDTE, EnvDTE80,
// Extensibility and Microsoft.VisualStudio.CommandBars, with only the members they call, and a
// small in-memory IDE behind them: a DTE with a locale, a "MenuBar" bar holding a "Tools" popup
// named in that language, named commands, command bars and their controls. Indexers throw on an
// unknown name, as the IDE's do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using EnvDTE;
using Microsoft.VisualStudio.CommandBars;

namespace Extensibility
{
    public enum ext_ConnectMode { ext_cm_AfterStartup, ext_cm_Startup, ext_cm_External, ext_cm_CommandLine, ext_cm_Solution, ext_cm_UISetup }

    public enum ext_DisconnectMode { ext_dm_HostShutdown, ext_dm_UserClosed, ext_dm_UISetupComplete, ext_dm_SolutionClosed }

    /// <summary>What the IDE calls on an add-in.</summary>
    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}

namespace EnvDTE
{
    public enum vsCommandStatus { vsCommandStatusSupported = 1, vsCommandStatusEnabled = 2 }

    public enum vsCommandControlType { vsCommandControlTypeButton, vsCommandControlTypeDropDownCombo, vsCommandControlTypeSplitDropDown }

    public enum vsCommandBarType { vsCommandBarTypeToolbar, vsCommandBarTypeMenu }

    public class AddIn
    {
        public AddIn(string progID)
        {
            ProgID = progID;
        }

        public string ProgID { get; private set; }
    }

    public class Command
    {
        internal Command(string name, string buttonText, vsCommandControlType type)
        {
            Name = name;
            ButtonText = buttonText;
            ControlType = type;
        }

        public string Name { get; private set; }
        public string ButtonText { get; private set; }
        public vsCommandControlType ControlType { get; private set; }

        /// <summary>Puts a control for this command on the bar, at a 1-based position.</summary>
        public object AddControl(object Owner, int Position)
        {
            CommandBarControl control = ControlType == vsCommandControlType.vsCommandControlTypeButton ? new CommandBarButton()
                : ControlType == vsCommandControlType.vsCommandControlTypeDropDownCombo ? new CommandBarComboBox()
                : (CommandBarControl)new CommandBarPopup(new CommandBar(Name, null));
            control.Caption = ButtonText;
            control.Command = this;
            return ((CommandBar)Owner).Controls.Insert(control, Position);
        }
    }

    public class Commands : IEnumerable
    {
        internal readonly List<Command> _commands = new List<Command>();
        internal readonly CommandBars _bars;

        internal Commands(CommandBars bars)
        {
            _bars = bars;
        }

        /// <summary>The command of this full name; an unknown name throws.</summary>
        public Command Item(object index, int ID)
        {
            Command command = _commands.Find(delegate(Command c) { return c.Name == (string)index; });
            if (command == null)
            {
                throw new ArgumentException("No command named " + index);
            }
            return command;
        }

        /// <summary>
        /// A toolbar, listed among the command bars, or a submenu on the parent bar at a 1-based
        /// position, reached through its popup there.
        /// </summary>
        public object AddCommandBar(string Name, vsCommandBarType Type, CommandBar CommandBarParent, int Position)
        {
            CommandBar bar = new CommandBar(Name, CommandBarParent);
            if (CommandBarParent == null)
            {
                _bars.Add(bar);
            }
            else
            {
                CommandBarPopup popup = new CommandBarPopup(bar);
                popup.Caption = Name;
                CommandBarParent.Controls.Insert(popup, Position);
            }
            return bar;
        }

        public IEnumerator GetEnumerator()
        {
            return _commands.GetEnumerator();
        }
    }
}

namespace EnvDTE80
{
    public class Commands2 : Commands
    {
        internal Commands2(CommandBars bars) : base(bars) { }

        /// <summary>Registers ProgID.Name; a name that is taken throws.</summary>
        public Command AddNamedCommand2(AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton,
            object Bitmap, ref object[] ContextUIGUIDs, int vsCommandStatusValue, int CommandStyleFlags, vsCommandControlType ControlType)
        {
            string fullName = AddInInstance.ProgID + "." + Name;
            if (_commands.Exists(delegate(Command c) { return c.Name == fullName; }))
            {
                throw new ArgumentException("A command named " + fullName + " exists");
            }
            Command command = new Command(fullName, ButtonText, ControlType);
            _commands.Add(command);
            return command;
        }
    }

    /// <summary>The IDE: its locale, its command bars and its commands.</summary>
    public class DTE2
    {
        /// <summary>The Tools menu's name in the IDE's languages; English elsewhere.</summary>
        static readonly Dictionary<string, string> ToolsMenu = new Dictionary<string, string>
        {
            { "de", "Extras" }, { "fr", "Outils" }, { "ja", "ツール" }, { "zh-Hans", "工具" }, { "zh-Hant", "工具" },
        };

        public DTE2(int localeID)
        {
            LocaleID = localeID;
            CommandBars bars = new CommandBars();
            Commands = new Commands2(bars);
            CommandBars = bars;
            CommandBar menuBar = new CommandBar("MenuBar", null);
            bars.Add(menuBar);
            CultureInfo culture = new CultureInfo(localeID);
            while (culture.Name != "" && !ToolsMenu.ContainsKey(culture.Name))
            {
                culture = culture.Parent;
            }
            CommandBarPopup tools = new CommandBarPopup(new CommandBar("Tools", menuBar));
            tools.Caption = culture.Name == "" ? "Tools" : ToolsMenu[culture.Name];
            menuBar.Controls.Insert(tools, 1);
        }

        public int LocaleID { get; private set; }
        public object CommandBars { get; private set; }
        public Commands Commands { get; private set; }
    }
}

namespace Microsoft.VisualStudio.CommandBars
{
    public enum MsoControlType { msoControlButton, msoControlSplitDropdown, msoControlPopup }

    public enum MsoButtonStyle { msoButtonAutomatic, msoButtonIcon, msoButtonCaption }

    public enum MsoComboStyle { msoComboNormal, msoComboLabel }

    public enum MsoBarPosition { msoBarLeft, msoBarTop, msoBarRight, msoBarBottom, msoBarFloating }

    public class CommandBars : IEnumerable
    {
        readonly List<CommandBar> _bars = new List<CommandBar>();

        internal void Add(CommandBar bar)
        {
            bar.Bars = this;
            _bars.Add(bar);
        }

        internal void Remove(CommandBar bar)
        {
            _bars.Remove(bar);
        }

        /// <summary>The bar of this name; an unknown name throws.</summary>
        public CommandBar this[object index]
        {
            get
            {
                CommandBar bar = _bars.Find(delegate(CommandBar b) { return b.Name == (string)index; });
                if (bar == null)
                {
                    throw new ArgumentException("No command bar named " + index);
                }
                return bar;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _bars.GetEnumerator();
        }
    }

    public class CommandBar
    {
        internal CommandBars Bars;

        internal CommandBar(string name, CommandBar parent)
        {
            Name = name;
            Parent = parent;
            Controls = new CommandBarControls();
        }

        public string Name { get; private set; }
        public CommandBar Parent { get; private set; }
        public CommandBarControls Controls { get; private set; }
        public MsoBarPosition Position { get; set; }
        public int RowIndex { get; set; }
        public bool Visible { get; set; }

        /// <summary>Removes the bar, and a submenu's popup from its parent bar.</summary>
        public void Delete()
        {
            if (Bars != null)
            {
                Bars.Remove(this);
            }
            if (Parent != null)
            {
                Parent.Controls.RemoveAll(delegate(CommandBarControl c) { return c is CommandBarPopup && ((CommandBarPopup)c).CommandBar == this; });
            }
        }
    }

    public class CommandBarControls : IEnumerable
    {
        readonly List<CommandBarControl> _controls = new List<CommandBarControl>();

        public int Count
        {
            get { return _controls.Count; }
        }

        /// <summary>The control at a 1-based index or with this caption; an unknown one throws.</summary>
        public CommandBarControl this[object index]
        {
            get
            {
                CommandBarControl control = index is int ? _controls[(int)index - 1]
                    : _controls.Find(delegate(CommandBarControl c) { return c.Caption == (string)index; });
                if (control == null)
                {
                    throw new ArgumentException("No control named " + index);
                }
                return control;
            }
        }

        /// <summary>A new control of the type, before a 1-based position or at the end.</summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl control = (MsoControlType)Type == MsoControlType.msoControlButton ? new CommandBarButton()
                : (MsoControlType)Type == MsoControlType.msoControlPopup ? new CommandBarPopup(new CommandBar("", null))
                : new CommandBarControl();
            return Insert(control, Before is int ? (int)Before : Count + 1);
        }

        internal CommandBarControl Insert(CommandBarControl control, int position)
        {
            control.Owner = this;
            _controls.Insert(Math.Max(0, Math.Min(position - 1, Count)), control);
            return control;
        }

        internal void RemoveAll(Predicate<CommandBarControl> match)
        {
            _controls.RemoveAll(match);
        }

        public IEnumerator GetEnumerator()
        {
            return _controls.GetEnumerator();
        }
    }

    public class CommandBarControl
    {
        internal CommandBarControls Owner;

        internal CommandBarControl() { }

        public string Caption { get; set; }
        public bool BeginGroup { get; set; }

        /// <summary>The command that the control runs, when a command made it.</summary>
        public Command Command { get; internal set; }

        public void Delete(object Temporary)
        {
            Owner.RemoveAll(delegate(CommandBarControl c) { return c == this; });
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        public string TooltipText { get; set; }
        public MsoButtonStyle Style { get; set; }
    }

    public class CommandBarComboBox : CommandBarControl
    {
        public MsoComboStyle Style { get; set; }
    }

    public class CommandBarPopup : CommandBarControl
    {
        internal CommandBarPopup(CommandBar bar)
        {
            CommandBar = bar;
        }

        /// <summary>The bar that the popup opens.</summary>
        public CommandBar CommandBar { get; private set; }

        public CommandBarControls Controls
        {
            get { return CommandBar.Controls; }
        }
    }
}
