using System.Windows.Forms;
using System.Windows;
using System.Xml.XPath;
using Microsoft.VisualStudio.VCProjectEngine;
using System.Security.Cryptography;

namespace VRELauncher
{
    #region enum
    public enum ARMCompiler
    {
        ADS12,
        RVCT31,
        GCC,
        /// <summary>
        /// ARM_END is an alias with the same value as GCC, marking the last compiler so loops can
        /// stop there.
        /// </summary>
        ARM_END = GCC,
    }

    public enum TargetType
    {
     /// <summary>
     /// The values are fixed explicitly, so reordering members does not change their numeric
     /// meaning.
     /// </summary>
     VXP=0,
     VSM=1,
     VSO=2,
     LIB=3,
     VSP=4,
    }

    public enum ButtonType
    {
        RESEDITOR
        , MONITOR
        , SEARCH
        , CONTENT
        , INDEX
    };

    /// <summary>
    /// Member order sets the numeric values, with VPI_NONE being 0.
    /// </summary>
    public enum TargetVPIType
    {
        VPI_NONE,
        VPI_WIDGET,
        VPI_WALLPAPER,
        VPI_LAUNCHER,
        VPI_SCREEN_LOCK,
        VPI_OTHERS
    };
    #endregion

}//end namespace VRELauncher
