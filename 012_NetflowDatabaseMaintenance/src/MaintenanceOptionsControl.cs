using System.Windows.Forms;

namespace NetflowDatabaseMaintenance
{
	/// <summary>
	/// Body of the options scene: flows cleanup with its time limit, the shrink level and the re-index level.
	/// </summary>
	public class MaintenanceOptionsControl : UserControl
	{
		private readonly Label _infoLabel;
		private readonly CheckBox _flowsCleanUpCheckBox;
		private readonly NumericUpDown _bailoutMinutes;
		private readonly RadioButton[] _shrinkButtons;
		private readonly RadioButton[] _reIndexButtons;

		public MaintenanceOptionsControl()
		{
			_infoLabel = new Label { Dock = DockStyle.Top, Height = 48 };
			_flowsCleanUpCheckBox = new CheckBox { Text = "Clean up expired flows", Left = 8, Top = 56, Width = 220 };
			var bailoutLabel = new Label { Text = "Stop after (minutes, 0 = no limit):", Left = 24, Top = 84, Width = 210 };
			_bailoutMinutes = new NumericUpDown { Left = 240, Top = 82, Width = 70, Maximum = 1440, Value = 15 };
			_shrinkButtons = CreateLevelButtons("Shrink database", 8, new[] { "None", "Log files only (quick)", "All files (full)" });
			_reIndexButtons = CreateLevelButtons("Defragment indexes (stops the NetFlow service)", 300, new[] { "None", "Quick (over 30%)", "Intermediate (over 10%)", "Full (all)" });
			Controls.AddRange(new Control[] { _flowsCleanUpCheckBox, bailoutLabel, _bailoutMinutes, _infoLabel });
		}

		public bool FlowsCleanUpSelected
		{
			get { return _flowsCleanUpCheckBox.Checked; }
			set { _flowsCleanUpCheckBox.Checked = value; }
		}

		public int ExpiredIpsMinutesBeforeBailout
		{
			get { return (int)_bailoutMinutes.Value; }
			set { _bailoutMinutes.Value = value; }
		}

		public ShrinkLevel ShrinkDatabaseSelected
		{
			get { return (ShrinkLevel)SelectedIndex(_shrinkButtons); }
			set { _shrinkButtons[(int)value].Checked = true; }
		}

		public ReIndexLevel ReIndexSelected
		{
			get { return (ReIndexLevel)SelectedIndex(_reIndexButtons); }
			set { _reIndexButtons[(int)value].Checked = true; }
		}

		public void SetInfoText(string text)
		{
			_infoLabel.Text = text;
		}

		/// <summary>
		/// Adds a group of radio buttons, one per level in the enum's order, with the first (disabled) checked.
		/// </summary>
		private RadioButton[] CreateLevelButtons(string title, int left, string[] texts)
		{
			var group = new GroupBox { Text = title, Left = left, Top = 116, Width = 284, Height = 30 + 26 * texts.Length };
			var buttons = new RadioButton[texts.Length];
			for (int i = 0; i < texts.Length; i++)
			{
				buttons[i] = new RadioButton { Text = texts[i], Left = 12, Top = 22 + 26 * i, Width = 260, Checked = i == 0 };
				group.Controls.Add(buttons[i]);
			}
			Controls.Add(group);
			return buttons;
		}

		private static int SelectedIndex(RadioButton[] buttons)
		{
			return System.Array.FindIndex(buttons, b => b.Checked);
		}
	}
}
