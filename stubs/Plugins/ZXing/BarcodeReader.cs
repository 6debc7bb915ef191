// Stand-in for the Unity build of ZXing.Net (barcode plugin): a BarcodeReader that decodes Unity
// Color32 pixels by handing them on to the ZXing.Net package's reader.
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        public bool TryHarder
        {
            get { return Options.TryHarder; }
            set { Options.TryHarder = value; }
        }

        /// <summary>
        /// Decodes a width x height image of Unity pixels (rows from the bottom up); null when no
        /// code is found.
        /// </summary>
        public Result Decode(Color32[] pixels, int width, int height)
        {
            if (pixels == null || width <= 0 || height <= 0 || pixels.Length < width * height)
            {
                throw new System.ArgumentException("pixels must hold width x height colours");
            }
            byte[] luminance = new byte[width * height];
            for (int y = 0; y < height; y++)
            {
                int from = (height - 1 - y) * width;
                int to = y * width;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[from + x];
                    luminance[to + x] = (byte)((c.r * 299 + c.g * 587 + c.b * 114) / 1000);
                }
            }
            return Decode(new RGBLuminanceSource(luminance, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
        }
    }
}
