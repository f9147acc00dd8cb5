/*
 * Builds and localizes the menus, toolbars and commands of a Visual Studio add-in, using the
 * automation object and add-in it was constructed with. Commands are looked up under their full
 * name (the add-in's ProgID plus the short name) and created only when absent. Those commands are
 * then placed on command bars through Command.AddControl, whose result is cast to the expected
 * control type. Bars are deleted by name before being recreated, so running setup again replaces
 * them rather than adding another copy.
 */
using System;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;

namespace MRE
{
	class Helper
	{
		DTE2 _application;
		AddIn _addin;
		
		public Helper(DTE2 application, AddIn addin)
		{
			_application = application; 
			_addin = addin; 
		}
		
		/// <summary>
		/// Builds a resource key from a language prefix and the English caption, so a French locale
		/// turns "Tools" into "frTools". Any exception, such as an unknown LocaleID or a missing
		/// resource set, returns englishName unchanged.
		/// </summary>
		public string GetCultureMenuName(string englishName)
		{
			string result = englishName;
			
			try
			{
				string key;
				
				System.Resources.ResourceManager res = new System.Resources.ResourceManager("MRE.CommandBar", Assembly.GetExecutingAssembly());
				System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(_application.LocaleID);
				
				// Chinese uses the parent culture's full name instead of the bare "zh" code, so
				// the resource key carries more than the language code.
				if(ci.TwoLetterISOLanguageName == "zh")
				{
					System.Globalization.CultureInfo parent = ci.Parent;
					key = parent.Name + englishName;
				}
				else
				{
					key = ci.TwoLetterISOLanguageName + englishName;
				}
				
				result = res.GetString(key);
			}
			catch
			{
				result = englishName;
			}
			
			return result;
		}
		
		public CommandBar GetCommandbarByName(string cmdBarName)
		{
			CommandBars cmdBars = (CommandBars)_application.CommandBars;
			return cmdBars[cmdBarName];
		}
		
		/// <summary>
		/// Returns the existing command when one is already registered under the full name.
		/// Otherwise it creates one whose control type follows the ButtonType. A type not matched
		/// by any case returns null.
		/// </summary>
		public Command AddNamedCommand2(string cmdName, 
		                                  string  buttonText, 
		                                  string toolTip, 
		                                  bool useMsoButton, 
		                                  int iconIdx, 
		                                  ButtonType type)
		{
			Command cmd=null;
			Commands2 cmds2 = (Commands2)_application.Commands;
			object[] contexts = new object[0];
			try
			{
				// Item throws when no command has this name; swallowing that leaves cmd null and
				// leads to creation below.
				cmd = _application.Commands.Item(GetCommandFullName(cmdName), -1);
			}
			catch
			{
			}

			if (cmd == null)
			{
				switch (type)
				{
					case ButtonType.COMBOBOX_BUTTON:
						// Unlike the other two cases, the combo passes 64 rather than the
						// enabled-plus-supported flags as the next-to-last argument.
						cmd = cmds2.AddNamedCommand2(_addin, 
							cmdName, 
							buttonText, 
							toolTip, 
							useMsoButton, 
							iconIdx, 
							ref contexts, 
							(int)vsCommandStatus.vsCommandStatusEnabled + (int)vsCommandStatus.vsCommandStatusSupported, 
							64, 
							vsCommandControlType.vsCommandControlTypeDropDownCombo);
						break;
						
					case ButtonType.COMMON_BUTTON:
						cmd = cmds2.AddNamedCommand2(_addin, 
							cmdName, 
							buttonText, 
							toolTip, 
							useMsoButton, 
							iconIdx, 
							ref contexts, 
							(int)vsCommandStatus.vsCommandStatusEnabled + (int)vsCommandStatus.vsCommandStatusSupported, 
							(int)vsCommandStatus.vsCommandStatusEnabled + (int)vsCommandStatus.vsCommandStatusSupported, 
							vsCommandControlType.vsCommandControlTypeButton);
						break;
						
					case ButtonType.SPLITDOWN_BUTTON:
						cmd = cmds2.AddNamedCommand2(_addin, 
							cmdName, 
							buttonText, 
							toolTip, 
							useMsoButton, 
							iconIdx, 
							ref contexts, 
							(int)vsCommandStatus.vsCommandStatusEnabled + (int)vsCommandStatus.vsCommandStatusSupported, 
							(int)vsCommandStatus.vsCommandStatusEnabled + (int)vsCommandStatus.vsCommandStatusSupported, 
							vsCommandControlType.vsCommandControlTypeSplitDropDown);
		
						break;
				}
				
			}
			
			return cmd;
		}
		
		public CommandBarButton AddButtonToCmdBar(CommandBar cmdBar, int beforeIndex, string caption, string tooltip)
		{
			// The "as" cast yields null when the new control is not a CommandBarButton, and the
			// caption and tooltip are set only when it is one.
			CommandBarButton button = cmdBar.Controls.Add(MsoControlType.msoControlSplitDropdown, Type.Missing, Type.Missing, beforeIndex, true) as CommandBarButton;
			
			if ( null != button )
			{
				button.Caption = caption;
				button.TooltipText = tooltip;
			}
			
			return button;
		}		
		
		public CommandBarComboBox AddComboToCommandBar(Command command, CommandBar commandbar, int pos, string caption, bool beginGroup )
		{
			// This direct cast throws if the control is not a combo box, so the null check below
			// only covers AddControl returning null.
			CommandBarComboBox combo = (CommandBarComboBox)command.AddControl(commandbar,pos);
			
			if(null != combo)
			{
				combo.Caption  = caption;
				combo.BeginGroup = beginGroup;
				combo.Style = MsoComboStyle.msoComboNormal;				
			}
			
			return combo;
		}
		
		public CommandBarControl AddPopupToCommandBar(Command command, CommandBar commandbar, int pos, string caption, bool begingroup)
		{
			CommandBarControl popup = (CommandBarControl)command.AddControl(commandbar, pos);
			if (null != popup)
			{
				popup.Caption = caption;
				popup.BeginGroup = begingroup;
			}
			
			return popup;
		}

		public CommandBarButton AddButtonToCommandBar(Command command, CommandBar commandBar, int position, string caption, bool beginGroup)
		{
			// The button shows only its icon, so the caption set here is not drawn on the bar.
			CommandBarButton button = (CommandBarButton)command.AddControl(commandBar, position);

			if (null != button)
			{
				button.Caption = caption;
				button.Style = MsoButtonStyle.msoButtonIcon;
				button.BeginGroup = beginGroup;
			}
			
			return button;
		}

		public CommandBarButton AddButtonToPopup(CommandBarPopup popup,int beforeIndex,  string caption, string tooltip)
		{
			CommandBarButton button = popup.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, beforeIndex, true) as CommandBarButton;
			
			if ( null != button )
			{
				button.Caption = caption;
				button.TooltipText = tooltip;
			}
			
			return button;
		}		

		/// <summary>
		/// Despite its name, this overload adds to a CommandBar, not a popup, and leaves the button
		/// style as AddControl created it.
		/// </summary>
		public CommandBarButton AddButtonToPopup(Command command, CommandBar commandBar, int position, string caption, bool begingroup)
		{
			CommandBarButton control = (CommandBarButton)command.AddControl(commandBar, position);
			
			if (null!=control)
			{
				control.Caption = caption;
				control.BeginGroup = begingroup;
			}
			
			return control;
		}

		/// <param name="barName">CommandBar name</param>
		/// <returns>CommandBar instance</returns>
		public CommandBar AddCommandBar(string barName)
		{
			CommandBars cmdBars = (CommandBars)_application.CommandBars;
			
			try
			{
				// Indexing a bar that does not exist throws, and the exception is ignored, so a
				// first run simply creates the bar.
				cmdBars[barName].Delete();
			}
			catch{}
			
			CommandBar bar = (CommandBar)_application.Commands.AddCommandBar(barName, vsCommandBarType.vsCommandBarTypeToolbar, null, 1);
			
			bar.Position = MsoBarPosition.msoBarTop;
			bar.RowIndex = 5;
			bar.Visible = true;
			
			return bar;
		}
		
		/// <param name="cmdBar">Parent CommandBar</param>
		/// <param name="barName">CommandBar name</param>
		/// <param name="barCaption">CommandBar caption</param>
		/// <returns>CommandBar instance</returns>
		public CommandBar AddSubMenuCommandBar(CommandBar cmdBar, string barName, string barCaption)
		{
			CommandBars cmdBars = (CommandBars)_application.CommandBars;

			try
			{
				// When the bar is missing, this line throws and the caption control below is not
				// deleted either.
				cmdBars[barName].Delete();
				cmdBar.Controls[barCaption].Delete(false);
			}
			catch
			{
				
			}
			
			// Passing Controls.Count + 1 as the position appends the submenu after the parent's
			// last control.
			return (CommandBar)_application.Commands.AddCommandBar(barName, vsCommandBarType.vsCommandBarTypeMenu, cmdBar, cmdBar.Controls.Count + 1 );
		}
		
		/// <param name="cmdName">Name</param>
		/// <returns>Full Name</returns>
		public string GetCommandFullName(string cmdName)
		{
		    // For a ProgID "MRE.Connect" and cmdName "Run" this gives "MRE.Connect.Run", the name
		    // AddNamedCommand2 looks up.
		    return this._addin.ProgID + "." + cmdName;
		}
	}
}
