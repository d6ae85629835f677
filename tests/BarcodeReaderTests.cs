/*
 * Checks BarcodeWrapper.BarcodeReader and ObbeRex.BarcodeReader against the same two-page PDF.
 * Page1 draws page 1 through ObbeRex for the read tests. Boxes runs calls that open forms and
 * closes and counts them, so the tests can assert how many appeared.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class BarcodeReaderTests
{
    // Two pages of 283 x 283 points; page 1 holds two barcodes, one above the other.
    const string Pdf = "data/barcodes.pdf";

    // Runs the job, closing each message box from a timer on this thread; returns how many it closed.
    static int Boxes(Action job)
    {
        int boxes = 0;
        // A Windows Forms timer ticks only while this thread pumps messages, as a modal loop
        // inside job does, so the tick can close the form and let job go on.
        using (var timer = new Timer { Interval = 50 })
        {
            timer.Tick += (sender, e) =>
            {
                // Copied first so that closing a form does not change the collection being
                // enumerated.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    form.Close();
                    boxes++;
                }
            };
            timer.Start();
            // Runs synchronously inside the using, so the timer is disposed as soon as job
            // returns.
            job();
        }
        return boxes;
    }

    static Bitmap Page1()
    {
        var bitmap = new Bitmap(283, 283);
        using (var reader = new ObbeRex.BarcodeReader())
            Assert.True(reader.GetPDFBitmap(Pdf, 1, bitmap));
        return bitmap;
    }

    [Fact]
    public void BothPartsCountAndMeasurePages()
    {
        using (var wrapper = new BarcodeWrapper.BarcodeReader())
        using (var obbeRex = new ObbeRex.BarcodeReader())
        {
            int w1, h1, w2, h2;
            Assert.Equal(2, wrapper.GetPDFPageCount(Pdf));
            Assert.Equal(2, obbeRex.GetPDFPageCount(Pdf));
            // Uses & rather than && so both calls run and w2 and h2 are assigned even if the first
            // returns false.
            Assert.True(wrapper.GetPDFPage(Pdf, 2, out w1, out h1) & obbeRex.GetPDFPage(Pdf, 1, out w2, out h2));
            Assert.Equal(new[] { 283, 283, 283, 283 }, new[] { w1, h1, w2, h2 });
            foreach (int page in new[] { 0, 3 })
            {
                // Uses | so both calls run; pages 0 and 3 lie outside the two pages and must give
                // false with all sizes 0.
                Assert.False(wrapper.GetPDFPage(Pdf, page, out w1, out h1) | obbeRex.GetPDFPage(Pdf, page, out w2, out h2));
                Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { w1, h1, w2, h2 });
            }
        }
    }

    [Fact]
    public void ObbeRexDrawsThePageOnWhite()
    {
        using (Bitmap bitmap = Page1())
        {
            // The corner is white from the background paint, and some pixel in row 60 must be
            // dark, showing the page content was drawn.
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
            Assert.Contains(Enumerable.Range(0, 283), x => bitmap.GetPixel(x, 60).R < 128);
        }
    }

    [Fact]
    public void ObbeRexShowsItsBoxOnEachReadAndReadsWithItsOptions()
    {
        using (var reader = new ObbeRex.BarcodeReader())
        using (Bitmap bitmap = Page1())
        {
            // With default options one read finds 1; ScanMultiple finds both (2); the top 141 rows
            // hold only the upper barcode (1); a 30-wide strip finds none; without unrotated
            // scanning none; adding 90-degree rotation finds both again.
            int[] found = new int[6];
            int boxes = Boxes(() =>
            {
                found[0] = reader.ReadBarcodeImage(bitmap, 0, 0, 283, 283);
                reader.ScanMultiple = true;
                found[1] = reader.ReadBarcodeImage(bitmap, 0, 0, 283, 283);
                found[2] = reader.ReadBarcodeImage(bitmap, 0, 0, 283, 141);
                found[3] = reader.ReadBarcodeImage(bitmap, 0, 0, 30, 283);
                reader.ScanWithoutRotation = false;
                found[4] = reader.ReadBarcodeImage(bitmap, 0, 0, 283, 283);
                reader.ScanWith90DegreeRotation = true;
                found[5] = reader.ReadBarcodeImage(bitmap, 0, 0, 283, 283);
            });
            Assert.Equal(new[] { 1, 2, 1, 0, 0, 2 }, found);
            // One form per read: six reads, six closed.
            Assert.Equal(6, boxes);
        }
    }

    [Fact]
    public void WrapperTrialIsExpired()
    {
        using (var reader = new BarcodeWrapper.BarcodeReader())
        using (var blank = new Bitmap(283, 283))
        using (Bitmap page = Page1())
        {
            bool drawn = true;
            int found = -1;
            Assert.Equal(1, Boxes(() => drawn = reader.GetPDFBitmap(Pdf, 1, blank)));
            Assert.Equal(1, Boxes(() => found = reader.ReadBarcodeImage(page, 0, 0, 283, 283)));
            Assert.False(drawn);
            // A new Bitmap starts with ARGB 0, so 0 here means the wrapper left the bitmap
            // undrawn.
            Assert.Equal(0, blank.GetPixel(0, 0).ToArgb());
            Assert.Equal(0, found);
        }
    }
}
