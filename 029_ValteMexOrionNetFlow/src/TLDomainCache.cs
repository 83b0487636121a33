/*
 * Keeps a list of top-level domain suffixes, each with a level number, loaded from a
 * comma-separated file. The file is reloaded only when its write time is newer than the last load.
 * TryFind looks up an exact suffix under the lock.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using System.IO;

namespace ValteMex.Orion.NetFlow
{
	internal class TLDomainCache : ITLDomainCache
	{
		private static readonly Log _log = new Log();
		private DateTime _tlDomainFileDatetime = DateTime.MinValue;
		private readonly object _tlDomainLock = new object();
		private static List<string> _tldcList = new List<string>();
		private static Dictionary<string, int> _tlDomainCList = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		public int TryFind(string str, out string tldStr, out int offset)
		{
			if (String.IsNullOrEmpty(str)) throw new ArgumentNullException("str");

			lock (_tlDomainLock)
			{
				// BinarySearch needs the list in case-insensitive ordinal order. Entries keep
				// their file order, so the file must already be sorted that way. A negative index
				// means the suffix was not found.
				int index = _tldcList.BinarySearch(str, StringComparer.OrdinalIgnoreCase);
				if (index >= 0)
				{
					tldStr = _tldcList[index];
					offset = _tlDomainCList[tldStr];
				}
				else
				{
					tldStr = String.Empty;
					offset = 0;
				}
				return index;
			}
		}

		/// <summary>
		/// Reload the TLD list file if it has changed since the last load.
		/// </summary>
		public void Refresh()
		{
			using (_log.Block("Refresh"))
			{
				String fileName = FileLocator.CheckFilePath(Settings.TLDomainFileName);
				if (File.GetLastWriteTime(fileName) > _tlDomainFileDatetime)
				{
					ReadTLDomainFile(fileName);
					_tlDomainFileDatetime = File.GetLastWriteTime(fileName);
				}
			}
		}

		private void ReadTLDomainFile(String fileName)
		{
			using (StreamReader tlf = new StreamReader(fileName))
			{
				List<string> tldcList = new List<string>();
				Dictionary<string, int> domainLevels = new Dictionary<string, int>();
				String line;
				while ((line = tlf.ReadLine()) != null)
				{
					// A line is used only if it has a comma after its first character and splits
					// into three fields; the third field is ignored. A duplicate domain makes Add
					// throw, and a level that is not a number makes the conversion throw.
					if (line.IndexOf(',') > 0)
					{
						String[] tlds = line.Split(new Char[] { ',' }, 3);
						if (tlds.Length == 3)
						{
							String domain = tlds[0].ToLower();
							int level = Convert.ToInt16(tlds[1]);
							tldcList.Add(domain);
							domainLevels.Add(domain, level);
						} 
					}
				}

				// The new collections are fully built before the swap, so a read that fails leaves
				// the previous list in use.
				lock (_tlDomainLock)
				{
					_tldcList.Clear();
					_tlDomainCList.Clear();
					_tldcList = tldcList;
					_tlDomainCList = domainLevels;
				}
			}
		}
	}
}
