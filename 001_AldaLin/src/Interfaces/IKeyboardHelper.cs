namespace AldaLin.Interfaces
{
    /// <summary>
    /// The keyboard helper.
    /// </summary>
    public interface IKeyboardHelper
    {
        /// <summary>
        /// Hides the keyboard.
        /// </summary>
        void HideKeyboard();
    }
}
