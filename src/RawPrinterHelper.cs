using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Honeywell_Printer
{
    /// <summary>
    /// Sends printer language as it is, with no driver in between, to a Windows printer by name
    /// through the spooler API in winspool.drv.
    /// </summary>
    public static class RawPrinterHelper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class DOC_INFO_1
        {
            public string pDocName;
            public string pOutputFile;
            public string pDatatype;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern int StartDocPrinter(IntPtr hPrinter, int Level, [In] DOC_INFO_1 pDocInfo);

        [DllImport("winspool.drv", ExactSpelling = true, SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", ExactSpelling = true, SetLastError = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, byte[] pBuf, int cbBuf, out int pcWritten);

        [DllImport("winspool.drv", ExactSpelling = true, SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", ExactSpelling = true, SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", ExactSpelling = true, SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        // A refused step throws with the spooler's error code, so the caller sees why.
        private static void Check(bool Done)
        {
            if (!Done)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Sends the whole text, as bytes in the system's default encoding, as one raw document.
        /// Throws a Win32Exception when the spooler refuses a step, such as an unknown printer
        /// name. Whatever was opened is closed again either way.
        /// </summary>
        public static void SendStringToPrinter(string printerName, string text)
        {
            byte[] Bytes = Encoding.Default.GetBytes(text);
            IntPtr hPrinter;
            Check(OpenPrinter(printerName, out hPrinter, IntPtr.Zero));
            try
            {
                Check(StartDocPrinter(hPrinter, 1, new DOC_INFO_1 { pDocName = "Honeywell label", pDatatype = "RAW" }) != 0);
                try
                {
                    Check(StartPagePrinter(hPrinter));
                    try
                    {
                        int Written;
                        Check(WritePrinter(hPrinter, Bytes, Bytes.Length, out Written));
                    }
                    finally
                    {
                        EndPagePrinter(hPrinter);
                    }
                }
                finally
                {
                    EndDocPrinter(hPrinter);
                }
            }
            finally
            {
                ClosePrinter(hPrinter);
            }
        }
    }
}
