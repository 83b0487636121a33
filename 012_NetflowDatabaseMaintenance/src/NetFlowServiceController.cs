/*
 * Stops and restarts the Windows service named NetFlowService on the local machine and remembers
 * whether a restart is owed. ServiceStop sets that flag only when it has to stop a service that
 * was neither stopped nor stopping. ServiceStart does nothing unless the flag is set, so a service
 * that was already stopped stays stopped. Both methods wait for the target status with no timeout,
 * log any failure and return false instead of throwing.
 */
using System;
using System.ServiceProcess;
using ValteMex.Logging;
using ValteMex.Netflow.Strings;

namespace NetflowDatabaseMaintenance
{
  class NetFlowServiceController
  {
    private static readonly Log _log = new Log();
    private readonly ServiceController _sc;
    private bool _startServiceNeeded;
    private const string _netflowService = "NetFlowService";

    public NetFlowServiceController()
    {
      if (Environment.MachineName != "")
      {
        _sc = new ServiceController(_netflowService, Environment.MachineName);
      }
      else
      {
        _sc = new ServiceController(_netflowService);
      }
    }

    public bool ServiceStop()
    {
      _log.Info("Stopping service...");

      // Cleared first so that a flag left by an earlier stop cannot cause a restart of a service
      // this call did not stop.
      _startServiceNeeded = false;

      try
      {
        switch (_sc.Status)
        {
          case ServiceControllerStatus.StopPending:
            _sc.WaitForStatus(ServiceControllerStatus.Stopped);
            break;
          case ServiceControllerStatus.Stopped:
            break;
          default:
            // The exception thrown here is caught below, so a service that cannot be stopped makes
            // this method return false.
            if (!_sc.CanStop)
              throw new Exception(string.Format("Cannot stop {0} service", _netflowService));
            _sc.Stop();
            _sc.WaitForStatus(ServiceControllerStatus.Stopped);
            _startServiceNeeded = true;
            break;
        }
      }
      catch
      {
        _log.Error("Error occured on service stop");
        return false;
      }

      return true;
    }

    public bool ServiceStart()
    {
      if (!_startServiceNeeded)
        return true;

      _log.Info("Starting service...");
      
      try
      {
        switch (_sc.Status)
        {
          case ServiceControllerStatus.Stopped:
            _sc.Start();
            _sc.WaitForStatus(ServiceControllerStatus.Running);
            break;
          case ServiceControllerStatus.StopPending:
            _sc.WaitForStatus(ServiceControllerStatus.Stopped);
            _sc.Start();
            _sc.WaitForStatus(ServiceControllerStatus.Running);
            break;
          case ServiceControllerStatus.StartPending:
            _sc.WaitForStatus(ServiceControllerStatus.Running);
            break;
          case ServiceControllerStatus.Running:
            break;
          // Any other status gets a start request, followed by a wait for Running.
          default:
            _sc.Start();
            _sc.WaitForStatus(ServiceControllerStatus.Running);
            break;
        }
      }
      catch
      {
        _log.Error("Error occured on service start");
        return false;
      }

      return true;
    }
  }
}
