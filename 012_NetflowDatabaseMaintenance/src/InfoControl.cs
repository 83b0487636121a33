using System.Windows.Forms;

namespace NetflowDatabaseMaintenance
{
	/// <summary>
	/// Body of the information scenes: read-only text that a scene sets and may extend.
	/// </summary>
	public class InfoControl : UserControl
	{
		private readonly TextBox _infoTextBox;

		public InfoControl()
		{
			_infoTextBox = new TextBox
			{
				Dock = DockStyle.Fill,
				Multiline = true,
				ReadOnly = true,
				BorderStyle = BorderStyle.None,
				ScrollBars = ScrollBars.Vertical,
				TabStop = false
			};
			Controls.Add(_infoTextBox);
		}

		/// <summary>Replaces the text shown.</summary>
		public void SetInfoText(string text)
		{
			_infoTextBox.Text = text;
		}

		/// <summary>Adds text after what is shown.</summary>
		public void AppendInfo(string text)
		{
			_infoTextBox.AppendText(text);
		}
	}
}
