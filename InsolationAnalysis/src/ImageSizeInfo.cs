/*
 * Holds an image's width, height and uncompressed byte size.
 */
namespace InsolationAnalysis
{
    public class ImageSizeInfo
    {
        public int Width;
        public int Height;
        public ulong UnCompressedImageSize;
    }
}
