/*
 * Deletes the NTA jobs plugin file and clears SNMP and CBQoS poll jobs from the Job Engine
 * services. RemoveJobs first deletes the plugin, then clears V1 jobs on a main engine only, then
 * clears V2 jobs. Most steps catch and log their own errors, so later steps still run.
 * StartService is the shared helper that brings each service to Running before any job work.
 */
using System;
using System.IO;
using System.ServiceProcess;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Common.Licensing;
using ValteMex.Orion.NetFlow;
using ValteMex.Orion.NetFlow.Cbqos;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.NetFlow.JobEngineSupport;
using ValteMex.Orion.NetFlow.SNMP;
using Log = ValteMex.Logging.Log;

namespace RemoveJobEngineJobs
{
	class JobEngineJobsRemover
	{
		private static readonly Log log = new Log();
		/// <summary>
		/// The installation type is read once, when the remover is built. RemoveJobs uses the
		/// helper to decide whether to touch V1 jobs, and it is passed on to both job removers.
		/// </summary>
		private readonly EngineHelper engineHelper = new EngineHelper(LicenseHelper.OrionInstallationType == InstallTypes.MainEngine);

		private const string JobSchedulerV1ServiceName = "SWJobSchedulerSvc";
		private const string JobEngineV1ServiceName = "SWJobEngineSvc";
		private const string JobEngineV2Service = "SWJobEngineSvc2";
		private const string NTAJobsPluginName = "ValteMex.NTA.Jobs.plugin";
	
		public void RemoveJobs()
		{
			log.InfoFormat("Remove poll jobs and plugin file.");

			try
			{
				// This runs before any service is started, and only the exception message is
				// logged.
				RemoveJobEngineV1Plugin();
			}
			catch (Exception exc)
			{
				log.ErrorFormat("Error while removing NTA jobs plugin file. {0}", exc.Message);
			}

			// V1 jobs are cleared only on the main engine, while V2 jobs are cleared on every
			// installation type.
			if (engineHelper.IsThisMainEngine)
			{
				// Removal runs only when both V1 services reach Running. A start failure or
				// timeout makes the check return false and skips it.
				if (CheckJobEngineV1Services())
					RemoveJobEngineV1PollJobs();
			}
			else
			{
				log.Info("This is an additional poller, skipping removing jobs from Job Engine V1");
			}

			if (CheckJobEngineV2Service())
			{
				RemoveJobEngineV2PollJobs();
			}
		}

		private void RemoveJobEngineV2PollJobs()
		{
			using (ServiceController jobEngineV2ServiceController = new ServiceController(JobEngineV2Service))
			{
				ServiceContainer container = null;

				// The check has already started the service, so this call normally does nothing.
				// It is outside any try, so a failure here leaves RemoveJobs and is logged in
				// Main.
				StartService(jobEngineV2ServiceController);
			
				log.Info("Removing SNMP poll jobs from Job Engine V2.");
				// If building the container fails, the error is logged and the removers below
				// still run.
				try
				{
					container = new ServiceContainer();
					// The only difference from the V1 path is which scheduler factory is
					// registered. Both paths pass the container to the same SNMP and CBQoS
					// removers.
					container.AddService<IJobSchedulerFactory>(typeof(JEv2JobSchedulerFactory));
					container.Initialize();
				}
				catch (Exception exc)
				{
					log.ErrorFormat("Error while initializing service container. {0}", exc.Message);
				}

				try
				{
					SnmpPollJobsRemover.RemoveAllPollJobs(container, engineHelper);
				}
				catch (Exception exc)
				{
					log.ErrorFormat("Error while removing SNMP poll jobs from Job Engine V2. {0}", exc.Message);
				}

				log.Info("Removing CBQoS poll jobs from Job Engine V2.");
				// Each remover has its own try block, so a failure clearing SNMP jobs does not
				// stop CBQoS jobs from being cleared.
				try
				{
					CbqosPollJobsRemover.RemoveAllPollJobs(container, engineHelper);
				}
				catch (Exception exc)
				{
					log.ErrorFormat("Error while removing CBQoS poll jobs from Job Engine V2. {0}", exc.Message);
				}
			}
		}

		private void RemoveJobEngineV1PollJobs()
		{
			using (ServiceController jobSchedulerV1Sc = new ServiceController(JobSchedulerV1ServiceName))
			using (ServiceController jobEngineV1Sc = new ServiceController(JobEngineV1ServiceName))
			{
				ServiceContainer container = null;

				StartService(jobSchedulerV1Sc);
				StartService(jobEngineV1Sc);
			
				log.Info("Removing SNMP poll jobs from Job Engine V1.");
				try
				{
					container = new ServiceContainer();
					container.AddService<IJobSchedulerFactory>(typeof(JEv1JobSchedulerFactory));
					container.Initialize();
				}
				catch (Exception exc)
				{
					log.ErrorFormat("Error while initializing service container. {0}", exc.Message);
				}

				try
				{
					SnmpPollJobsRemover.RemoveAllPollJobs(container, engineHelper);
				}
				catch (Exception exc)
				{
					log.ErrorFormat("Error while removing SNMP poll jobs from Job Engine V1. {0}", exc.Message);
				}

				log.Info("Removing CBQoS poll jobs from Job Engine V1.");
				try
				{
					CbqosPollJobsRemover.RemoveAllPollJobs(container, engineHelper);
				}
				catch (Exception exc)
				{
					log.ErrorFormat("Error while removing CBQoS poll jobs from Job Engine V1. {0}", exc.Message);
				}
			}
		}

		private void RemoveJobEngineV1Plugin()
		{
			// For example, with CommonProgramFiles at C:\Program Files\Common Files and the
			// service executable present, this yields C:\Program Files\Common
			// Files\Valtemex\JobEngine\plugins\ValteMex.NTA.Jobs.plugin.
			string pluginPath = Path.Combine(GetJobEnginePluginsPath(), NTAJobsPluginName);
			if (File.Exists(pluginPath))
			{
				log.InfoFormat("Deleting NTA jobs plugin file...");
				// DeleteFile reports failure through its return value instead of throwing, so a
				// locked file is only logged.
				DeleteFile(pluginPath);
			}
			else
			{
				log.InfoFormat("NTA jobs plugin file [path: {0}] does not exist.", pluginPath);
			}
		}

		private bool CheckJobEngineV1Services()
		{
			try
			{
				// Each controller is disposed right after its start. If the scheduler fails, the
				// engine start is never tried.
				using (ServiceController sc = new ServiceController(JobSchedulerV1ServiceName))
				{
					StartService(sc);
				}
				using (ServiceController sc = new ServiceController(JobEngineV1ServiceName))
				{
					StartService(sc);
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Error while starting Job Engine V1 services. {0}", ex);
				return false;
			}

			log.Debug("Job Engine V1 service started.");
			return true;
		}

		private bool CheckJobEngineV2Service()
		{
			try
			{
				using (ServiceController sc = new ServiceController(JobEngineV2Service))
				{
					StartService(sc);
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Error while starting Job Engine V2 services. {0}", ex);
				return false;
			}

			log.Debug("Job Engine V2 service started.");
			return true;
		}

		/// <summary>
		/// The service is started only when it is not already Running, and the call then blocks up
		/// to 60 seconds waiting for Running. A timeout is logged and rethrown, other Start errors
		/// propagate unlogged, and a null controller throws ArgumentNullException.
		/// </summary>
		private void StartService(ServiceController sc)
		{
			if (sc == null)
				throw new ArgumentNullException("sc");

			if (sc.Status != ServiceControllerStatus.Running)
			{
				log.DebugFormat("Starting service {0}", sc.ServiceName);
				sc.Start();
				try
				{
					sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
				}
				catch (System.ServiceProcess.TimeoutException)
				{
					log.ErrorFormat("Failed to start service {0} - timeout.", sc.ServiceName);
					throw;
				}
			}
		}
	
		private bool DeleteFile(string filename)
		{
			log.InfoFormat("Deleting file  {0}", filename);
			try
			{
				// Resetting the attributes to Normal clears ReadOnly, which would otherwise make
				// File.Delete fail.
				File.SetAttributes(filename, FileAttributes.Normal);
				File.Delete(filename);
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Can't remove file ... {0} ... {1}", filename, ex.Message);
				return false;
			}
			return true;
		}

		private bool IsMainEngine()
		{
			return LicenseHelper.OrionInstallationType == InstallTypes.MainEngine;
		}

		private string GetJobEnginePluginsPath()
		{
			string jepath = GetJobEnginePath();
			string result = Path.Combine(jepath, "plugins");
			return result;
		}

		/// <summary>
		/// Looks under CommonProgramFiles first and then CommonProgramFiles(x86), and accepts a
		/// folder only if SWJobEngineSvc.exe exists there. Throws when neither location has it; in
		/// RemoveJobs that exception is logged and the job cleanup still runs.
		/// </summary>
		private string GetJobEnginePath()
		{
			const string relJobEnginePath = @"Valtemex\JobEngine";
			const string serviceFilename = "SWJobEngineSvc.exe";

			string basePath = Environment.GetEnvironmentVariable("CommonProgramFiles");

			string jepath = null;

			if (!string.IsNullOrEmpty(basePath))
			{
				jepath = Path.Combine(basePath, relJobEnginePath);
				string servicePath = Path.Combine(jepath, serviceFilename);
				if (File.Exists(servicePath))
				{
					return jepath;
				}
			}

			// try Program files (x86)
			basePath = Environment.GetEnvironmentVariable("CommonProgramFiles(x86)");
			if (!string.IsNullOrEmpty(basePath))
			{
				jepath = Path.Combine(basePath, relJobEnginePath);
				string servicePath = Path.Combine(jepath, serviceFilename);
				if (File.Exists(servicePath))
				{
					return jepath;
				}
			}

			throw new ApplicationException("Unable to determine Job Engine V1 location");
		}
	}
}
