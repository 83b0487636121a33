using System;
using System.Drawing;
using System.Windows.Forms;

namespace NetflowDatabaseMaintenance
{
	/// <summary>
	/// The wizard's window: a header with the scene's title and hint, the scene's body, and Back, Next and Cancel.
	/// The maintenance thread disables and enables the buttons, so those methods run themselves on the UI thread.
	/// </summary>
	public class MainForm : Form, IButtonsInterface, IHeaderInterface
	{
		private readonly ScenesController _scenesController;
		private readonly Label _titleLabel;
		private readonly Label _hintLabel;
		private readonly Panel _bodyPanel;
		private readonly Button _backButton;
		private readonly Button _nextButton;
		private readonly Button _cancelButton;

		public MainForm()
		{
			Text = "NetFlow Database Maintenance";
			ClientSize = new Size(640, 460);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			_titleLabel = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(Font, FontStyle.Bold), Padding = new Padding(8, 8, 8, 0) };
			_hintLabel = new Label { Dock = DockStyle.Top, Height = 44, Padding = new Padding(16, 4, 8, 0) };
			var header = new Panel { Dock = DockStyle.Top, Height = 72, BackColor = SystemColors.Window };
			header.Controls.Add(_hintLabel);
			header.Controls.Add(_titleLabel);

			_backButton = new Button { Text = "< Back", Width = 90, Top = 12, Left = 340 };
			_nextButton = new Button { Text = "Next >", Width = 90, Top = 12, Left = 436 };
			_cancelButton = new Button { Text = "Cancel", Width = 90, Top = 12, Left = 540 };
			_backButton.Click += BackButtonClick;
			_nextButton.Click += NextButtonClick;
			// While the maintenance runs, Cancel asks it to stop instead of closing.
			_cancelButton.Click += delegate { if (_scenesController.DoingSomething) _scenesController.SendMessageToAbort(); else Close(); };
			var footer = new Panel { Dock = DockStyle.Bottom, Height = 48 };
			footer.Controls.AddRange(new Control[] { _backButton, _nextButton, _cancelButton });

			_bodyPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12) };
			Controls.Add(_bodyPanel);
			Controls.Add(footer);
			Controls.Add(header);

			_scenesController = new ScenesController();
			ShowScene(_scenesController.CurrentScene);
		}

		public Button GetBackButton
		{
			get { return _backButton; }
		}

		public Button GetCancelButton
		{
			get { return _cancelButton; }
		}

		public Button GetNextButton
		{
			get { return _nextButton; }
		}

		public void DisableButtons()
		{
			SetButtonsEnabled(false);
		}

		public void EnableButtons()
		{
			SetButtonsEnabled(true);
		}

		public void SetBannerText(string text)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<string>(SetBannerText), text);
				return;
			}
			Text = text;
		}

		/// <summary>
		/// While the maintenance runs, closing asks it to stop instead; the window stays until it has ended. The
		/// question comes after this event: Mono disposes a form that is closed again while the event is raised.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (_scenesController.DoingSomething)
			{
				BeginInvoke(new Action(_scenesController.SendMessageToAbort));
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		private void SetButtonsEnabled(bool enabled)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<bool>(SetButtonsEnabled), enabled);
				return;
			}
			_backButton.Enabled = enabled;
			_nextButton.Enabled = enabled;
		}

		private void BackButtonClick(object sender, EventArgs e)
		{
			try
			{
				ShowScene(_scenesController.GetPreviousScene());
			}
			catch (OverflowException)
			{
				// already at the first scene
			}
		}

		/// <summary>
		/// Goes on when the scene verifies, and starts the operations when the new scene is the progress scene.
		/// Next on the last scene finishes the wizard.
		/// </summary>
		private void NextButtonClick(object sender, EventArgs e)
		{
			if (!_scenesController.CurrentScene.Verify())
			{
				return;
			}
			try
			{
				ShowScene(_scenesController.GetNextScene());
			}
			catch (OverflowException)
			{
				Close();
				return;
			}
			_scenesController.PerformOperationsIfNeeded(this, this);
		}

		private void ShowScene(IMaintenanceScene scene)
		{
			_titleLabel.Text = scene.SceneTitle;
			_hintLabel.Text = scene.HintText;
			_bodyPanel.Controls.Clear();
			scene.SceneBodyControl.Dock = DockStyle.Fill;
			_bodyPanel.Controls.Add(scene.SceneBodyControl);
			_backButton.Enabled = scene.Type != MaintenanceSceneType.MaintenanceStartupScene;
			_nextButton.Text = scene.Type == MaintenanceSceneType.MaintenanceFinalScene ? "Finish" : "Next >";
		}
	}
}
