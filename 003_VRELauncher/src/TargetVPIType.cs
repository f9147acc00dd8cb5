/// <summary>
/// Same members as VRELauncher.TargetVPIType but declared in the global namespace.
/// </summary>
public enum TargetVPIType
{
	VPI_NONE,
	VPI_WIDGET,
	VPI_WALLPAPER,
	VPI_LAUNCHER,
	VPI_SCREEN_LOCK,
	VPI_OTHERS
}
