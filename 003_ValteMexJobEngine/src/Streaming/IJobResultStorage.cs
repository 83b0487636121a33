/*
 * Gives a job named streams to write its output into.
 */
using System.IO;

namespace ValteMex.JobEngine.Streaming
{
	public interface IJobResultStorage
	{
		Stream CreateStream(string streamName);
	}
}
