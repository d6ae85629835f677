/*
 * Declares the P/Invoke calls into the native barcodereader library. barcodereader_create returns
 * a reader wrapped in NativeReaderPointer, and every later call takes that handle, so options and
 * reads belong to one reader. barcodereader_destroy is called only from the handle's
 * ReleaseHandle. Options come as get/set pairs of bools plus one double, and barcodereader_read
 * scans a rectangle of a GDI bitmap.
 */
using System;
using System.Runtime.InteropServices;

namespace ObbeRex
{
    /// <summary>
    /// The native reader library. Each option lives in the reader that barcodereader_create makes.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Given without prefix or extension; the runtime adds the platform's own when it loads the
        /// library.
        /// </summary>
        const string Lib = "barcodereader";

        /// <summary>
        /// The marshaller builds NativeReaderPointer through its private constructor and stores the
        /// returned pointer; a pointer of 0 or -1 gives a handle whose IsInvalid is true.
        /// </summary>
        [DllImport(Lib)] public static extern NativeReaderPointer barcodereader_create();
        /// <summary>
        /// Takes a raw IntPtr because ReleaseHandle passes its handle field; SafeHandle runs
        /// ReleaseHandle at most once, so each reader is destroyed once.
        /// </summary>
        [DllImport(Lib)] public static extern void barcodereader_destroy(IntPtr reader);
        /// <summary>
        /// Passing the SafeHandle makes the marshaller hold a reference for the call, so the reader
        /// is not released while native code uses it.
        /// </summary>
        [DllImport(Lib)] public static extern bool barcodereader_getScanWithoutRotation(NativeReaderPointer reader);
        [DllImport(Lib)] public static extern void barcodereader_setScanWithoutRotation(NativeReaderPointer reader, bool value);
        [DllImport(Lib)] public static extern bool barcodereader_getScanWith45DegreeClockwiseRotation(NativeReaderPointer reader);
        [DllImport(Lib)] public static extern void barcodereader_setScanWith45DegreeClockwiseRotation(NativeReaderPointer reader, bool value);
        [DllImport(Lib)] public static extern bool barcodereader_getScanWith45DegreeCounterClockwiseRotation(NativeReaderPointer reader);
        [DllImport(Lib)] public static extern void barcodereader_setScanWith45DegreeCounterClockwiseRotation(NativeReaderPointer reader, bool value);
        [DllImport(Lib)] public static extern bool barcodereader_getScanWith90DegreeRotation(NativeReaderPointer reader);
        [DllImport(Lib)] public static extern void barcodereader_setScanWith90DegreeRotation(NativeReaderPointer reader, bool value);
        [DllImport(Lib)] public static extern bool barcodereader_getScanWithCustomRotation(NativeReaderPointer reader);
        [DllImport(Lib)] public static extern void barcodereader_setScanWithCustomRotation(NativeReaderPointer reader, bool value);
        [DllImport(Lib)] public static extern bool barcodereader_getScanMultiple(NativeReaderPointer reader);
        [DllImport(Lib)] public static extern void barcodereader_setScanMultiple(NativeReaderPointer reader, bool value);
        [DllImport(Lib)] public static extern bool barcodereader_getTryHard(NativeReaderPointer reader);
        [DllImport(Lib)] public static extern void barcodereader_setTryHard(NativeReaderPointer reader, bool value);
        [DllImport(Lib)] public static extern double barcodereader_getCustomRotation(NativeReaderPointer reader);
        [DllImport(Lib)] public static extern void barcodereader_setCustomRotation(NativeReaderPointer reader, double value);
        /// <summary>
        /// Returns how many barcodes it found in the rectangle, which the tests expect as 0, 1 or 2
        /// for the same page under different options.
        /// </summary>
        [DllImport(Lib)] public static extern int barcodereader_read(NativeReaderPointer reader, IntPtr hBitmap, int x, int y, int width, int height);
        [DllImport(Lib)] public static extern bool barcodereader_getIs30DaysExpired(NativeReaderPointer reader);
    }
}
