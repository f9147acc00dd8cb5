// Does what the IDE does with the MRE add-in, and no more: creates the stand-in IDE for the locale
// given on the command line (e.g. de-DE), connects the add-in, and prints the command bars,
// their controls and the commands that the add-in created.
using System;
using System.Globalization;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;

class AddinHost
{
    static void Main(string[] args)
    {
        DTE2 ide = new DTE2(new CultureInfo(args.Length > 0 ? args[0] : "en-US").LCID);
        Array custom = new object[0];
        new MRE.Connect().OnConnection(ide, ext_ConnectMode.ext_cm_Startup, new AddIn("MRE.Connect"), ref custom);

        foreach (Command command in ide.Commands)
        {
            Console.WriteLine("command " + command.Name);
        }
        foreach (CommandBar bar in (CommandBars)ide.CommandBars)
        {
            Console.WriteLine("bar " + bar.Name);
            Print(bar.Controls, "  ");
        }
    }

    static void Print(CommandBarControls controls, string indent)
    {
        foreach (CommandBarControl control in controls)
        {
            Console.WriteLine(indent + control.GetType().Name + " \"" + control.Caption + "\"" + (control.Command == null ? "" : " runs " + control.Command.Name));
            if (control is CommandBarPopup)
            {
                Print(((CommandBarPopup)control).Controls, indent + "  ");
            }
        }
    }
}
