/*
 * Runs a list of maintenance operations and reports each one to a progress output. Each operation
 * is named by a private method of this class and paired with its argument array.
 * PerformMaintenance finds each method by reflection and shows the messages of decorated methods.
 * It invokes the method unless a stop was requested, then moves the progress bar by an equal
 * share. Stopping and restarting the NetFlow service share one controller, so the restart in the
 * final block only acts if an earlier stop really stopped a running service. The stop event is
 * checked between operations, and also between files and indexes in the shrink and defragmentation
 * loops.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.DataBaseMaintenance;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Common;

namespace NetflowDatabaseMaintenance
{
  public class MaintenanceHelper
  {
    #region Members

    private static readonly Log _log = new Log();
    private readonly IOutputProgressInterface _output;
    private readonly IDictionary<string, object[]> _operationList;
    private readonly IButtonsInterface _buttons;
    private IHeaderInterface _header;
    private int _progressTick;
    /// <summary>
    /// Checked with a zero timeout to see whether another thread asked for a stop; _eventStopped is
    /// set in reply once the loop notices the request.
    /// </summary>
    private readonly ManualResetEvent _eventStop;
    private readonly ManualResetEvent _eventStopped;
    /// <summary>
    /// One controller serves the whole run because it remembers whether StopService stopped a
    /// running service, and that decides whether StartService restarts it.
    /// </summary>
    private readonly NetFlowServiceController sc = new NetFlowServiceController();
    private bool _canceled = false;

    #endregion

    #region Constructor

    public MaintenanceHelper(IOutputProgressInterface output, IDictionary<string, object[]> operationList, IButtonsInterface buttons, IHeaderInterface header, ManualResetEvent eventStopThread, ManualResetEvent eventThreadStopped)
    {
      _output = output;
      _operationList = operationList;
      _buttons = buttons;
      _header = header;
      _eventStop = eventStopThread;
      _eventStopped = eventThreadStopped;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// This method performs the maintenance operations
    /// </summary>
    public void PerformMaintenance()
    {
      // Needs at least one operation: an empty list throws DivideByZeroException here, before the
      // buttons are disabled. The division is integer, so 3 operations add 33 each and the bar
      // ends at 99.
      _progressTick = (100/_operationList.Count);

      _output.InitializeProgress(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_35);

      _canceled = false;
      _buttons.DisableButtons();

      try
      {
        Type helperType = GetType();

        // Each key must name a non-public instance method and each value is the argument array
        // passed to Invoke; operations run in the dictionary's enumeration order.
        foreach (KeyValuePair<string, object[]> pair in _operationList)
        {
          string errorWhileProcessing = GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_36;
          // The ManualResetEvent stays signaled, so every remaining iteration takes this branch
          // again: methods are no longer invoked, but their messages and a progress step with the
          // cancel text are still shown.
          if (_eventStop.WaitOne(0, true))
          {
            errorWhileProcessing = GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_37;
            _canceled = true;
            _eventStopped.Set();
            _log.Debug("Maintenance operations normally canceled!");
          }
          MethodInfo mi = helperType.GetMethod(pair.Key, BindingFlags.Instance | BindingFlags.NonPublic);

          bool success = false;
          if (mi != null)
          {
            try
            {
              object[] attributes = mi.GetCustomAttributes(typeof (CustomMethodAttribute), false);
              // Only undecorated methods count as success, which shows an empty message. Decorated
              // methods pass the success, cancel or error text (MM0_36, 37, 38) to UpdateProgress.
              if ((attributes == null) || attributes.Length == 0)
              {
                success = true;
              }
              else
              {
                foreach (Attribute a in attributes)
                {
                  _output.AppendProgress(((CustomMethodAttribute) a).MethodProgressMessage);
                }
              }
              if (!_canceled)
              {
                // Reflection wraps an exception thrown by the invoked method in
                // TargetInvocationException, which is why the log below records the inner
                // exception.
                mi.Invoke(this, pair.Value);
              }
            }
            catch (Exception ex)
            {
              _log.DebugFormat("Error occured on method invoking. Exception info:{0}{1}. InnerException: {2}", Environment.NewLine, ex.Message, ex.InnerException);
              errorWhileProcessing = GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_38;
            }
            finally
            {
              // Runs for every method that was found, including canceled and failed ones, so the
              // bar advances once per found operation.
              _output.UpdateProgress(_progressTick, success ? "" : errorWhileProcessing);
            }
          }
          else
          {
            // A name with no matching method is only logged, and the bar does not advance for it.
            _log.DebugFormat("Method {0} havn't found", pair.Key);
          }
        }
      }
      catch (ThreadAbortException ex)
      {
        // The runtime rethrows ThreadAbortException at the end of this catch, so the finally block
        // still runs but the completion message below does not.
        _log.DebugFormat("Maintenance operations abnormally aborted. Exception message: {0}", ex.Message);
      }
      catch (Exception ex)
      {
        _log.DebugFormat("Maintenance operations failed. Exception message: {0}", ex.Message);
      }
      finally
      {
        // Called directly rather than through reflection, so it runs even when the list has no
        // StartService entry and shows no progress message. It does nothing unless StopService
        // stopped the service.
        StartService();
        _buttons.EnableButtons();
      }

      _output.AppendProgress(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_39);
      _log.Debug("Maintenance operations Performed");
    }
    #endregion

    #region Private methods

    /// <summary>
    /// This method stops the NetFlowService
    /// </summary>
    [CustomMethod("NTADBMCODE_MM0_40")]
    private void StopService()
    {
      sc.ServiceStop();
    }


    /// <summary>
    /// This method starts the NetFlowService
    /// </summary>
    [CustomMethod("NTADBMCODE_MM0_41")]
    private void StartService()
    {
      sc.ServiceStart();
    }

    /// <summary>
    /// This method shrinks datafiles and logfiles
    /// </summary>
    [CustomMethod("NTADBMCODE_MM0_42")]
    private void ShrinkDatabase(ShrinkLevel shrinkLevel)
    {
      StringBuilder sb = new StringBuilder();

      // shrink logfiles
      if (shrinkLevel == ShrinkLevel.Quick || shrinkLevel == ShrinkLevel.Full)
      {
        sb.Append("\r\nSELECT rtrim(ltrim(name)) AS Name, rtrim(ltrim(filename)) as Filename\r\n FROM sysfiles\r\n WHERE PATINDEX('%[_]log%',name)>0");
      }

      // shrink data files
      if (shrinkLevel == ShrinkLevel.Full)
      {
        sb.Append("\r\nUNION ALL\r\nSELECT rtrim(ltrim(name)) AS Name, rtrim(ltrim(filename)) as Filename\r\n FROM sysfiles\r\n WHERE PATINDEX('%[_]log%',name)=0");
      }
      using (SqlCommand cmd = SqlHelper.GetTextCommand(sb.ToString()))
      {
        using (var reader = (SqlDataReader)SqlHelper.ExecuteReader(cmd))
        {
          if (!reader.HasRows)
            return;

          while (reader.Read())
          {
            // get name of actual file
            string file = DatabaseFunctions.GetString(reader, "Name").Trim();

            // A progress value of 0 changes only the text; the bar moves once for the whole
            // shrink, back in PerformMaintenance.
            _output.UpdateProgress(0, string.Format(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_43, file));
            // Checked per file, so a stop request skips the remaining files while the reader is
            // still read to the end and each skip is logged.
            if (!_eventStop.WaitOne(0, true)) // thread wasn't stopped
            {
              NetflowDataBaseMaintenance.ShrinkDatabaseFile(file);
            }
            else // thread canceled ... skip this file
            {
              _log.InfoFormat("Canceled operation on filegroup {0}", file);
            }
          }
        }
      }
    }

    /// <summary>
    /// This method does cleanup of expired flows
    /// </summary>
    [CustomMethod("NTADBMCODE_MM0_44")]
    private void FlowsCleanUp(int minutesBeforeBailout)
    {
      NetflowDataBaseMaintenance.DeleteExpired(minutesBeforeBailout);
    }

    /// <summary>
    /// This method does defragmentation of selected indexes
    /// </summary>
    [CustomMethod("NTADBMCODE_MM0_45")]
    private void IndexDefrag(float defragValue)
    {
      // Each row read back carries ObjectName, IndexName, ObjectId and IndexId and stands for one
      // index handed to DefragTableIndexes.
      const string sql = "EXEC dbo.swsp_NetFlowTableListIndexDefragmentation @maxfrag";
      using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
      {
        cmd.Parameters.Add("@maxfrag", SqlDbType.Float).Value = defragValue;

        _output.UpdateProgress(0, GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_46);

        using (var reader = (SqlDataReader)SqlHelper.ExecuteReader(cmd))
        {
          if (!reader.HasRows)
            return;
          while (reader.Read())
          {
            string objectName = DatabaseFunctions.GetString(reader, "ObjectName").Trim();
            string indexName = DatabaseFunctions.GetString(reader, "IndexName").Trim();

            _output.UpdateProgress(0, string.Format(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_47, objectName, indexName));
            // As in ShrinkDatabase, a stop request skips the remaining indexes, but each one is
            // still read and logged.
            if (!_eventStop.WaitOne(0, true)) // thread wasn't stopped
            {
              NetflowDataBaseMaintenance.DefragTableIndexes(DatabaseFunctions.GetInt32(reader, "ObjectId"), DatabaseFunctions.GetInt32(reader, "IndexId"));
            }
            else // thread canceled ... skip this index
            {
              _log.InfoFormat("Canceled operation on table {0}, index {1}", objectName, indexName);
            }
          }
        }
      }
    }
    #endregion
  }
}
