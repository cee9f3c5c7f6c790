/*
 * Answers whether a file carries an Authenticode signature that WinVerifyTrust accepts, and reads
 * the signer's name from it. IsTrusted keeps each answer, true or false, in a case-insensitive
 * per-path cache for the process lifetime, so a file changed after its first check keeps the old
 * answer. Verify fills the native structures and calls WinVerifyTrust. A missing file or any
 * exception counts as untrusted.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Concurrent;
namespace QuaviTec.Scanners
{
    public static class Signature
    {
        [DllImport("wintrust.dll", CharSet=CharSet.Unicode)]
        static extern int WinVerifyTrust(IntPtr hwnd, [In] ref Guid action, [In] ref WINTRUST_DATA data);

        static readonly ConcurrentDictionary<string,bool> Cache = new ConcurrentDictionary<string,bool>(StringComparer.OrdinalIgnoreCase);

        public static bool IsTrusted(string path)
        {
            // Null or empty paths are untrusted and never cached.
            if (string.IsNullOrEmpty(path)) return false;
            bool r;
            // Two threads checking the same new path at once may both run Verify; the last write
            // stays.
            if (Cache.TryGetValue(path, out r)) return r;
            r = Verify(path);
            Cache[path] = r;
            return r;
        }

        /// <summary>
        /// Reads the certificate embedded in the file without checking trust, which is why Describe
        /// calls it only after IsTrusted succeeds. Returns the subject's simple name, not the
        /// issuer's, or an empty string for unsigned files or any error.
        /// </summary>
        public static string SignerName(string path)
        {
            try
            {
                X509Certificate cert = X509Certificate.CreateFromSignedFile(path);
                if (cert == null) return "";
                using (var c2 = new X509Certificate2(cert)) { return c2.GetNameInfo(X509NameType.SimpleName, false) ?? ""; }
            }
            catch { return ""; }
        }

        static bool Verify(string path)
        {
            try
            {
                if (!System.IO.File.Exists(path)) return false;
                WINTRUST_FILE_INFO fi = new WINTRUST_FILE_INFO();
                fi.cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
                fi.pcwszFilePath = path;
                // pFile takes a raw pointer, so the file info is copied to unmanaged memory. It and
                // its copy of the path are freed in the finally block, so the pointer must not be
                // used after the call returns.
                IntPtr unmanaged = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
                try
                {
                    Marshal.StructureToPtr(fi, unmanaged, false);
                    WINTRUST_DATA wd = new WINTRUST_DATA();
                    wd.cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));
                    wd.dwUIChoice = 2; // WTD_UI_NONE
                    wd.fdwRevocationChecks = 0; // no revocation (offline friendly)
                    wd.dwUnionChoice = 1; // WTD_CHOICE_FILE
                    wd.pFile = unmanaged;
                    wd.dwStateAction = 0; // WTD_STATEACTION_IGNORE
                    wd.dwProvFlags = 0x00000010; // WTD_REVOCATION_CHECK_NONE
                    Guid action = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
                    int r = WinVerifyTrust(new IntPtr(-1), ref action, ref wd);
                    // Any non-zero status counts as untrusted.
                    return r == 0;
                }
                finally { Marshal.DestroyStructure<WINTRUST_FILE_INFO>(unmanaged); Marshal.FreeHGlobal(unmanaged); }
            }
            catch { return false; }
        }

        /// <summary>
        /// Sequential layout marshals fields in declaration order, so field order and types have to
        /// match the native structure, whose size goes in cbStruct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
        struct WINTRUST_DATA
        {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pFile;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;
            public IntPtr pSignatureSettings;
        }

        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
        struct WINTRUST_FILE_INFO
        {
            public uint cbStruct;
            /// <summary>
            /// StructureToPtr writes this string as a native wide-string pointer, which is the
            /// allocation DestroyStructure releases.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }
    }
}
