namespace AldaLin.Interfaces
{
    /// <summary>
    /// The IClearCookies interface
    /// </summary>
    public interface IClearCookies
    {
        /// <summary>
        /// Clear cookies for the app
        /// </summary>
        void Clear();
    }
}
