/*
 * Prints the size and barcode count of each page of the PDF named by the first argument, drawing
 * each page into a bitmap of its point size before reading it; exit code 1 means no argument or no
 * pages.
 */
using System;
using System.Drawing;

// Reads the barcodes on each page of a PDF with ObbeRex.BarcodeReader: one line a page.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("Usage: Example.exe FILE.pdf");
            return 1;
        }
        using (var reader = new ObbeRex.BarcodeReader())
        {
            int pages = reader.GetPDFPageCount(args[0]);
            if (pages == 0)
            {
                Console.WriteLine(args[0] + " has no pages");
                return 1;
            }
            // Set once before the loop so every page reports all its barcodes, not only the first.
            reader.ScanMultiple = true;
            for (int page = 1; page <= pages; page++)
            {
                int width, height;
                reader.GetPDFPage(args[0], page, out width, out height);
                // The bitmap takes the page size in points, so one pixel stands for one point.
                using (var bitmap = new Bitmap(width, height))
                {
                    reader.GetPDFBitmap(args[0], page, bitmap);
                    int found = reader.ReadBarcodeImage(bitmap, 0, 0, width, height);
                    Console.WriteLine("page {0}: {1} x {2} points, {3} barcodes", page, width, height, found);
                }
            }
        }
        return 0;
    }
}
