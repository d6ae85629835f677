// Stand-in for the outside PDF library that both parts call: PDFWrapper.DocumentWrapper.
// Debian's poppler-glib reads the document and cairo draws its pages.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace PDFWrapper
{
    public class DocumentWrapper
    {
        const string Poppler = "libpoppler-glib.so.8", Cairo = "libcairo.so.2", GObject = "libgobject-2.0.so.0";

        [DllImport(Poppler)] static extern IntPtr poppler_document_new_from_file(string uri, string password, IntPtr error);
        [DllImport(Poppler)] static extern int poppler_document_get_n_pages(IntPtr document);
        [DllImport(Poppler)] static extern IntPtr poppler_document_get_page(IntPtr document, int index);
        [DllImport(Poppler)] static extern void poppler_page_get_size(IntPtr page, out double width, out double height);
        [DllImport(Poppler)] static extern void poppler_page_render(IntPtr page, IntPtr cairo);
        [DllImport(GObject)] static extern void g_object_unref(IntPtr obj);
        [DllImport(Cairo)] static extern IntPtr cairo_image_surface_create_for_data(IntPtr data, int format, int width, int height, int stride);
        [DllImport(Cairo)] static extern void cairo_surface_destroy(IntPtr surface);
        [DllImport(Cairo)] static extern IntPtr cairo_create(IntPtr surface);
        [DllImport(Cairo)] static extern void cairo_destroy(IntPtr cairo);
        [DllImport(Cairo)] static extern void cairo_set_source_rgb(IntPtr cairo, double red, double green, double blue);
        [DllImport(Cairo)] static extern void cairo_paint(IntPtr cairo);
        [DllImport(Cairo)] static extern void cairo_scale(IntPtr cairo, double x, double y);

        IntPtr _document, _page;
        double _width, _height;

        public string LicenseKey { get; set; }

        public int PageCount => _document == IntPtr.Zero ? 0 : poppler_document_get_n_pages(_document);

        public int PageWidth => (int)_width;

        public int PageHeight => (int)_height;

        public void open(string fileName)
        {
            close();
            if (File.Exists(fileName))
                _document = poppler_document_new_from_file(new Uri(Path.GetFullPath(fileName)).AbsoluteUri, null, IntPtr.Zero);
        }

        /// <summary>Loads page number iPage, counted from 1, and takes its size in points.</summary>
        public bool loadpage(int iPage)
        {
            Unref(ref _page);
            _width = _height = 0;
            if (iPage < 1 || iPage > PageCount)
                return false;
            _page = poppler_document_get_page(_document, iPage - 1);
            poppler_page_get_size(_page, out _width, out _height);
            return true;
        }

        public void close()
        {
            Unref(ref _page);
            Unref(ref _document);
        }

        /// <summary>Draws page iPage on white, scaled to the whole bitmap.</summary>
        public void GetBitmap(string fileName, int iPage, Bitmap bitmap)
        {
            open(fileName);
            if (loadpage(iPage))
            {
                // Cairo draws straight into the bitmap: its ARGB32 has the byte order of Format32bppArgb.
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                IntPtr surface = cairo_image_surface_create_for_data(data.Scan0, 0, bitmap.Width, bitmap.Height, data.Stride);
                IntPtr cairo = cairo_create(surface);
                cairo_set_source_rgb(cairo, 1, 1, 1);
                cairo_paint(cairo);
                cairo_scale(cairo, bitmap.Width / _width, bitmap.Height / _height);
                poppler_page_render(_page, cairo);
                cairo_destroy(cairo);
                cairo_surface_destroy(surface);
                bitmap.UnlockBits(data);
            }
            close();
        }

        static void Unref(ref IntPtr obj)
        {
            if (obj != IntPtr.Zero)
                g_object_unref(obj);
            obj = IntPtr.Zero;
        }
    }
}
