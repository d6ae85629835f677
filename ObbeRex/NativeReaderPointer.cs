using Microsoft.Win32.SafeHandles;

namespace ObbeRex
{
    /// <summary>
    /// The handle of a native reader; releasing it destroys the reader.
    /// </summary>
    internal class NativeReaderPointer : SafeHandleZeroOrMinusOneIsInvalid
    {
        private NativeReaderPointer() : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            NativeMethods.barcodereader_destroy(handle);
            return true;
        }
    }
}
