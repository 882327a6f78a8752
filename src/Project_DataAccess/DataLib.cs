/*
 * Returns a file's whole contents as bytes via File.ReadAllBytes, and read failures such as a
 * missing file reach the caller.
 */
namespace Bralerio.Shared.DataAccess
{
    using System.IO;

    public class DataLib
    {
        public byte[] GetImageFromFile(string imageFilePath)
        {
            byte[] buffer = null;

            try
            {
                buffer = File.ReadAllBytes(imageFilePath);
                return buffer;
            }
            catch
            {
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }
    }
}
