/*
 * Wraps a native barcode reader and a PDF document wrapper behind one disposable class. Scan
 * options pass straight through to the native reader, which holds them. The PDF helpers each
 * create their own document object per call, so they keep no state between calls. ReadBarcodeImage
 * turns a managed Bitmap into a GDI handle, passes it and a region to the native reader, then
 * frees the handle. Rendering and reading both first ask the native reader whether its trial
 * period has expired; if so, they show a message box instead of working.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using PDFWrapper;
using System.Windows.Forms;	
using BarcodeWrapper;

namespace BarcodeWrapper
{
	public class BarcodeReader:IDisposable
	{
		private int	_key = 20070824;

		/// <summary>
		/// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates; without this call each read
		/// would leak one GDI object.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("gdi32.dll", EntryPoint="DeleteObject")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool DeleteObject([In] System.IntPtr hObject);

		public BarcodeReader()
		{
			_reader = new NativeBarcodeReader();
		}

		public int LicenseKey
		{
			set
			{
				_key = value;
			}
			get
			{
				return _key;
			}
		}

		/// <summary>
		/// Each scan flag lives in the native reader rather than in this class, so a value set here
		/// applies to every later ReadBarcodeImage call.
		/// </summary>
		public bool ScanWithoutRotation
		{
			set
			{
				_reader.ScanWithoutRotation = value;
			}
			get
			{
				return _reader.ScanWithoutRotation;
			}
		}

		public bool ScanWith45DegreeClockwiseRotation
		{
			set
			{
				_reader.ScanWith45DegreeClockwiseRotation = value;
			}
			get
			{
				return _reader.ScanWith45DegreeClockwiseRotation;
			}
		}

		public bool ScanWith45DegreeCounterClockwiseRotation
		{
			set
			{
				_reader.ScanWith45DegreeCounterClockwiseRotation = value;
			}
			get
			{
				return _reader.ScanWith45DegreeCounterClockwiseRotation;
			}
		}

		public bool ScanWith90DegreeRotation
		{
			set
			{
				_reader.ScanWith90DegreeRotation = value;
			}
			get
			{
				return _reader.ScanWith90DegreeRotation;
			}
		}

		public bool ScanWithCustomRotation
		{
			set
			{
				_reader.ScanWithCustomRotation = value;
			}
			get
			{
				return _reader.ScanWithCustomRotation;
			}
		}

		public bool ScanMultiple
		{
			set
			{
				_reader.ScanMultiple = value;
			}
			get
			{
				return _reader.ScanMultiple;
			}
		}

		public bool TryHard
		{
			set
			{
				_reader.TryHard = value;
			}
			get
			{
				return _reader.TryHard;
			}
		}

		public double CustomRotation
		{
			set
			{
				_reader.CustomRotation = value;
			}
			get
			{
				return _reader.CustomRotation;
			}
		}

		/// <summary>
		/// Opens the file only to read its page count, and closes it before returning.
		/// </summary>
		public int GetPDFPageCount(String strPDFfileName)
		{
			PDFWrapper.DocumentWrapper document = new PDFWrapper.DocumentWrapper();
			document.open(strPDFfileName);

			int iret = document.PageCount;

			document.close();
			return iret;
		}

		/// <summary>
		/// Returns false with both out values left at 0 when page iPage cannot be loaded; the
		/// document is closed on both paths.
		/// </summary>
		public bool GetPDFPage(String strPDFfileName,int iPage, out int iWidth,out int iHeight)
		{
			iWidth = 0;
			iHeight = 0;

			PDFWrapper.DocumentWrapper document = new PDFWrapper.DocumentWrapper();
			document.open(strPDFfileName);

			bool bret = document.loadpage(iPage);

			if (bret == false)
			{
				document.close();
				return false;
			}

			iWidth = document.PageWidth;
			iHeight = document.PageHeight;
			document.close();
			return true;
		}

		/// <summary>
		/// Renders page iPage into the bitmap the caller supplies. It returns false only after a
		/// failed trial check, and true otherwise, since the result of GetBitmap is not inspected.
		/// </summary>
		public bool GetPDFBitmap(String	strPDFfileName, 
				int			iPage, 
				Bitmap		bitmap)
		{
			if (_reader.GetIs30DaysExpired())
			{
				MessageBox.Show("This is trial version of .NET Barcode SDK, it is expired, please order from http://www.barcodesdk-vendor.example");
				return false;
			}
		
			
			PDFWrapper.DocumentWrapper document = new PDFWrapper.DocumentWrapper();

			document.LicenseKey = "Hello";
			document.GetBitmap(strPDFfileName, 
					iPage, 
					bitmap);

			return true;
		}

		/// <summary>
		/// Returns the native reader's result for the given region of the bitmap, or 0 after the
		/// trial-expired message box.
		/// </summary>
		public int ReadBarcodeImage(Bitmap	bitmap,
									Int32	x,
									Int32	y,
									Int32	width,
									Int32	height)
		{

			if (_reader.GetIs30DaysExpired())
			{
				MessageBox.Show("This is trial version of .NET Barcode SDK, it is expired, please order from http://www.barcodesdk-vendor.example");
				return 0;
			}
			// GetHbitmap creates a new GDI bitmap from the managed one, and the native reader
			// works on that handle, not on the Bitmap itself.
			IntPtr hBitmap = bitmap.GetHbitmap();

			int iret = _reader.ReadBarcodeImage(hBitmap, x, y, width, height);

			DeleteObject(hBitmap);

			return iret;
		}

		private readonly NativeBarcodeReader _reader;

		#region IDisposable Members

		/// <summary>
		/// Releases the native reader only when disposing is true; with false this method releases
		/// nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing) 
		{
			if(disposing)	
			{
				_reader.Dispose();	
			}
		}
		public void Dispose()
		{
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
