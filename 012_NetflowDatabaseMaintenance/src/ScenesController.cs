namespace NetflowDatabaseMaintenance
{
	using System;
	using System.Collections.Generic;
	using System.Data.SqlClient;
	using System.Text;
	using System.Threading;
	using System.Windows.Forms;

	using NetflowDatabaseMaintenance.Scenes;

	using ValteMex.Logging;
	using ValteMex.Netflow.Common;
	using ValteMex.Netflow.Strings;
	using ValteMex.Orion.Common;

	/// <summary>Controls the maintenance operations and the state of the <see cref="Form"/>.</summary>
	public class ScenesController : IScenesController
	{
		#region Static Fields

		/// <summary>Instance of logger to store info about the app executtion.</summary>
		private static readonly Log _log = new Log();

		#endregion



		#region Readonly & Static Fields

		/// <summary>
		/// List of <c>IMaintenanceScene</c> which will be displayed to user.
		/// </summary>
		private readonly IList<IMaintenanceScene> _scenes = new List<IMaintenanceScene>();

		#endregion


		#region Fields

		/// <summary>Number of current scene in displayed scenes list.</summary>
		private int _currentSceneNumber;

		/// <summary>
		/// Thread which will execute maintenance operations.
		/// </summary>
		private Thread _worker;

		/// <summary>
		/// Object which indicate if the thread must be stopped each iteration of maintenance operation.
		/// </summary>
		private ManualResetEvent _eventStopThread;

		/// <summary>
		/// Object which indicate that thread is stopped after user send the order except abort all operations.
		/// </summary>
		private ManualResetEvent _eventThreadStopped;

		#endregion

		#region Constructors and Destructors

		/// <summary>Initializes a new instance of the <see cref="ScenesController"/> class.</summary>
		internal ScenesController()
		{
			Initialize();
			// Initialize never changes the index, so after this line the wizard always starts at
			// the first scene.
			_currentSceneNumber = 0;
		}

		#endregion

		#region Properties

		/// <summary>Gets CurrentScene.</summary>
		/// <value>The current scene.</value>
		public IMaintenanceScene CurrentScene
		{
			get
			{
				// Throws if the list is empty; Initialize always adds four scenes first.
				return _scenes[_currentSceneNumber];
			}
		}

		/// <summary>Gets a value indicating whether DoingSomething.</summary>
		/// <value>True while the maintenance thread is running.</value>
		public bool DoingSomething
		{
			get
			{
				return _worker != null && _worker.IsAlive;
			}
		}

		#endregion


		#region Methods

		/// <summary>The add operation from scene.</summary>
		/// <param name="sourceList">The source list.</param>
		/// <param name="destList">The dest list.</param>
		private static void AddOperationFromScene(
			IEnumerable<KeyValuePair<string, object[]>> sourceList, ref IDictionary<string, object[]> destList)
		{
			foreach (var operation in sourceList)
			{
				// Keeps the first entry for a key; a later duplicate is dropped instead of
				// throwing from Add.
				if (!destList.ContainsKey(operation.Key))
				{
					destList.Add(operation);
				}
			}
		}

		/// <summary>The perform operations if needed.</summary>
		/// <param name="footer">
		/// The footer.
		/// </param>
		/// <param name="headerControl">
		/// The header Control.
		/// </param>
		public void PerformOperationsIfNeeded(IButtonsInterface footer, IHeaderInterface headerControl)
		{
			if (CurrentScene.Type == MaintenanceSceneType.MaintenanceProgress)
			{
				int index = _currentSceneNumber - 1;
				IDictionary<string, object[]> nextOperationList = new Dictionary<string, object[]>();

				// Walks backward from the progress scene and stops at any earlier progress scene,
				// so only the operations chosen since the last run are collected.
				while (index >= 0 && !(_scenes[index] is IOutputProgressInterface))
				{
					if (_scenes[index] is IOperationListProvider)
					{
						// Scenes nearer the progress scene are read first and duplicate keys are
						// skipped, so when two scenes name the same procedure, the later scene's
						// parameters are kept.
						AddOperationFromScene(((IOperationListProvider)_scenes[index]).GetOperationsList(), ref nextOperationList);
					}

					index--;
				}

				// Both events must be cleared before the helper gets them, or a stop left from an
				// earlier run would end the new run at once.
				_eventStopThread.Reset();
				_eventThreadStopped.Reset();

				_log.Debug("Maintenance Started");
				var maintenanceHelper = new MaintenanceHelper(
					(IOutputProgressInterface)CurrentScene,
					nextOperationList,
					footer,
					headerControl,
					_eventStopThread,
					_eventThreadStopped);

				_worker = new Thread(maintenanceHelper.PerformMaintenance);
				// The culture must be set before Start so that text produced on the worker thread
				// uses the configured language.
				LocaleHelper.UseUICultureFromConfiguration(_worker);
				// A background thread does not keep the process alive if the form closes during
				// maintenance.
				_worker.IsBackground = true;
				_worker.Start();
			}
		}

		/// <summary>The send message to abort.</summary>
		public void SendMessageToAbort()
		{
			if (_worker != null && _worker.IsAlive)
			{
				// A zero timeout only checks the state: if a stop was already asked for, the user
				// is told so and no second request is sent.
				if (_eventStopThread.WaitOne(0, true))
				{
					MessageBox.Show(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_48);
					return;
				}

				var result = MessageBox.Show(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_49, string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (result == DialogResult.No)
				{
					return;
				}

				// Only asks the worker to stop; the worker checks this event between operations,
				// so the work in progress is not cut off.
				_eventStopThread.Set();
				while (_worker.IsAlive)
				{
					// Waits at most 100 ms on the stop signal, then pumps UI messages so the form
					// keeps repainting and any work the thread sends back to the UI thread can
					// run; a plain blocking wait here could hang the wizard.
					if (WaitHandle.WaitAll(new WaitHandle[] {_eventThreadStopped}, 100, true))
					{
						// Returns as soon as the worker signals it stopped, even if the thread has
						// not exited yet.
						return;
					}
					Application.DoEvents();
				}
			}
		}

		/// <summary>The initialize.</summary>
		internal void Initialize()
		{
			// The order here sets the page order, and the progress scene must come after the
			// options scene so its operations are collected.
			AddMaintenanceScene(GetSatartUpScene());
			AddMaintenanceScene(new MaintenanceOptionsScene());
			AddMaintenanceScene(new MaintenanceProgressScene());
			AddMaintenanceScene(new FinalScene());
			_log.InfoFormat("Initialized {0} scenes", _scenes.Count);

			_eventStopThread = new ManualResetEvent(false);
			_eventThreadStopped = new ManualResetEvent(false);
		}

		/// <summary>
		/// The get satart up scene.
		/// </summary>
		/// <returns>
		/// The <see cref="StartupScene"/>.
		/// </returns>
		private static StartupScene GetSatartUpScene()
		{
			var startUpScene = new StartupScene();

			_log.Debug("Trying to get connection string info...");
			SqlConnectionStringBuilder orionDbConnectionStringBuilder = null;

			try
			{
				// If the connection string cannot be read or parsed, the startup scene simply
				// shows no connection details and the wizard still opens.
				orionDbConnectionStringBuilder = new SqlConnectionStringBuilder(OrionConfiguration.ConnectionString);

				var tmpStringBuilder = new StringBuilder(Environment.NewLine);
				tmpStringBuilder.Append(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_50);
				tmpStringBuilder.AppendLine().AppendLine();
				tmpStringBuilder.AppendFormat(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_51, orionDbConnectionStringBuilder.DataSource, "\t");
				tmpStringBuilder.AppendLine();
				tmpStringBuilder.AppendFormat(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_52, orionDbConnectionStringBuilder.InitialCatalog, "\t");
				tmpStringBuilder.AppendLine();
				tmpStringBuilder.AppendFormat(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_53, orionDbConnectionStringBuilder.UserID, "\t");
				startUpScene.AddInfo(tmpStringBuilder.ToString());
			}
			catch (Exception ex)
			{
				_log.DebugFormat("Error has occured on getting connection info...{0}. Exception message text:{0}{1}", Environment.NewLine, ex.Message);
			}

			// Stays null when the builder could not be created, and nothing is logged then.
			if (orionDbConnectionStringBuilder != null)
			{
				_log.DebugFormat(
					"Recieved info: SQL server :{0}    Database name :{1}   Database account :{2}",
					orionDbConnectionStringBuilder.DataSource,
					orionDbConnectionStringBuilder.InitialCatalog,
					orionDbConnectionStringBuilder.UserID);
			}

			return startUpScene;
		}

		/// <summary>The add maintenance scene.</summary>
		/// <param name="scene">The scene.</param>
		private void AddMaintenanceScene(IMaintenanceScene scene)
		{
			_scenes.Add(scene);
		}

		#endregion

		#region Implemented Interfaces

		#region IScenesController

		/// <summary>Gets the previous scene.</summary>
		/// <returns>The <see cref="IMaintenanceScene"/>.</returns>
		/// <exception cref="OverflowException">Throws exception when there is not any scenes in list.</exception>
		public IMaintenanceScene GetPreviousScene()
		{
			// Index 0 is the first scene, so going back from it throws rather than moving to -1.
			if (_currentSceneNumber == 0 || _scenes.Count == 0)
			{
				throw new OverflowException(string.Empty);
			}

			_currentSceneNumber--;
			return _scenes[_currentSceneNumber];
		}

		/// <summary>Gets the next scene.</summary>
		/// <returns>The <see cref="IMaintenanceScene"/>.</returns>
		/// <exception cref="OverflowException">Throws exception when there is not any scenes in list.</exception>
		public IMaintenanceScene GetNextScene()
		{
			// The last index is Count - 1, so moving forward from the final scene throws.
			if (_scenes.Count == 0 || _currentSceneNumber >= _scenes.Count - 1)
			{
				throw new OverflowException(string.Empty);
			}

			_currentSceneNumber++;
			return _scenes[_currentSceneNumber];
		}

		#endregion

		#endregion
	}
}
