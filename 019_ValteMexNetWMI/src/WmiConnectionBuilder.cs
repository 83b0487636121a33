using System;
using System.Linq;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ValteMex.Common.Net;
using ValteMex.Logging;
using System.Diagnostics;

namespace ValteMex.Net.WMI
{
	/// <summary>
	/// Builds scopes from target, namespace and credentials, connects them, and maps connect
	/// failures to library exceptions.
	/// </summary>
	public class WmiConnectionBuilder
	{
		// http://msdn.microsoft.com/library/en-us/wmisdk/wmi/connecting_to_wmi_remotely_with_vbscript.asp
		private static readonly Regex invalidCharsRegex = new Regex(@"[^\w\\]", RegexOptions.Compiled | RegexOptions.Singleline);

		private static readonly Log log = new Log();

		/// <summary>
		/// Determines if a specified address is a local address or not
		/// </summary>
		/// <param name="targetComputer">The address to check.</param>
		/// <returns>True if the address is local, falses otherwise.</returns>
		/// <exception cref="System.ArgumentException">targetComputer can not be null or blank</exception>
		/// <exception cref="System.Exception">Any not caught exception that was thrown while resolving IP addresses.</exception>
		public static bool IsLocalAddress(string targetComputer)
		{
			if (string.IsNullOrEmpty(targetComputer))
			{
				throw new ArgumentException("targetComputer can not be null or blank");
			}

			try
			{
				// will accept an address or name - hostnames must be resolvable by our DNS
				var targetAddresses = Dns.GetHostAddresses(targetComputer);
				// Compares against every address of this host as well as loopback, so a target
				// given by its own LAN IP counts as local.
				var localAddresses = Dns.GetHostAddresses(Dns.GetHostName());

				if (targetAddresses.Any(targetAddress => (IPAddress.IsLoopback(targetAddress)
				                                          || localAddresses.Contains(targetAddress))))
				{
					return true;
				}
			}
			catch (Exception e)
			{
				log.ErrorFormat("WmiConnectionBuilder.IsLocalAddress targetComputer:{0} exception:{1}", targetComputer, e.ToString());
				// DNS failures propagate, so an unresolvable target fails BuildConnection before
				// any connection attempt.
				throw;
			}

			return false;
		}

		public static string GetServerNameAutoCorrectedForRDNS(string targetComputer, bool rDNSAutoCorrectedServerName)
		{
			string serverName = targetComputer;
			try
			{
				if (rDNSAutoCorrectedServerName && HostHelper.IsIpAddressV4(targetComputer))
				{
					// Add the dot since GetHostAndDomain should fail [1] and GetAuthoritativeDNSName returns the temporary
					// authoritative DNS (from a delegated origin zone) if the dot is missing [2] [3]
					// [1] http://msdn.microsoft.com/en-us/library/system.net.dns.gethostaddresses(VS.80).aspx
					// [2] http://www.eggheadcafe.com/software/aspnet/29885322/reverse-dns-lookup-with-the-c-dnsgethostentry.aspx
					// [3] http://social.msdn.microsoft.com/Forums/eu/netfxnetcom/thread/a14b930b-c280-4a2f-b111-e41db79a6dc4
					serverName = targetComputer + ".";
				}
			}
			catch (Exception e)
			{
				log.ErrorFormat("WmiConnectionBuilder.GetServerNameAutoCorrectedForRDNS targetComputer:{0} exception:{1}", targetComputer, e.ToString());
				throw;
			}

			return serverName;
		}

		/// <summary>
		/// Connects to the WMI namespace on the remote WMI server
		/// </summary>
		public void OpenConnection(WmiConnection wmiConnection)
		{
			if (wmiConnection == null)
			{
				throw new ArgumentNullException("wmiConnection");
			}

			try
			{
				// Already-connected scopes are reused without reconnecting or touching the
				// counters.
				if (!wmiConnection.Scope.IsConnected)
				{
					DoConnect(wmiConnection.Scope);
					log.DebugFormat("WmiManager.OpenConnection Connected to Node:{0}", wmiConnection.Scope.Path);
				}
			}
			catch (WmiExceptionBase)
			{
				throw;
			}
			catch (Exception e)
			{
				// Any non-library failure is wrapped with code UInt32.MaxValue as the connection
				// category.
				throw new WmiConnectionException("WmiManager.OpenConnection", UInt32.MaxValue, e, wmiConnection.Scope);
			}
		}

		public WmiConnection OpenConnection(string targetComputer, string rootNamespace, NetworkCredential credentials, bool autoCorrectedServerAddress)
		{
			var connection = BuildConnection(targetComputer, rootNamespace, credentials, autoCorrectedServerAddress);

			OpenConnection(connection);

			return connection;
		}

		/// <summary>
		/// Building the WMI connection properties (management path, connection options and namespace)
		/// </summary>
		/// <param name="targetComputer">IP address or name of a target computer</param>
		/// <param name="rootNamespace">namespace in a target computer:ex root\cimv2, root\securityservice  </param>
		/// <param name="credentials">Windows user username and password</param>
		/// <param name="autoCorrectedServerAddress">Auto add period(.) at the end of the target IPV4 address if necessary</param>
		public virtual WmiConnection BuildConnection(string targetComputer, string rootNamespace, NetworkCredential credentials, bool autoCorrectedServerAddress)
		{
			if (string.IsNullOrEmpty(targetComputer))
			{
				throw new ArgumentNullException("targetComputer");
			}

			if (string.IsNullOrEmpty(rootNamespace))
			{
				throw new ArgumentNullException("rootNamespace");
			}

			// Only word characters and backslashes are allowed, e.g. root\cimv2 passes and
			// root/cimv2 fails.
			if (invalidCharsRegex.IsMatch(rootNamespace))
			{
				throw new WmiInvalidNamespaceException("Root namespace is invalid.", rootNamespace);
			}

			var connectionOptions = BuildConnectionOptions(targetComputer, rootNamespace, credentials);
			var path = GetManagementPath(targetComputer, rootNamespace, autoCorrectedServerAddress);
			var scope = GetManagementScope(path, connectionOptions);

			return new WmiConnection(scope);
		}

		public virtual ConnectionOptions BuildConnectionOptions(string targetComputer, string rootNamespace, NetworkCredential credentials)
		{
			var nodeConnectionOptions = new ConnectionOptions();
			// Local connections get no credentials; a remote target needs a credential object and
			// rejects a null one.
			if (!IsLocalAddress(targetComputer))
			{
				if (credentials == null)
				{
					throw new ArgumentNullException("credentials");
				}

				// An empty user name leaves default options, so the connection runs as the current
				// process identity.
				if (credentials.UserName != string.Empty)
				{
					nodeConnectionOptions.Authentication = AuthenticationLevel.Default;
					nodeConnectionOptions.Impersonation = ImpersonationLevel.Impersonate;
					nodeConnectionOptions.Password = credentials.Password;

					if (!string.IsNullOrEmpty(credentials.Domain))
					{
						nodeConnectionOptions.Username = string.Format(@"{0}\{1}", credentials.Domain, credentials.UserName);
					}
					else
					{
						// Without a domain the user is qualified by the target name, so it is
						// treated as a local account on that machine.
						nodeConnectionOptions.Username = string.Format(@"{0}\{1}", targetComputer, credentials.UserName);
					}
				}
			}

			return nodeConnectionOptions;
		}

		public virtual ManagementPath GetManagementPath(string targetComputer, string rootNamespace, bool autoCorrectedServerAddress)
		{
			string serverName;
			if (IsLocalAddress(targetComputer))
			{
				// Local targets use the default server of the path instead of the given name or
				// address.
				serverName = ManagementPath.DefaultPath.Server;
			}
			else
			{
				serverName = GetServerNameAutoCorrectedForRDNS(targetComputer, autoCorrectedServerAddress);
			}

			var mgmtPath = new ManagementPath
            {
                NamespacePath = rootNamespace,
                Server = serverName
            };

			return mgmtPath;
		}

		public virtual ManagementScope GetManagementScope(ManagementPath path, ConnectionOptions co)
		{
			return new ManagementScope(path, co);
		}

		public virtual void DoConnect(ManagementScope scope)
		{
			try
			{
				var sw = Stopwatch.StartNew();
				scope.Connect();
				sw.Stop();

                // Counted only after Connect succeeds; WmiConnection.Dispose undoes it for owned,
                // connected scopes.
                WmiPerfCounters.Instance.IncrementActiveConnectionCount();
                WmiPerfCounters.Instance.IncreaseAvgConnectionAcquisitionTime(sw.ElapsedTicks);
			}
			catch (COMException comException)
			{
				WmiPerfCounters.Instance.IncrementTotalErrorCount();

                // Comparison uses the unsigned cast of the HRESULT.
                if ((uint)comException.ErrorCode == 0x800706ba)
                {
                    // 0x800706ba or -2147023174
                    // ValteMex.Common.Log - Exception: System.Runtime.InteropServices.COMException: The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)
                    throw new WmiHostNotRespondingException("The RPC server is unavailable", comException, scope);
                }
                else if ((uint)comException.ErrorCode == 0x80010001)
                {
                    throw new WmiHostNotRespondingException("Call Was Rejected by Callee", comException, scope);
                }
                else if ((uint)comException.ErrorCode == 0x80041003)
                {
                    // 0x80041003 or -2147217405
                    throw new WmiSecurityException("Access denied by a provider", comException, scope);
                }
                else
                {
                    throw new WmiConnectionException(comException.Message, comException, scope);
                }
			}
			catch (UnauthorizedAccessException uaException)
			{
				WmiPerfCounters.Instance.IncrementAuthenticationErrorCount();
				// 2147942405 is the code attached to this access-denied exception.
				throw new WmiSecurityException(uaException.Message, 2147942405, uaException, scope);
			}
			catch (ManagementException mgmtException)
			{
				WmiPerfCounters.Instance.IncrementTotalErrorCount();
				throw new WmiConnectionException(mgmtException.Message, mgmtException, scope);
			}
		}
	}
}
