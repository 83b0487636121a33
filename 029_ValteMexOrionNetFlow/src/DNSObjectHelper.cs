using System;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Reduces a host name to the part that the top-level domain cache says identifies the domain.
    /// </summary>
    internal class DNSObjectHelper : IDNSObjectHelper
    {
        private readonly ITLDomainCache _tlDomainCache;

        public DNSObjectHelper(ITLDomainCache tlDomainCache)
        {
            if (tlDomainCache == null)
                throw new ArgumentNullException("tlDomainCache");

            _tlDomainCache = tlDomainCache;
        }

        /// <summary>
        /// Parses a domain from a hostname, then trims it and returns the result
        /// </summary>
        public string ParseDomain(string hostName)
        {
            int platform = 0;
            string finalHostname = null;
            string tldName = null;

            if (hostName == null)
            {
                throw new ArgumentNullException("hostName");
            }

            string hostname = hostName;
            
            if (String.IsNullOrEmpty(hostname))
                return string.Empty;

            // somtimes domain can be ended by dot, should be ended by word - then trim white spaces (for singel dot case)
            hostname = hostname.TrimEnd('.',' ');
            
            // get first level name
            int index = hostname.LastIndexOf('.');
            
            // Without a dot after the first character there is no top-level label to look up. For
            // example, "localhost" and ".com" both return empty.
            if (index <= 0)
                return string.Empty;
            
            tldName = hostname.Substring(index + 1);
            
            // trim it out
            hostname = hostname.Substring(0, index);
            
            // The number of trailing labels to keep comes back in platform. 0 and 1 give an empty
            // result, 2 to 8 keep that many labels, and any other value gives "?." plus the cached
            // name.
            _tlDomainCache.TryFind(tldName, out finalHostname, out platform);

            switch(platform)
            {
                case 0:
                    return string.Empty;
                    
                case 1:
                    return string.Empty;
                    
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:

                    // This stays -1 when no label can be dropped, so Substring(0) returns the
                    // whole trimmed name. For example, "example.com" with platform 2 returns
                    // "example.com".
                    int multiIndex = -1;

                    // go to third name
                    for(int i = 2; i <= platform; i++)
                    {
                        index = hostname.LastIndexOf('.');

                        if (index <= 0)
                            break;
                       
                        // trim it out
                        hostname = hostname.Substring(0, index);
                        multiIndex = index;
                    }

                    // Cutting only the tail leaves earlier positions unchanged, so multiIndex is
                    // valid in the trimmed original. For example, "a.b.example.co.uk" with
                    // platform 3 gives multiIndex 3 and returns "example.co.uk".
                    return hostName.TrimEnd('.', ' ').Substring(multiIndex + 1);
                    
                default:
                {
                    return "?" + "." + finalHostname;
                }
            }				
        }
    }
}
