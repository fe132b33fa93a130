using AldaLin.Behaviors;
using Xamarin.Forms;
namespace AldaLin.ExtendedControls
{
    /// <summary>
    /// The entry border style enum
    /// </summary>
    public enum EntryBorderStyleTypes
    {
        /// <summary>
        /// The default style.
        /// </summary>
        DefaultStyle,

        /// <summary>
        /// The no border style.
        /// </summary>
        NoBorderStyle
    }
}
