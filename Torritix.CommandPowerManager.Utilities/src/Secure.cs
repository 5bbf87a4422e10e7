/*
 * Checks a file's Authenticode signature by calling WinVerifyTrust from wintrust.dll. Verify
 * copies a file-info record into unmanaged memory, points a WINTRUST_DATA at it with no UI and
 * whole-chain revocation checks, and reports true only for a zero result. Any exception yields
 * false, and the finally block always releases the unmanaged copy.
 */
using System;
using System.Runtime.InteropServices;

namespace Torritix.CommandPowerManager.Utilities
{
    /// <summary>
    /// Verifies the Authenticode signature of a file through WinVerifyTrust.
    /// Any failure, including a system without WinVerifyTrust, counts as not signed.
    /// </summary>
    public class Secure
    {
        #region Interop

        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        private const uint WTD_UI_NONE = 2;
        private const uint WTD_REVOKE_WHOLECHAIN = 1;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_STATEACTION_IGNORE = 0;

        /// <summary>
        /// Field order and the Unicode CharSet must match the native layout, so pcwszFilePath is
        /// marshalled as a wide-character string pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINTRUST_FILE_INFO
        {
            public uint cbStruct;
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        /// <summary>
        /// Field order must follow the native structure exactly, since cbStruct tells the callee
        /// how many bytes to read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINTRUST_DATA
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
        }

        /// <summary>
        /// LPStruct passes the Guid by pointer; if wintrust.dll or the entry point cannot be
        /// loaded, the exception is caught in Verify and the file counts as not signed.
        /// </summary>
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern uint WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref WINTRUST_DATA pWVTData);

        #endregion

        #region Public methods

        /// <summary>
        /// Checks the signature of a file
        /// </summary>
        /// <param name="file">Full path of the file</param>
        /// <returns>True only when the file carries a valid trusted signature</returns>
        public bool Verify(string file)
        {
            // A null or empty path returns false without calling native code.
            if (String.IsNullOrEmpty(file))
            {
                return false;
            }

            // Staying Zero until allocation lets the finally block skip freeing when an earlier
            // step threw.
            IntPtr fileInfoPtr = IntPtr.Zero;
            try
            {
                WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO()
                {
                    cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)),
                    pcwszFilePath = file
                };
                // pFile needs a native pointer, so the record is copied into unmanaged memory of
                // its marshalled size.
                fileInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
                Marshal.StructureToPtr(fileInfo, fileInfoPtr, false);

                WINTRUST_DATA data = new WINTRUST_DATA()
                {
                    cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA)),
                    dwUIChoice = WTD_UI_NONE,
                    fdwRevocationChecks = WTD_REVOKE_WHOLECHAIN,
                    dwUnionChoice = WTD_CHOICE_FILE,
                    pFile = fileInfoPtr,
                    dwStateAction = WTD_STATEACTION_IGNORE
                };

                // Any code other than Success, including ones the enum does not name, makes Verify
                // return false.
                WinVerifyTrustResult result = (WinVerifyTrustResult)WinVerifyTrust(IntPtr.Zero, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref data);
                return result == WinVerifyTrustResult.Success;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (fileInfoPtr != IntPtr.Zero)
                {
                    // DestroyStructure must run before FreeHGlobal, because it frees the native
                    // path string that StructureToPtr allocated inside the block.
                    Marshal.DestroyStructure(fileInfoPtr, typeof(WINTRUST_FILE_INFO));
                    Marshal.FreeHGlobal(fileInfoPtr);
                }
            }
        }

        #endregion
    }
}
