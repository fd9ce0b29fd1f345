/*
 * Converts density-independent units to physical pixels using the device's display density.
 */
using Android.Content;
using Android.Util;
using Java.Lang;
using System.IO.Compression;
using Android.Graphics;

namespace VelreVo {
	 class TTConverter {
		/// <summary>
		/// Adding 0.5 before the int cast rounds to nearest: 3 dp at density 1.5 gives 4.5 + 0.5 =
		/// 5.0, so 5 pixels.
		/// </summary>
		public static int DeviceIndependentToPixel(int dp, Context context) {
			//get scaledensity of device
			float scale = context.Resources.DisplayMetrics.Density;
			
			//return value
			int pixels = (int)(dp * scale + 0.5f);
			
			return pixels;
		}
    }
}
