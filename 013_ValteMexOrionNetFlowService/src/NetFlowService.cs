/*
 * Hosts the NetFlow receiver either as a Windows service or, when started with one /noservice or
 * -noservice argument, as a console program. Both paths call AppContext.Initialize to start and
 * AppContext.Stop followed by Scheduler.Instance.End to stop. Console mode does this around a wait
 * for a key press, while service mode does it in OnStart and OnStop. Main sets the thread name, UI
 * culture and log configuration before either path runs.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;

using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow.Service
{

    public class NetFlowService : ServiceBase
    {
        private static readonly Log log = new Log();
        public bool isConsoleMode;
        private IContainer components;

        /// <summary>
        /// InitializeComponent runs first and sets CanPauseAndContinue to true, and the assignment
        /// below then overrides it to false, so moving the call after that assignment would turn
        /// pause and continue back on.
        /// </summary>
        public NetFlowService(bool isRunningInConsole)
        {
            InitializeComponent();

            CanPauseAndContinue = false;
            isConsoleMode = isRunningInConsole;
        }

        public void RunInConsole()
        {
            SafeNativeMethods.AllocConsole();

            try
            {
                log.Info("Console mode starting up");

                AppContext.Initialize();

                Console.WriteLine("ValteMex NetFlow Receiver Service");
                Console.WriteLine("(running in command-line mode)");
                Console.WriteLine();
                Console.WriteLine("Press any key to terminate the application");
                Console.ReadKey();
            }
            catch (Exception e)
            {
                log.Error("Error while starting service.", e);

                Console.WriteLine("Error during initialize: {0}\n{1}", e.Message, e.StackTrace);
                Console.WriteLine("Press any key to terminate the application");
                Console.ReadKey();
            }
            finally
            {
                // Runs whether initialization succeeded or threw, so Stop and End are also called
                // after a partial Initialize.
                AppContext.Stop();
                Scheduler.Instance.End();

                log.Info("Console mode shutting down");
            }
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

                AppContext.Initialize();
            }
            catch (Exception e)
            {
                log.Error("Error while starting service.", e);
                // Rethrowing lets ServiceBase treat the start as failed instead of reporting the
                // service as running.
                throw;
            }

        }

        protected override void OnStop()
        {
            try
            {
                LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);
                // Asks the service control manager for 5000 ms more before it treats the stop as
                // hung.
                RequestAdditionalTime(5000);
                AppContext.Stop();
                Scheduler.Instance.End();
            }
            catch (Exception ex)
            {
                // Logging is wrapped again so that a failure inside the logger cannot escape
                // OnStop.
                try
                {
                    log.Error("Error while stopping service: " + ex.Message);
                }
                catch{}
            }
            // ExitCode is set to 0 even when stopping threw, since that error is only logged.
            ExitCode = 0;
        }

        protected override void OnShutdown()
        {
            // Reached on system shutdown because InitializeComponent sets CanShutdown to true.
            OnStop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            CanPauseAndContinue = true;
            CanShutdown = true;
            CanHandleSessionChangeEvent = false;
            ServiceName = "ValteMexNetFlowService";
        }
    }

    static class Program
    {
        [MTAThread]
        static void Main(string[] args)
        {
            Thread.CurrentThread.Name = "Main";
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

            Log.Configure("ValteMex.log4net");

            bool consoleMode = false;

            if (args.Length == 1)
            {
                // Only a single argument starting with / or - is checked. For example "-NoService"
                // becomes "noservice" after the prefix is dropped and the text is lowercased,
                // which selects console mode, while any other argument count runs as a service.
                if (args[0][0] == '/' || args[0][0] == '-')
                {
                    consoleMode = (args[0].Substring(1).ToLower() == "noservice"); 
                }
            }

            if (consoleMode)
            {
                var svc = new NetFlowService(true);
                svc.RunInConsole();
            }
            else
            {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[]
			    {
				    new NetFlowService(false)
                };
                // Hands the service to the service control manager, and this call does not return
                // until the service stops.
                ServiceBase.Run(ServicesToRun);
            }
        }
    }
}
