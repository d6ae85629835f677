using System;

namespace BarcodeWrapper
{
	/// <summary>
	/// The native reader of 001: ObbeRex.BarcodeReader keeps the options in it and disposes it.
	/// </summary>
	internal class NativeBarcodeReader : ObbeRex.BarcodeReader
	{
		public bool GetIs30DaysExpired()
		{
			return ObbeRex.NativeMethods.barcodereader_getIs30DaysExpired(_reader);
		}

		public int ReadBarcodeImage(IntPtr hBitmap, int x, int y, int width, int height)
		{
			return ObbeRex.NativeMethods.barcodereader_read(_reader, hBitmap, x, y, width, height);
		}
	}
}
