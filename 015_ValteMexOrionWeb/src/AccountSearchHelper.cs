/*
 * Looks up Windows users or groups from a "domain\pattern" string while impersonating a Windows
 * identity. It enumerates the machine over WinNT when the domain names the local computer, and
 * searches Active Directory over LDAP otherwise. SearchFor chooses the identity, starts
 * impersonation, splits the input and picks a backend. It then appends the results to
 * AccountWorkflowManager.AllAdAccounts and undoes the impersonation in a finally block. Both
 * backends sort with AccountInfoComparer, reverse the list for a "DESC" direction and raise a
 * warning-level DomainSearchException when nothing matches. The LDAP path also resolves a NetBIOS
 * name, trying the configuration partition search first and the domain's partitions container
 * second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.DirectoryServices;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web
{
    public static class AccountSearchHelper
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Either credential string being non-empty sends the call to OrionMixedModeAuth. Only when
        /// both are empty does it reuse the identity stored in session under
        /// "CurrentWindowsIdentity", falling back to the request's logon identity. Any exception is
        /// logged and rethrown unchanged.
        /// </summary>
        private static System.Security.Principal.WindowsIdentity setWindowsIdentity(string domainLogin, string domainPassword)
        {
            try
            {
                System.Security.Principal.WindowsIdentity currentIdentity;
                // A null argument compares unequal to "" and so also takes the credential path. A
                // login with an empty password likewise takes it.
                if (domainLogin != "" || domainPassword != "")
                {
                    currentIdentity = OrionMixedModeAuth.GetIdentity(domainLogin, domainPassword);
                }
                else
                {
                    // Needs a current HTTP context with session state. A missing session entry
                    // yields null and falls through to the request identity.
                    currentIdentity = (System.Security.Principal.WindowsIdentity)HttpContext.Current.Session["CurrentWindowsIdentity"];
                    if (currentIdentity == null)
                    {
                        currentIdentity = HttpContext.Current.Request.LogonUserIdentity;
                    }
                }
                return currentIdentity;
            }
            catch (Exception ex)
            {
                _log.ErrorFormat(@"Unable to set Windows Identity. Exception: {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// Searches the network for users or groups
        /// </summary>
        /// <param name="searchString">format: domain\searchpattern</param>
        /// <param name="domainLogin">login to be used if searching a remote domain</param>
        /// <param name="domainPassword">password associated with the domainLogin</param>
        /// <param name="accountType">group or individual</param>
        /// <param name="sortDirection">ascending or descending</param>
        /// <returns>list of AccountInfo objects</returns>
        public static List<AccountInfo> SearchFor(string searchString, string domainLogin, string domainPassword, string accountType, string sortDirection)
        {

            bool isGroupSearch;
            // The type is matched case-insensitively. Any other value is logged and the method
            // returns null instead of throwing, so callers must handle a null list.
            switch (accountType.ToLower())
            {
                case "group":
                    isGroupSearch = true;
                    break;

                case "individual":
                    isGroupSearch = false;
                    break;

                default:
                    _log.Error("Error in SearchFor function: Unable to determine account type.");
                    return null;
            }
            // Get the windows identity impersonation context
            WindowsIdentity impersonatedIdentity = setWindowsIdentity(domainLogin, domainPassword);
            // Impersonation starts outside the try, so a failure here skips the finally. Once it
            // has started, the finally below always undoes it, even when the search throws.
            var impersonationContext = impersonatedIdentity.Impersonate();

            try
            {
                // Everything before the first backslash is the domain: "CORP\jo*" gives "CORP" and
                // pattern "jo*". With no backslash, IndexOf returns -1 and Substring throws, which
                // the generic catch below maps to a localized message.
                string domain = searchString.Substring(0, searchString.IndexOf('\\'));
                domain = domain.Trim();
                if (domain.Contains('*'))
                {
                    throw new DomainSearchException(() => Resources.LIBCODE_VB0_71, "error", "search");
                }

                // "." stands for this machine, so ".\pattern" becomes the machine name and
                // IsLocalDomain then routes it to WinNT.
                if (domain.Equals("."))
                {
                    domain = System.Environment.MachineName;
                }

                // Any further backslashes stay in the pattern; the LDAP path escapes them.
                string pattern = searchString.Substring(searchString.IndexOf('\\') + 1);

                List<AccountInfo> list = IsLocalDomain(domain)
                                         ? SearchUsingWinNT(pattern, domain, sortDirection, isGroupSearch)
                                         : SearchUsingLDAP(pattern, domain, sortDirection, isGroupSearch);

                // Results accumulate across calls. When no list exists yet, the returned list
                // itself is stored, so a later search appends to that same object.
                if (AccountWorkflowManager.AllAdAccounts != null)
                {
                    AccountWorkflowManager.AllAdAccounts.AddRange(list);
                }
                else
                {
                    AccountWorkflowManager.AllAdAccounts = list;
                }
                return list;
            }
            catch (DomainSearchException)
            {
                // If this is a DomainSearchException, we don't need
                // to log anything, all done in the catch block where 
                // exception is created, simply re-throw the exception
                throw;
            }
            catch (Exception ex)
            {
                // Only an exception whose message is exactly this text is turned into the group-
                // or individual-specific localized exception. Everything else is logged and
                // rethrown as is.
                if (ex.Message == "Length cannot be less than zero.\r\nParameter name: length")
                {
                    throw new DomainSearchException(() => { return isGroupSearch ? Resources.LIBCODE_VB0_72 : Resources.LIBCODE_VB0_73; }, "error", "search");
                }
                _log.ErrorFormat(@"Error occurred performing search in AccountSearchHelper. Exception: {0}",
                           ex.Message);
                throw;
            }
            finally
            {
                // Stop impersonating the client
                impersonationContext.Undo();
            }
        }

        /// <summary>
        /// Performs search using WinNT
        /// </summary>
        /// <param name="patternToSearch"></param>
        /// <param name="domain"></param>
        /// <param name="sortDirection"></param>
        /// <param name="isGroupSearch"></param>
        /// <returns></returns>
        public static List<AccountInfo> SearchUsingWinNT(string patternToSearch, string domain, string sortDirection, bool isGroupSearch)
        {
            var retList = new List<AccountInfo>();
            try
            {
                // Children of the WinNT container are kept only when their schema class name
                // equals "Group" or "User" exactly.
                string searchSchemaClassName = isGroupSearch ? "Group" : "User";
                string path = string.Format(@"WinNT://{0}", domain);
                // SearchStrategy turns leading and trailing asterisks in the pattern into a
                // contains, prefix, suffix or exact test.
                var searchStrategy = new SearchStrategy(patternToSearch);

                using (var entry = new DirectoryEntry(path))
                {
                    int count = 0;
                    // Every child of the container is read and filtered in memory, so the cost
                    // grows with the total number of accounts, not with the number of matches.
                    foreach (DirectoryEntry child in entry.Children)
                    {
                        if (child.SchemaClassName == searchSchemaClassName)
                        {
                            // A child is kept when either its Username or its Name passes the
                            // match.
                            if (searchStrategy.Matches(child.Username) || searchStrategy.Matches(child.Name))
                            {
                                // The machine name fills both positions that the LDAP path fills
                                // with the domain and its NetBIOS name.
                                retList.Add(new AccountInfo(child, domain, domain));
                                count++;
                            }
                        }
                    }
                    // The empty-result exception is thrown inside the try, so the catch below also
                    // logs it at error level before rethrowing.
                    if (count < 1)
                    {
                        _log.Warn("WinNT search on local domain returned 0 results.  No matches found.");
                        throw new DomainSearchException(() => Resources.LIBCODE_VB0_74, "warning", "search");
                    }
                }
                var ic = new AccountInfoComparer();
                retList.Sort(ic);
                // "DESC" in any letter case reverses the ascending sort. Any other value,
                // including "ASC", keeps ascending order.
                if (sortDirection.Equals("DESC", StringComparison.OrdinalIgnoreCase))
                {
                    retList.Reverse();
                }
                return retList;
            }
            catch (Exception ex)
            {
                _log.ErrorFormat(@"Error occurred performing WinNT search in AccountSearchHelper. Exception: {0}",
                           ex);
                throw;
            }
        }

        /// <summary>
        /// Performs search using LDAP
        /// </summary>
        /// <param name="patternToSearch"></param>
        /// <param name="domain"></param>
        /// <param name="sortDirection"></param>
        /// <param name="isGroupSearch"></param>
        /// <returns></returns>
        public static List<AccountInfo> SearchUsingLDAP(string patternToSearch, string domain, string sortDirection, bool isGroupSearch)
        {
            var retList = new List<AccountInfo>();

            try
            {
                // Binds to the target domain's RootDSE to build the base path for the search.
                string ldapQuery = GetLDAPQuery(domain);
                string netBiosName = GetNetBiosNameUsingConfiguration(domain);

                // The configuration search returns an empty string when nothing matched, which
                // triggers this fallback.
                if (string.IsNullOrEmpty(netBiosName))
                {
                    _log.Debug("GetNetBiosNameUsingConfiguration() returned null or empty string.  Trying GetNetBiosNameUsingDefault()");
                    netBiosName = GetNetBiosNameUsingDefault(domain);
                }

                using (var directoryEntry = new DirectoryEntry(ldapQuery))
                {

                    // set up the search string -- for search area, 
                    // include users/groups whose CN's or sAMAccountNames
                    // contain the search string, disable searching for 
                    // disabled accounts.
                    string filter;
                    // The OID is the LDAP bitwise-AND matching rule, so any user with bit 2 set in
                    // userAccountControl is dropped. EscapeLdapFilterValue keeps '*', so "jo*"
                    // stays a prefix filter.
                    if (isGroupSearch)
                        filter = string.Format(@"(&(name={0})(objectclass=group))", EscapeLdapFilterValue(patternToSearch));
                    else
                        // Added samaccountname to the filter so that the pattern
                        // matches either the name or the account name.
                        filter =
                            string.Format(
                                @"(&(|(name={0})(samaccountname={0}))(objectclass=user)(objectcategory=person)(!userAccountControl:1.2.840.113556.1.4.803:=2))",
                                EscapeLdapFilterValue(patternToSearch)
                            );

                    // The guard skips building the debug strings when debug logging is off.
                    if (_log.IsDebugEnabled)
                    {
                        _log.DebugFormat("LDAP query: {0}", ldapQuery);
                        _log.DebugFormat("Filter for AD Search: {0}", filter);
                    }

                    // build the search request
                    var directorySearcher =
                        new DirectorySearcher(
                        directoryEntry,
                        filter,
                        new[] { "name", "objectSid", "displayName", "createTimeStamp", "canonicalname", "samaccountname", "userAccountControl" }
                        );

                    // Subtree scope searches the whole naming context below the domain root, not
                    // just its immediate children.
                    directorySearcher.SearchScope = SearchScope.Subtree;

                    // set the result set to 1 more than our limit so we know whether or not there were too many matches
                    directorySearcher.SizeLimit = 251;

                    // perform search
                    using (var searchResults = directorySearcher.FindAll())
                    {
                        // As in the WinNT path, the thrown warning is also logged by the catch
                        // below.
                        if (searchResults.Count < 1)
                        {
                            _log.Warn("LDAP search on AD domain returned 0 results.  No matches found.");
                            throw new DomainSearchException(() => Resources.LIBCODE_VB0_75, "warning", "search");
                        }
                        foreach (SearchResult searchResult in searchResults)
                        {
                            // Each result carries both the domain as passed in and the resolved
                            // NetBIOS name.
                            retList.Add(new AccountInfo(searchResult, domain, netBiosName));
                        }
                    }
                }
                var ic = new AccountInfoComparer();
                retList.Sort(ic);
                // Upper-casing gives the same case-insensitive "DESC" test as the WinNT path.
                if (sortDirection.ToUpper() == "DESC")
                {
                    retList.Reverse();
                }
                return retList;
            }
            catch (Exception ex)
            {
                _log.ErrorFormat(@"Error occurred performing LDAP search in AccountSearchHelper. Exception: {0}",
                           ex);
                throw;
            }
        }

        /// <summary>
        /// If ldap query is used, the query is determined from the rootDSE.
        /// </summary>
        /// <param name="domain">domain to be queried</param>
        /// <returns>queried domain string </returns>
        private static string GetLDAPQuery(string domain)
        {
            string targetDomain = string.Format(@"LDAP://{0}/RootDSE", domain);
            using (DirectoryEntry controllerObject = new DirectoryEntry(targetDomain))
            {
                controllerObject.RefreshCache();
                PropertyValueCollection p = controllerObject.Properties["defaultNamingContext"];
                return string.Format(@"LDAP://{0}/{1}", domain, p.Value);
            }
        }

        /// <summary>
        /// Determines if searching on the machine using winnt path
        /// </summary>
        /// <param name="domain">domain to be searched</param>
        /// <returns>true or false if searching on same machine</returns>
        public static bool IsLocalDomain(string domain)
        {
            // The comparison ignores case. A fully qualified machine name does not equal
            // MachineName and therefore goes to LDAP.
            return System.Environment.MachineName.Equals(domain, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds the path CN=Partitions,CN=Configuration plus the domain's default naming context.
        /// It returns the NetBIOSName of the first partition child whose nCName equals that
        /// context, or an empty string when none does.
        /// </summary>
        private static string GetNetBiosNameUsingDefault(string domain)
        {
            string retVar = string.Empty;
            string queryString = String.Format(@"LDAP://{0}/{1}", domain, "RootDSE");

            _log.DebugFormat("GetNetBiosNameUsingDefault: query={0}", queryString);
            using (DirectoryEntry controllerObject = new DirectoryEntry(queryString))
            {
                _log.Debug("GetNetBiosNameUsingDefault:  Refreshing rootDSE cache");
                controllerObject.RefreshCache();
                string queryString2 = String.Format(@"LDAP://{0}/CN=Partitions,CN=Configuration,", domain);
                PropertyValueCollection p = controllerObject.Properties["defaultNamingContext"];
                string value = (string)p.Value;
                queryString2 += value;

                _log.DebugFormat("GetNetBiosNameUsingDefault: partitionQuery={0}", queryString2);
                using (DirectoryEntry partitionEntry = new DirectoryEntry(queryString2))
                {
                    _log.Debug("GetNetBiosNameUsingDefault: Begin partition loop");
                    foreach (DirectoryEntry partition in partitionEntry.Children)
                    {
                        _log.Debug("GetNetBiosNameUsingDefault: partition children found");
                        if ((String)partition.Properties["nCName"][0] == value)
                        {
                            _log.Debug("GetNetBiosNameUsingDefault: returning property value");
                            retVar = (String)partition.Properties["NetBIOSName"][0];
                            return retVar;
                        }
                    }
                }
                _log.Debug("GetNetBiosNameUsingDefault: no nCName partition properties found");
                return String.Empty;
            }
        }

        private static string GetNetBiosNameUsingConfiguration(string domain)
        {
            string netBiosName = string.Empty;
            using (DirectoryEntry rootEntry = new DirectoryEntry("LDAP://RootDSE"))
            {
                String configurationContainer = rootEntry.Properties["configurationNamingContext"].Value.ToString();

                using (DirectoryEntry entry = new DirectoryEntry("LDAP://" + configurationContainer))
                using (DirectorySearcher searcher = new DirectorySearcher(entry))
                {
                    searcher.Filter = String.Format(@"(|(netBIOSName={0})(&(objectcategory=Crossref)(dnsRoot={0})(netBIOSName=*)))", EscapeLdapFilterValue(domain));

                    _log.DebugFormat("GetNetBiosNameUsingConfiguration: LDAP directory searcher filter={0}", searcher.Filter);

                    searcher.PropertiesToLoad.Add("dnsroot");
                    searcher.PropertiesToLoad.Add("ncname");
                    searcher.PropertiesToLoad.Add("netBIOSName");

                    using (SearchResultCollection theResults = searcher.FindAll())
                    {
                        _log.DebugFormat("GetNetBiosNameUsingConfiguration: Partition list count={0}", theResults.Count.ToString()); 
            
                        // When several entries match, the last one's netBIOSName wins. When none
                        // match, the empty initial value is returned.
                        foreach (SearchResult result in theResults)
                        {
                            string dnsRootName = result.Properties["dnsroot"][0].ToString();
                            string ncName = result.Properties["ncname"][0].ToString();
                            netBiosName = result.Properties["netBIOSName"][0].ToString();
              
                            _log.DebugFormat("GetNetBiosNameUsingConfiguration: domainName={0} ncName={1} netBiosName={2}", dnsRootName, ncName, netBiosName);
                        }
                    }
                }
            }
            _log.DebugFormat("GetNetBiosNameUsingConfiguration: return netBiosName={0}", netBiosName);
            return netBiosName;
        }

        /// <summary>
        /// Escapes characters that would change the structure of an LDAP filter.
        /// The '*' wildcard is kept so that pattern searches still work.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty input is returned unchanged. Otherwise each backslash, parenthesis and
            // NUL becomes its hex escape, so "a(b)*" becomes "a\28b\29*".
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var escaped = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\':
                        escaped.Append(@"\5c");
                        break;
                    case '(':
                        escaped.Append(@"\28");
                        break;
                    case ')':
                        escaped.Append(@"\29");
                        break;
                    case '\0':
                        escaped.Append(@"\00");
                        break;
                    default:
                        escaped.Append(ch);
                        break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Case-insensitive matcher for the WinNT path that honors only a leading and/or trailing
        /// '*'. An inner '*' is compared literally.
        /// </summary>
        private class SearchStrategy
        {
            private readonly bool _startsWith;
            private readonly bool _endsWith;
            private readonly string _pattern;
            private readonly bool _includeAll;
            /// <summary>
            /// Left false by the constructor, so a null or empty name never matches, even for an
            /// include-all pattern.
            /// </summary>
            public bool MatchNullOrEmpty { get; set; }

            public SearchStrategy(string pattern)
            {
                pattern = pattern.Trim();
                // An empty pattern or a lone "*" matches every non-empty name.
                if (pattern == string.Empty || "*".Equals(pattern))
                {
                    _includeAll = true;
                }
                else
                {
                    // A trailing star requires a prefix match and a leading star a suffix match.
                    // "*adm*" sets both and so tests for "adm" anywhere in the text.
                    _startsWith = pattern.EndsWith("*");
                    _endsWith = pattern.StartsWith("*");
                }
                // Trim removes every leading and trailing star, so "**adm" behaves like "*adm".
                _pattern = pattern.Trim('*');
                MatchNullOrEmpty = false;
            }

            public bool Matches(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return MatchNullOrEmpty;
                }
                if (_includeAll)
                {
                    return true;
                }
                if (_startsWith && _endsWith)
                {
                    return text.IndexOf(_pattern, StringComparison.OrdinalIgnoreCase) >= 0;
                }
                if (_startsWith)
                {
                    return text.StartsWith(_pattern, StringComparison.OrdinalIgnoreCase);
                }
                if (_endsWith)
                {
                    return text.EndsWith(_pattern, StringComparison.OrdinalIgnoreCase); 
                }
                return text.Equals(_pattern, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

}
