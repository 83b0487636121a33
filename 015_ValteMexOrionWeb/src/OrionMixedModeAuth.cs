/*
 * Checks a user name and password by logging the account on through the Win32 LogonUser call, and
 * returns a WindowsIdentity for it. It also marks a response as 401 at the end of a request when
 * an earlier step flagged it. GetIdentity splits an optional domain prefix off the name, gets an
 * interactive logon token, wraps the token in a WindowsIdentity and closes the raw handle. Logon
 * failures are logged and thrown as Win32Exception. OnApplicationEndRequest reads and clears the
 * per-request "Send401" item, so that item has to be set before the end-request stage runs.
 */
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Web;
using ValteMex.Logging;

namespace ValteMex.Orion.Web
{
    public class OrionMixedModeAuth
    {
		private static Log _myLog = new Log();
        
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool LogonUser(string lpszUsername,
                    string lpszDomain,
                    string lpszPassword,
                    int dwLogonType,
                    int dwLogonProvider,
                    ref IntPtr phToken);

		[DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		private extern static bool CloseHandle(IntPtr handle);

		[DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
		private extern static bool DuplicateToken(IntPtr ExistingTokenHandle,
			int SECURITY_IMPERSONATION_LEVEL,
			ref IntPtr DuplicateTokenHandle);

		public static void OnApplicationEndRequest(HttpContext Context)
		{
			// Any non-null value counts as the flag. The status code and description are set, then
			// the flag is removed from the request items.
			if (Context.Items["Send401"] != null)
			{
				Context.Response.StatusCode = 401;
				Context.Response.StatusDescription = "Unauthorized";
				Context.Items.Remove("Send401");
			}
		}

		static public WindowsIdentity GetIdentity(string username, string password)
		{
			string domainName, userName;
			if (username.Contains(@"\"))
			{
				//can't end with a '\'
				if (username.Trim().EndsWith(@"\"))
				{
					// A name ending in a backslash, even with trailing spaces, is rejected here
					// with a generic login failure before any logon is attempted.
					Win32Exception myEx = new Win32Exception("Login failure.  User name and/or password incorrect.");
					_myLog.InfoFormat("Failed to retrieve WindowsIdentity for user {0}: {1}.", username, myEx.Message);
					throw myEx;
				}

				// IndexOf finds the first backslash only, so "A\B\C" gives domain "A" and user
				// "B\C".
				domainName = username.Substring(0, username.IndexOf('\\'));
				userName = username.Substring(username.IndexOf('\\') + 1);
			}
			else
			{
				domainName = null; 
				userName = username;
			}
           

			IntPtr tokenHandle = new IntPtr(0);
			tokenHandle = IntPtr.Zero;

			// The logon is requested as interactive (type 2) using the default provider (0).
			const int LOGON32_LOGON_INTERACTIVE = 2;
			const int LOGON32_PROVIDER_DEFAULT = 0;

			// Call LogonUser to obtain a handle to an access token.
			bool success = LogonUser(userName,
				domainName,
				password,
				LOGON32_LOGON_INTERACTIVE,
				LOGON32_PROVIDER_DEFAULT,
				ref tokenHandle);

			if (!success)
			{
				// The import declares SetLastError, so GetLastWin32Error returns the code
				// LogonUser set. The Win32Exception then carries the system message for that code.
				int errorVal = Marshal.GetLastWin32Error();
                Win32Exception myEx = new Win32Exception(errorVal);
                _myLog.InfoFormat("Failed to retrieve WindowsIdentity for user {0}: {1}.", username, myEx.Message);
				throw myEx;
			}

			WindowsIdentity identity;
			// The raw token handle is closed in finally whether or not the identity is built, so a
			// failed construction does not leave it open.
			try
			{
				identity = new WindowsIdentity(tokenHandle);
			}
			finally
			{
				CloseHandle(tokenHandle);
			}
		    _myLog.InfoFormat("Successfully retrieved WindowsIdentity for user {0}.", username);
			return identity;
		}
    }
}
