namespace AldaLin.Interfaces
{
    /// <summary>
    /// The app settings helper.
    /// </summary>
    public interface IAppSettingsHelper
    {
        /// <summary>
        /// Opens the app settings.
        /// </summary>
        void OpenAppSettings();
    }
}
