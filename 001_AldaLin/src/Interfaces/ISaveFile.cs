using System.Threading.Tasks;

namespace AldaLin.Interfaces
{
    /// <summary>
    /// <see cref="ISaveFile"/> interface is used for saving a file
    /// </summary>
    public interface ISaveFile
    {
        /// <summary>
        /// Saves the files.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="bytes">The bytes.</param>
        /// <returns>success</returns>
        Task<string> SaveFiles(string filename, byte[] bytes);
    }
}
