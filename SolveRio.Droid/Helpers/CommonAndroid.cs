using System;
using System.IO;
using Android.Graphics;
using SolveRio.Utility;

namespace SolveRio.Droid.Helpers
{
    public static class CommonAndroid
    {
        /// <summary>The app's English culture, so dates do not follow the device's locale.</summary>
        public static IFormatProvider EngCulture() => AppConstants.EngCulture();

        /// <summary>Reads the stream to its end and closes it.</summary>
        public static byte[] GetByteFromStream(Stream stream)
        {
            using (stream)
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>Null when the bytes are not an image.</summary>
        public static Bitmap GetImageBitmapFromBytes(byte[] imageBytes) =>
            imageBytes == null ? null : BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
    }
}
