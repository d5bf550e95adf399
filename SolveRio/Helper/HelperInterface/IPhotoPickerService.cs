/*
 * Obtains a picked image or a camera photo as a stream or a byte array, and obtains documents as
 * bytes.
 */
using System.IO;
using System.Threading.Tasks;

namespace SolveRio.Helper.HelperInterface
{
    public interface IPhotoPickerService
    {
        Task<Stream> GetImageStreamAsync();
        Task<Stream> GetCamImageStreamAsync();

        Task<byte[]> GetDocumentsByteAsync();

        Task<byte[]> GetCamByteImageStreamAsync();
    }
}
