using System;
using System.Windows.Forms;

namespace NetflowDatabaseMaintenance
{
	/// <summary>
	/// Body of the progress scene: a progress bar and the log of the operations. The maintenance thread calls it,
	/// so each method runs itself on the UI thread.
	/// </summary>
	public class MaintenanceProgressControl : UserControl
	{
		private readonly ProgressBar _progressBar;
		private readonly TextBox _progressTextBox;

		public MaintenanceProgressControl()
		{
			_progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 24, Maximum = 100 };
			_progressTextBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
			Controls.Add(_progressTextBox);
			Controls.Add(_progressBar);
		}

		/// <summary>Empties the bar and starts the log with the text.</summary>
		public void InitializeProgress(string text)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<string>(InitializeProgress), text);
				return;
			}
			_progressBar.Value = 0;
			_progressTextBox.Text = text;
		}

		/// <summary>Moves the bar on by the given step (at most to its end) and logs the text unless empty.</summary>
		public void UpdateProgressInfo(int progress, string text)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<int, string>(UpdateProgressInfo), progress, text);
				return;
			}
			_progressBar.Value = Math.Min(_progressBar.Maximum, _progressBar.Value + progress);
			if (!string.IsNullOrEmpty(text))
			{
				AppendProgressInfo(text);
			}
		}

		/// <summary>Adds a line to the log.</summary>
		public void AppendProgressInfo(string text)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<string>(AppendProgressInfo), text);
				return;
			}
			_progressTextBox.AppendText(Environment.NewLine + text);
		}
	}
}
