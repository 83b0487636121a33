/*
 * Holds a set of settings read from an XML file and cached in static fields, refreshed lazily
 * rather than on a timer. Every public getter first calls TryUpdate. At most once every 30
 * seconds, TryUpdate compares the file's last-write time with the one it last loaded, and reparses
 * the whole file only when the file is newer. A reader lock is taken first and upgraded to a
 * writer lock for the reload. If either lock times out, the values already cached are returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Xml;
using ValteMex.Logging;

namespace ValteMex.Netflow.Config
{
    public static class ModuleConfig
    {
        /// <summary>
        /// Also serves as the monitor object guarding the configuration path, apart from its
        /// logging use.
        /// </summary>
        private static readonly Log _log = new Log();

        /// <summary>
        /// Both acquire and upgrade wait at most 250 ms; on timeout this lock type throws
        /// ApplicationException, which TryUpdate catches.
        /// </summary>
        private static readonly ReaderWriterLock _lock = new ReaderWriterLock();

        /// <summary>
        /// Starting at MinValue makes the first call pass the 30-second check immediately.
        /// </summary>
        private static DateTime _lastCheck = DateTime.MinValue;
        /// <summary>
        /// Starting at MinValue means any real file timestamp counts as newer, so the first check
        /// loads the file.
        /// </summary>
        private static DateTime _lastModified = DateTime.MinValue;

        /// <summary>
        /// These initial values equal the fallbacks passed to GetValueInt, so the settings read the
        /// same before and after a load that finds no element.
        /// </summary>
        private static int _asyncPollTime = 1500;
        private static int _asyncActivityTimeout = 5;
        private static int _maxPoolSize = 1000;
        private static int _maxSearchResults = 5000;
        private static int _maxSearchResultsPerPage = 250;

        private static string _configPathFile;
        /// <summary>
        /// The path is resolved only once, by the first get that sees it unset, so
        /// HttpContext.Current must be available on that call unless the setter has supplied a path
        /// beforehand.
        /// </summary>
        public static string InstanceConfigurationFile
        {
            get
            {
                // re-read physical path of configuration file only in first time, as it is not changed frequently.
                // This locking is added because it looked like HttpContext.Current is not guaranteed to be valid for all threads.
                lock (_log)
                {
                    if (_configPathFile == null)
                    {
                        _configPathFile = HttpContext.Current.Server.MapPath("/Orion/TrafficAnalysis/TrafficAnalysis.config");
                    }

                    return _configPathFile;
                }
            }
            set
            {
                lock (_log)
                {
                    _configPathFile = value;
                }
            }
        }

        /// <summary>
        /// Always holds key 0, both here and after every reload, so a lookup with a non-negative
        /// threshold always finds a match.
        /// </summary>
        private static IDictionary<int, int> _loadingDelays = new SortedList<int, int> {{0, 750}}; // <elapsedTime, delay> sorted by key

        /// <summary>
        /// Returns the delay of the largest key not above threshold. With entries {0:750,
        /// 2000:1500, 5000:3000}, a threshold of 3000 returns 1500 and a threshold of 5000 returns
        /// 3000.
        /// </summary>
        public static int GetLoadingDelayForThreshold(int threshold)
        {
            TryUpdate();
            // A negative threshold has no key at or below it, and Last would throw, so it gets the
            // fixed 750 instead.
            if (threshold < 0)
            {
                _log.WarnFormat("GetLoadingDelayForThreshold got negative value: {0}", threshold);
                return 750;
            }
            // SortedList enumerates keys in ascending order, so Last over the matching entries
            // picks the largest qualifying key.
            return _loadingDelays.Last(x => x.Key <= threshold).Value; // default defined in config file now
        }

        public static int AsyncPollTime
        {
            get
            {
                TryUpdate();
                return _asyncPollTime;
            }
        }

        public static int AsyncActivityTimeout
        {
            get
            {
                TryUpdate();
                return _asyncActivityTimeout;
            }
        }

        public static int MaxPoolSize
        {
            get
            {
                TryUpdate();
                return _maxPoolSize;
            }
        }

        public static int MaxSearchResults
        {
            get
            {
                TryUpdate();
                return _maxSearchResults;
            }
        }
        
        public static int MaxSearchResultsPerPage
        {
            get
            {
                TryUpdate();
                return _maxSearchResultsPerPage;
            }
        }       

        private static void TryUpdate()
        {
            try
            {
                _lock.AcquireReaderLock(250);
                try
                {
                    // Limits file-system checks to one per 30 seconds. The stamp is taken before
                    // the upgrade, so a failed upgrade still waits a full interval before the next
                    // try.
                    if (_lastCheck.AddSeconds(30) < DateTime.Now)
                    {
                        _lastCheck = DateTime.Now;

                        try
                        {
                            // The cookie lets the finally block return to reader mode, so the
                            // outer ReleaseReaderLock still has a reader lock to release.
                            var cookie = _lock.UpgradeToWriterLock(250);
                            try
                            {
                                var newLastWriteTime = File.GetLastWriteTime(InstanceConfigurationFile);
                                // An unchanged or older timestamp skips parsing entirely, and the
                                // cached values stay as they are.
                                if (newLastWriteTime > _lastModified)
                                {
                                    _lastModified = newLastWriteTime;

                                    var doc = new XmlDocument();
                                    doc.Load(InstanceConfigurationFile);
                                    _asyncPollTime = GetValueInt(doc, "/configuration/ajax/pollTime", 1500);
                                    _asyncActivityTimeout = GetValueInt(doc, "/configuration/ajax/activityTimeout", 5);
                                    _maxPoolSize = GetValueInt(doc, "/configuration/SQLConnectionString/maxPoolSize", 1000);
                                    _maxSearchResults = GetValueInt(doc, "/configuration/maxSearchResults", 5000);
                                    _maxSearchResultsPerPage = GetValueInt(doc, "/configuration/maxSearchResultsPerPage", 250);

                                    // The table is built separately and assigned in a single
                                    // reference store, so the lookup never sees a half-filled
                                    // table.
                                    var loadingDelays = new SortedList<int, int>();

                                    foreach (var delayObj in doc.SelectNodes("/configuration/asyncResources/loadingDelay"))
                                    {
                                        // SelectNodes yields XmlNode objects; the cast filters out
                                        // any node that is not an element.
                                        var delay = delayObj as XmlElement;
                                        if (delay != null)
                                        {
                                            int threshold, ms;
                                            // Both attributes must parse as integers; otherwise
                                            // the line is logged and skipped.
                                            if (int.TryParse(delay.GetAttribute("threshold"), out threshold) &&
                                                int.TryParse(delay.GetAttribute("delay"), out ms))
                                            {
                                                // A duplicate threshold replaces the earlier entry.
                                                loadingDelays[threshold] = ms;
                                                _log.DebugFormat("Adding threshold: {0}ms->delay {1}ms", threshold, ms);
                                            }
                                            else
                                            {
                                                _log.WarnFormat("Skipping badly formated threshold line: {0}", delay.OuterXml);
                                            }
                                        }
                                    }
                                    // Restores the zero-key guarantee that the lookup relies on.
                                    if (!loadingDelays.ContainsKey(0))
                                    {
                                        _log.Warn("loadingDelay config section doesn't contain default value!");
                                        loadingDelays.Add(0, 750);
                                    }
                                    _loadingDelays = loadingDelays;
                                }
                            }
                            finally
                            {
                                // Runs even if loading throws, so the lock state is back to reader
                                // before the outer release.
                                _lock.DowngradeFromWriterLock(ref cookie);
                            }
                        }
                        catch (ApplicationException)
                        {
                            _log.DebugFormat("Time out on accessing config file detected. Previous value will be returned.");
                        }
                    }
                }
                finally
                {
                    _lock.ReleaseReaderLock();
                }
            }
            catch (ApplicationException)
            {
                _log.DebugFormat("Time out on accessing config file detected. Previous value will be returned.");
            }
        }

        /// <summary>
        /// A missing node and text that does not parse are both handled alike: the default is
        /// returned and the same message is logged. For example, pollTime text "abc" yields 1500.
        /// </summary>
        private static int GetValueInt(XmlNode node, string selectNode, int defaultValue)
        {
            var xEventLogMaxAge = node.SelectSingleNode(selectNode);
            int year;
            if (null == xEventLogMaxAge || !int.TryParse(xEventLogMaxAge.InnerText, out year))
            {
                _log.DebugFormat("No element at {1} found in file {0}; defaulting to {2}.", InstanceConfigurationFile, selectNode, defaultValue);
                year = defaultValue;
            }
            return year;
        }

        /// <summary>
        /// A present node returns its InnerText as is, even when that text is empty; only a missing
        /// node gives the default.
        /// </summary>
        private static string GetValueString(XmlNode node, string selectNode, string defaultValue)
        {
            var xEventLogMaxAge = node.SelectSingleNode(selectNode);
            if (null == xEventLogMaxAge)
            {
                _log.DebugFormat("No element at {1} found in file {0}; defaulting to {2}.", InstanceConfigurationFile, selectNode, defaultValue);
                return defaultValue;
            }
            else
                return xEventLogMaxAge.InnerText;
        }

        /// <summary>
        /// bool.TryParse accepts only "true" or "false" in any letter case, with surrounding
        /// whitespace allowed, so text such as "1" or "yes" falls back to the default.
        /// </summary>
        private static bool GetValueBool(XmlNode node, string selectNode, bool defaultValue)
        {
            var xEventLogMaxAge = node.SelectSingleNode(selectNode);
            bool year;
            if (null == xEventLogMaxAge || !bool.TryParse(xEventLogMaxAge.InnerText, out year))
            {
                _log.DebugFormat("No element at {1} found in file {0}; defaulting to {2}.", InstanceConfigurationFile, selectNode, defaultValue);
                year = defaultValue;
            }
            return year;
        }
    }
}
