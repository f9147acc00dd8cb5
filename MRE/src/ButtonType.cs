namespace MRE
{
	/// <summary>The kinds of command that Helper.AddNamedCommand2 registers.</summary>
	public enum ButtonType
	{
		COMBOBOX_BUTTON,
		COMMON_BUTTON,
		SPLITDOWN_BUTTON
	}
}
