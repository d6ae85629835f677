/*
 * Wraps one native barcode reader handle behind a .NET object. The constructor creates the handle,
 * the scan-option properties read and write settings stored on that handle, and ReadBarcodeImage
 * passes a GDI copy of a Bitmap plus a region to the native reader. The PDF helpers open their own
 * short-lived DocumentWrapper on each call. Dispose releases the native handle, so callers should
 * dispose the reader once reading is done.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using PDFWrapper;

namespace ObbeRex
{
    public class BarcodeReader : IDisposable
    {
        /// <summary>
        /// Native handle created in the constructor and passed to every property accessor and read
        /// call; Dispose(true) releases it.
        /// </summary>
        internal readonly NativeReaderPointer _reader;
        private int _key;

        public BarcodeReader()
        {
            _reader = NativeMethods.barcodereader_create();
        }

        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap allocates, which the garbage
        /// collector does not reclaim.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public int LicenseKey
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Like the other scan options, this keeps no managed field: the getter queries the native
        /// handle, so the value lives with _reader.
        /// </summary>
        public bool ScanWithoutRotation
        {
            get { return NativeMethods.barcodereader_getScanWithoutRotation(_reader); }
            set { NativeMethods.barcodereader_setScanWithoutRotation(_reader, value); }
        }

        public bool ScanWith45DegreeClockwiseRotation
        {
            get { return NativeMethods.barcodereader_getScanWith45DegreeClockwiseRotation(_reader); }
            set { NativeMethods.barcodereader_setScanWith45DegreeClockwiseRotation(_reader, value); }
        }

        public bool ScanWith45DegreeCounterClockwiseRotation
        {
            get { return NativeMethods.barcodereader_getScanWith45DegreeCounterClockwiseRotation(_reader); }
            set { NativeMethods.barcodereader_setScanWith45DegreeCounterClockwiseRotation(_reader, value); }
        }

        public bool ScanWith90DegreeRotation
        {
            get { return NativeMethods.barcodereader_getScanWith90DegreeRotation(_reader); }
            set { NativeMethods.barcodereader_setScanWith90DegreeRotation(_reader, value); }
        }

        public bool ScanWithCustomRotation
        {
            get { return NativeMethods.barcodereader_getScanWithCustomRotation(_reader); }
            set { NativeMethods.barcodereader_setScanWithCustomRotation(_reader, value); }
        }

        public bool ScanMultiple
        {
            get { return NativeMethods.barcodereader_getScanMultiple(_reader); }
            set { NativeMethods.barcodereader_setScanMultiple(_reader, value); }
        }

        public bool TryHard
        {
            get { return NativeMethods.barcodereader_getTryHard(_reader); }
            set { NativeMethods.barcodereader_setTryHard(_reader, value); }
        }

        public double CustomRotation
        {
            get { return NativeMethods.barcodereader_getCustomRotation(_reader); }
            set { NativeMethods.barcodereader_setCustomRotation(_reader, value); }
        }

        /// <summary>
        /// Opens the file, reads the count and closes it within the call, so nothing stays open
        /// between calls.
        /// </summary>
        public int GetPDFPageCount(string strPDFfileName)
        {
            DocumentWrapper pdfWrapper = new DocumentWrapper();
            pdfWrapper.open(strPDFfileName);
            int totalPages = pdfWrapper.PageCount;
            pdfWrapper.close();
            return totalPages;
        }

        /// <summary>
        /// When loadpage fails, both out sizes are set to 0 and the method returns false after
        /// closing the document.
        /// </summary>
        public bool GetPDFPage(string strPDFfileName, int iPage, out int iWidth, out int iHeight)
        {
            DocumentWrapper pdfWrapper = new DocumentWrapper();
            pdfWrapper.open(strPDFfileName);
            bool loaded = pdfWrapper.loadpage(iPage);
            if (!loaded)
            {
                iWidth = 0;
                iHeight = 0;
                pdfWrapper.close();
                return false;
            }
            iWidth = pdfWrapper.PageWidth;
            iHeight = pdfWrapper.PageHeight;
            pdfWrapper.close();
            return true;
        }

        /// <summary>
        /// Renders into the bitmap the caller supplies, so the caller allocates it and chooses its
        /// size.
        /// </summary>
        public bool GetPDFBitmap(string strPDFfileName, int iPage, Bitmap bitmap)
        {
            DocumentWrapper pdfWrapper = new DocumentWrapper();
            pdfWrapper.LicenseKey = "Hello";
            pdfWrapper.GetBitmap(strPDFfileName, iPage, bitmap); 
           
            return true;
        }

        /// <summary>
        /// Shows a modal message box before every read, which blocks the calling thread until the
        /// user clicks OK.
        /// </summary>
        public int ReadBarcodeImage(Bitmap bitmap, int x, int y, int width, int height)
        {
            System.Windows.Forms.MessageBox.Show(
                "This is trial version of .NET Barcode SDK, please order from http://www.barcode-vendor.example , click OK to continue for testing");
            // GetHbitmap creates a new GDI object on every call; the DeleteObject call after the
            // read frees it, and without it each read would keep one more GDI handle.
            IntPtr hBitmap = bitmap.GetHbitmap();
            int result = NativeMethods.barcodereader_read(_reader, hBitmap, x, y, width, height); 
            DeleteObject(hBitmap);
            return result;
        }

        public void wu()
        {
            
        }

        #region IDisposable Members

        /// <summary>
        /// With disposing false nothing is released here, and no finalizer is declared in this
        /// class.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reader.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
