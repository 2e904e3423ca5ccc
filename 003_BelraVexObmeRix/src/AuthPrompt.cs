/*
 * Shows the Windows credential dialog through credui for the server name passed to the
 * constructor. It keeps the entered user name and password as plain strings. PromptForPassword
 * must run before User or UnsecurePassword are read, because until then both are null. After each
 * call they hold whatever the dialog buffers contained, even if the user cancelled, so only the
 * return value tells success from cancellation or failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BelraVex.ObmeRix
{
    public class AuthPrompt
    {
        private string _user;
        private string _unsecurePassword;
        private  string serverName;

        public AuthPrompt(string serverName)
        {
            this.serverName = serverName;
        }
       
        #region CredUI API

        /// <summary>
        /// Mirrors the native CREDUI_INFO layout, so the field order and types must stay as they
        /// are for marshaling.
        /// </summary>
        public struct CREDUI_INFO
        {
            public int cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        
        
        /// <summary>
        /// With CharSet.Unicode, strings are marshaled as UTF-16 and the wide-character entry point
        /// of credui is used.
        /// </summary>
        [DllImport("credui", CharSet = CharSet.Unicode)]
        private static extern CredUIReturnCodes CredUIPromptForCredentials(
              ref CREDUI_INFO creditUR,
              string targetName,
              IntPtr reserved1,
              int iError,
              StringBuilder userName,
              int maxUserName,
              StringBuilder password,
              int maxPassword,
              [MarshalAs(UnmanagedType.Bool)]ref bool pfSave,
              CREDUI_FLAGS flags);

        
        #endregion

        #region Public Methods

        public bool PromptForPassword( )
        {
            StringBuilder passwordBuilder = new StringBuilder();
            StringBuilder userNameBuilder = new StringBuilder();
            CREDUI_INFO credUI = new CREDUI_INFO();
            // The API requires cbSize to hold the marshaled size of the structure before the call.
            credUI.cbSize = Marshal.SizeOf(credUI);
            bool save = false;
            // Credentials are not saved, the dialog is always shown, and generic rather than
            // domain credentials are requested.
            CREDUI_FLAGS flags = CREDUI_FLAGS.DO_NOT_PERSIST | CREDUI_FLAGS.ALWAYS_SHOW_UI | CREDUI_FLAGS.GENERIC_CREDENTIALS;

            // 0x64 caps the user name and the password at 100 characters each; serverName is the
            // target name shown in the dialog.
            CredUIReturnCodes returnCode = CredUIPromptForCredentials(
                  ref credUI,
                  serverName,
                  IntPtr.Zero,
                  0,
                  userNameBuilder,
                  0x64,
                  passwordBuilder,
                  0x64,
                  ref save,
                  flags);
            _user = userNameBuilder.ToString();
            _unsecurePassword = passwordBuilder.ToString();

            // Any other code, including ERROR_CANCELLED when the user closes the dialog, gives
            // false.
            return returnCode == CredUIReturnCodes.NO_ERROR;
        } 

        #endregion

        #region Properties

        public string User
        {
            get { return _user; }
        }

        public string UnsecurePassword
        {
            get { return _unsecurePassword; }
        } 

        #endregion

        #region Enums
        /// <summary>
        /// Bit values match the Windows credui flag constants and are combined with the | operator.
        /// </summary>
        [Flags]
        private enum CREDUI_FLAGS
        {
            INCORRECT_PASSWORD = 0X0000001,
            DO_NOT_PERSIST = 0X0000002,
            REQUEST_ADMINISTRATOR = 0X0000004,
            EXCLUDE_CERTIFICATES = 0X0000008,
            REQUIRE_CERTIFICATE = 0X0000010,
            SHOW_SAVE_CHECK_BOX = 0X0000040,
            ALWAYS_SHOW_UI = 0X0000080,
            REQUIRE_SMARTCARD = 0X0000100,
            PASSWORD_ONLY_OK = 0X0000200,
            VALIDATE_USERNAME = 0X0000400,
            COMPLETE_USERNAME = 0X0000800,
            PERSIST = 0X0001000,
            SERVER_CREDENTIAL = 0X0004000,
            EXPECT_CONFIRMATION = 0X0020000,
            GENERIC_CREDENTIALS = 0X0040000,
            USERNAME_TARGET_CREDENTIALS = 0X0080000,
            KEEP_USERNAME = 0X0100000,
        }

        /// <summary>
        /// Win32 error codes that the credential prompt can return.
        /// </summary>
        public enum CredUIReturnCodes
        {
            NO_ERROR = 0,
            ERROR_CANCELLED = 1223,
            ERROR_NO_SUCH_LOGON_SESSION = 1312,
            ERROR_NOT_FOUND = 1168,
            ERROR_INVALID_ACCOUNT_NAME = 1315,
            ERROR_INSUFFICIENT_BUFFER = 122,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_INVALID_FLAGS = 1004,
        } 
        #endregion
    }
}
