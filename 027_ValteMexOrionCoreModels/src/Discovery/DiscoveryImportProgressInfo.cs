/*
 * Carries the state of a discovery import for reporting: a finished flag, overall and phase
 * progress, the phase name and the accumulated log. The log lives in a StringBuilder that is
 * excluded from serialization and travels as the NewLogText string instead.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace ValteMex.Orion.Core.Models.Discovery
{
	[Serializable]
	[DataContractAttribute(Name = "DiscoveryImportProgressInfo", Namespace = "http://schemas.example/2008/Orion")]
	public class DiscoveryImportProgressInfo
	{
		/// <summary>
		/// Creates empty instance
		/// </summary>
		public DiscoveryImportProgressInfo()
		{
			this.Finished = false;
			this.OverallProgress = 0;
			this.PhaseProgress = 0;
			this.PhaseName = String.Empty;

			this.LogBuilder = new StringBuilder();
		}

		/// <summary>
		/// Creates a new copy of the given progress info
		/// </summary>
		/// <param name="source"></param>
		public DiscoveryImportProgressInfo(DiscoveryImportProgressInfo source)
		{
			this.Finished = source.Finished;
			this.OverallProgress = source.OverallProgress;
			this.PhaseProgress = source.PhaseProgress;
			this.PhaseName = source.PhaseName;
			// The log is copied into a fresh builder, so appending to the copy does not change the
			// source.
			this.LogBuilder = new StringBuilder(source.LogBuilder.ToString());
		}

		[DataMemberAttribute]
		public bool Finished { get; set; }

		[DataMemberAttribute]
		public double OverallProgress { get; set; }

		[DataMemberAttribute]
		public double PhaseProgress { get; set; }

		[DataMemberAttribute]
		public string PhaseName { get; set; }

		[DataMemberAttribute]
		public string NewLogText
		{
			get { return this.LogBuilder.ToString(); }
			// Setting replaces the builder rather than appending to it, which is how deserialized
			// text becomes the log. Any earlier reference to LogBuilder stops tracking this
			// object.
			set { this.LogBuilder = new StringBuilder(value); }
		}

		[IgnoreDataMember]
		public StringBuilder LogBuilder { get; private set; }
	}
}
