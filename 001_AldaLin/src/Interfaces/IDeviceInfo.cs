namespace AldaLin.Interfaces
{
    /// <summary>
    /// The device info.
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        /// <returns>The device identifier.</returns>
        string GetDeviceIdentifier();
    }
}
