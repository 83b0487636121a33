/*
 * Stores SNMP job results as XML files in a shared folder under the all-users profile and reads
 * them back. Serialize writes one file per call, named by the job GUID with an optional
 * retrieval-time prefix. GetFileList returns the folder's files in name order. Deserialize
 * restores a result and takes the GUID from the file name, because the XML does not carry it.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ValteMex.Logging;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.Cbqos
{
	internal class SnmpJobResultsFileSerializer : ISnmpJobResultsFileSerializer
	{
		private static readonly Log Log = new Log();
		private readonly string _path;
		private readonly XmlSerializer _serializer;

		public SnmpJobResultsFileSerializer()
		{
			string allUsersProfile = Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
			// The folder is fixed at construction, and Serialize creates it the first time it is
			// needed.
			_path = Path.Combine(allUsersProfile, @"Application Data\ValteMex\NTAJobEngineResults\");

			_serializer = new XmlSerializer(typeof(SnmpJobResults));
		}

		/// <summary>
		/// Generate filename for cached SnmpResult
		/// </summary>
		/// <param name="dateTime">DateTime of contained jobResults</param>
		/// <param name="jobGuid">Guid for the job</param>
		/// <returns>filename for cached SnmpResult</returns>
		private string GetFileName(DateTime dateTime, Guid jobGuid, bool withTimeStamp)
		{
			string filename;
			if (withTimeStamp)
			{
				// The sortable "s" format contains colons, which file names cannot hold, so they
				// become hyphens. The underscore that joins the time and the GUID is what
				// Deserialize splits on.
				filename = String.Format(@"{0}_{1}", dateTime.ToString("s").Replace(':', '-'), jobGuid);
			}
			else
			{
				filename = String.Format(@"{0}", jobGuid);
			}
			return filename;
		}

		public void Serialize(SnmpJobResults jobResults, Guid jobGuid, bool withTimeStamp)
		{
			if (jobResults == null)
			{
				//nothing to serialize
				return;
			}

			if (!Directory.Exists(_path))
			{
				Directory.CreateDirectory(_path);
			}

			string filename = GetFileName(jobResults.RetrieveTime, jobGuid, withTimeStamp);
			filename = Path.Combine(_path, filename);

			// FileMode.Create overwrites an existing file, so results saved without a timestamp
			// replace the job's previous file.
			using (Stream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
			{
				_serializer.Serialize(stream, jobResults);
			}
		}

		public string[] GetFileList()
		{
			string[] fileList = Directory.GetFiles(_path);
			// Timestamped names begin with the sortable time, so for those files name order is
			// also retrieval order.
			Array.Sort(fileList);
			return fileList;
		}

		public bool Deserialize(string filename, out SnmpJobResults jobResults, out Guid jobGuid)
		{
			if (!File.Exists(filename))
			{
				jobResults = null;
				jobGuid = Guid.Empty; 
				return false;
			}

			try
			{
				using (Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					jobResults = (SnmpJobResults)_serializer.Deserialize(stream);
					string[] filenameParts = Path.GetFileName(filename).Split(new[] { '_' }, 2); //restore jobGuid from the filename (missing in the file content)
					// A GUID string contains no underscore. Two parts therefore mean a timestamp
					// prefix, and one part means a bare GUID. A part that does not parse as a GUID
					// throws and ends in the catch below.
					if (filenameParts.Length == 2)
					{
						jobGuid = new Guid(filenameParts[1]);
					}
					else if (filenameParts.Length == 1)
					{
						jobGuid = new Guid(filenameParts[0]);
					}
					else
					{
						jobGuid = Guid.Empty;
					}
					return true;
				}
			}
			catch (Exception ex)
			{
				Log.WarnFormat("Failed deserializing results from file \"{0}\", {1}", filename, ex);
				jobResults = null;
				jobGuid = Guid.Empty;
				return false;
			}
		}
	}
}
