/*
 * Entry point that configures logging, runs JobEngineJobsRemover.RemoveJobs once, and logs any
 * exception that escapes it.
 */
using System;
using ApplicationException = System.ApplicationException;
using Log = ValteMex.Logging.Log;

namespace RemoveJobEngineJobs
{
	class Program
	{
		private static readonly Log Log = new Log();

		static void Main(string[] args)
		{
            ValteMex.Logging.Log.Configure(string.Empty);
            Log.Info("Removing all poll jobs from JobEngine...");

            // The finally block writes the closing message whether removal succeeded or failed.
            try
            {
                var jobRemover = new JobEngineJobsRemover();
                jobRemover.RemoveJobs();
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Job removal failed! {0}", ex);
            }
            finally
            {
                Log.Info("Job removal finished.");
            }
		}
	}
}
