/*
 * Describes one WMI query: the target machine, namespace, credentials, query and enumeration
 * options, and whether an IPv4 target gets the trailing-dot correction. A new request starts with
 * root\CIMV2, the shared default enumeration options and a correction flag that is read once from
 * the executing assembly's configuration file and cached for the whole process. ToString builds
 * the one-line text that WmiManager writes into its error logs.
 */
using System;
using System.Management;
using System.Net;
using System.Reflection;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Net.WMI
{
    public class WmiRequest
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Null until the first request is built; after that it holds the parsed setting, or true
        /// when reading or parsing failed.
        /// </summary>
        private static bool? autoCorrectRDNSInconsistencyConfig = null;
        public const string DefaultRootNamespace = @"root\CIMV2";
        /// <summary>
        /// Every request that keeps the default refers to this one instance, so changing its
        /// properties affects all of them.
        /// </summary>
        public readonly static EnumerationOptions DefaultEnumerationOptions = new EnumerationOptions() { ReturnImmediately = true, Rewindable = false, EnsureLocatable = true };

        public string TargetComputer { get; set; }
        public string RootNamespace { get; set; }
        public NetworkCredential Credential { get; set; }
        public ObjectQuery ObjectQuery { get; set; }
        public EnumerationOptions EnumerationOptions { get; set; }
        public bool AutoCorrectRDNSInconsistency { get; set; }

        public WmiRequest()
        {
            TargetComputer = string.Empty;
            RootNamespace = DefaultRootNamespace;
            Credential = null;
            ObjectQuery = null;
            EnumerationOptions = DefaultEnumerationOptions;
            // Read through the cache, so only the first request in the process touches the
            // configuration file.
            AutoCorrectRDNSInconsistency = GetAutoCorrectRDNSInconsistency();
        }

        private bool GetAutoCorrectRDNSInconsistency()
        {
            if (!autoCorrectRDNSInconsistencyConfig.HasValue)
            {
                try
                {
                    // The configuration is opened for the file this assembly was loaded from,
                    // located through its CodeBase URI, and not for the host executable.
                    string appFilePath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;

                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("WMI config path = {0}", appFilePath);
                    }

                    System.Configuration.Configuration configFile = System.Configuration.ConfigurationManager.OpenExeConfiguration(appFilePath);
                    bool value;
                    // A missing AutoCorrectRDNSInconsistency key yields a null setting, so reading
                    // Value throws and the catch branch sets true; a value that is not a boolean
                    // also sets true.
                    if (bool.TryParse(configFile.AppSettings.Settings["AutoCorrectRDNSInconsistency"].Value, out value))
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.InfoFormat("WMI AutoCorrectRDNSInconsistency value = {0}", value);
                        }

                        autoCorrectRDNSInconsistencyConfig = value;
                    }
                    else
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.Info("WMI - error when parsing AutoCorrectRDNSInconsistency, setting default value = true.");
                        }

                        autoCorrectRDNSInconsistencyConfig = true;
                    }
                }
                catch (Exception e)
                {
                    log.Error("WMI - error when getting AutoCorrectRDNSInconsistency.", e);

                    // enabling the extra functionality in case of problems getting the config
                    autoCorrectRDNSInconsistencyConfig = true;
                }
            }

            return autoCorrectRDNSInconsistencyConfig.Value;
        }

        public override string ToString()
        {
            var view = new StringBuilder();
            view.AppendFormat("{0}\\{1} ", TargetComputer, RootNamespace);
            if (Credential != null)
            {
                view.Append("[");
                if (!String.IsNullOrEmpty(Credential.Domain))
                {
                    view.AppendFormat(@"{0}\", Credential.Domain);
                }
                view.AppendFormat("{0}]", Credential.UserName);
            }

            if (ObjectQuery != null)
            {
                view.AppendFormat(", Query: [{0}]", ObjectQuery.QueryString);
            }

            if (EnumerationOptions != null)
            {
                view.AppendFormat(", Options: {0}", GetEnumerateOptions());
            }
            return view.ToString();
        }

        private string GetEnumerateOptions()
        {
            if (EnumerationOptions == null)
            {
                return "[]";
            }

            // Appends one letter per enabled flag in the fixed order R L D P I W A; the default
            // options yield [LI].
            var ret = new StringBuilder("[");
            if (EnumerationOptions.DirectRead)
            {
                ret.Append("R");
            }

            if (EnumerationOptions.EnsureLocatable)
            {
                ret.Append("L");
            }

            if (EnumerationOptions.EnumerateDeep)
            {
                ret.Append("D");
            }

            if (EnumerationOptions.PrototypeOnly)
            {
                ret.Append("P");
            }

            if (EnumerationOptions.ReturnImmediately)
            {
                ret.Append("I");
            }

            if (EnumerationOptions.Rewindable)
            {
                ret.Append("W");
            }

            if (EnumerationOptions.UseAmendedQualifiers)
            {
                ret.Append("A");
            }
            ret.Append("]");
            return ret.ToString();
        }
    }
}
