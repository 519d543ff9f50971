/*
 * An options page built in code as a top-down flow of bold headings, each followed by a one-pixel
 * black rule and its controls. The retention control shows the stored setting and writes edits
 * back to RemoteServiceSettings.Settings, raising OnOptionsChanged. The compression button opens a
 * separate modal dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DalnoVan.Facade.Options;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Options
{
	/// <summary>
	/// The backup and restore page: the default retention of new tasks and the compression settings.
	/// </summary>
	public class VersioningOptions : BaseOptionsForm
	{
		private FlowLayoutPanel mainPanel;
		private Label lblRetention;
		private RetentionControl retentionControl;
		private Label lblCompression;
		private Button btnCompression;

		public VersioningOptions()
		{
			InitializeComponent();
			ApplyApplicationSettings();
			// The handler is attached after ApplyApplicationSettings, so loading the stored value
			// is never taken for a user edit.
			retentionControl.OnRetentionValueChanged += RetentionValueChanged;
			ScaleControls();
		}

		private void InitializeComponent()
		{
			mainPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, BackColor = Color.White, Font = new Font("Tahoma", 8.25F) };
			lblRetention = Heading(ResourceStrings.GetString("SET_RETENTION"));
			retentionControl = new RetentionControl { Margin = new Padding(16, 3, 3, 3), Width = 500 };
			lblCompression = Heading(ResourceStrings.GetString("COMPRESSION_SETTINGS"));
			btnCompression = new Button { Text = ResourceStrings.GetString("COMPRESSION_SETTINGS") + "...", AutoSize = true, Margin = new Padding(16, 3, 3, 3), FlatStyle = FlatStyle.System };
			btnCompression.Click += btnCompression_Click;
			mainPanel.Controls.AddRange(new Control[] { lblRetention, Splitter(), retentionControl, lblCompression, Splitter(), btnCompression });
			AutoScroll = true;
			Controls.Add(mainPanel);
			Name = "VersioningOptions";
			Size = new Size(672, 328);
		}

		private static Label Heading(string text)
		{
			return new Label { Text = text, AutoSize = true, Font = new Font("Tahoma", 8.25F, FontStyle.Bold), Margin = new Padding(3, 20, 3, 0) };
		}

		private static Panel Splitter()
		{
			// At 650 pixels wide, the rule spans most of the 672-pixel page under its heading.
			return new Panel { BackColor = Color.Black, Size = new Size(650, 1), Margin = new Padding(3, 0, 3, 3) };
		}

		/// <summary>
		/// Shows the stored default retention.
		/// </summary>
		public void ApplyApplicationSettings()
		{
			retentionControl.RetentionValue = RemoteServiceSettings.Settings.RetentionValue;
		}

		/// <summary>
		/// The control reports a value on each edit and repeats it, so only a new value is stored.
		/// </summary>
		private void RetentionValueChanged(int newRetentionValue)
		{
			if (RemoteServiceSettings.Settings.RetentionValue != newRetentionValue)
			{
				RemoteServiceSettings.Settings.RetentionValue = newRetentionValue;
				OnOptionsChanged();
			}
		}

		private void btnCompression_Click(object sender, EventArgs e)
		{
			using (CompressionSettings dialog = new CompressionSettings())
			{
				// The dialog is owned by this page and shown modally; using disposes it after it
				// closes, whatever its result.
				dialog.ShowDialog(this);
			}
		}
	}
}
