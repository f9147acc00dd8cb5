using System;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace MRE
{
	/// <summary>
	/// The add-in's start, which the IDE calls: registers the MRE command and puts it on an "MRE"
	/// toolbar and in an "MRE" submenu of the Tools menu.
	/// </summary>
	public class Connect : IDTExtensibility2
	{
		DTE2 _applicationObject;
		AddIn _addInInstance;

		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			_applicationObject = (DTE2)application;
			_addInInstance = (AddIn)addInInst;
			Helper helper = new Helper(_applicationObject, _addInInstance);

			Command command = helper.AddNamedCommand2("MRE", "MRE", "MRE", true, 59, ButtonType.COMMON_BUTTON);

			// The submenu comes first: making it deletes any bar named "MRE", which the toolbar then replaces.
			CommandBarPopup tools = (CommandBarPopup)helper.GetCommandbarByName("MenuBar").Controls[helper.GetCultureMenuName("Tools")];
			CommandBar submenu = helper.AddSubMenuCommandBar(tools.CommandBar, "MRE", "MRE");
			helper.AddButtonToCommandBar(command, submenu, 1, "MRE", false);

			CommandBar toolbar = helper.AddCommandBar("MRE");
			helper.AddButtonToCommandBar(command, toolbar, 1, "MRE", false);
		}

		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
		}

		public void OnAddInsUpdate(ref Array custom)
		{
		}

		public void OnStartupComplete(ref Array custom)
		{
		}

		public void OnBeginShutdown(ref Array custom)
		{
		}
	}
}
