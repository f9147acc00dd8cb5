/// <summary>
/// Enumerations for compiler choice, toolbar buttons and build target kinds; TargetVPIType is
/// declared twice with equal members, once globally and once in the namespace.
/// </summary>
public enum TargetVPIType
{
    VPI_NONE=0,
    VPI_WIDGET=1,
    VPI_WALLPAPER=2,
    VPI_LAUNCHER=3,
    VPI_SCREEN_LOCK=4,
    VPI_OTHERS=5,
}

namespace VRELauncher
{
    public enum ARMCompiler
    {
        ADS12=0,
        RVCT31=1,
        GCC=2,
        /// <summary>
        /// ARM_END shares value 2 with GCC, so the two compare equal.
        /// </summary>
        ARM_END=2,
    }

    public enum ButtonType
    {
        RESEDITOR=0,
        MONITOR=1,
        SEARCH=2,
        CONTENT=3,
        INDEX=4,
    }

    public enum TargetVPIType
    {
        VPI_NONE=0,
        VPI_WIDGET=1,
        VPI_WALLPAPER=2,
        VPI_LAUNCHER=3,
        VPI_SCREEN_LOCK=4,
        VPI_OTHERS=5,
    }

    public enum TargetType
    {
        VXP=0,
        VSM=1,
        VSO=2,
        LIB=3,
        VSP=4
    }
}
