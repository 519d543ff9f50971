using System;
using System.Windows.Forms;
using DalnoVan.Backuper;
using DalnoVan.Interfaces;

namespace DalnoVan.Facade
{
    /// <summary>
    /// Debug window (/debugWindow): lists the service's status messages as the client gets them,
    /// for automated UI tests to read.
    /// </summary>
    public class TestCompleteExtraInfo : Form, IObserver
    {
        private readonly ListBox messages = new ListBox();

        public TestCompleteExtraInfo()
        {
            Text = "Debug window";
            Name = "TestCompleteExtraInfo";
            messages.Name = "messages";
            messages.Dock = DockStyle.Fill;
            Controls.Add(messages);
            BackupService.Instance.Attach(this);
        }

        public void Update(ISubject subject, string mode, object data)
        {
            messages.Items.Add(DateTime.Now.ToString("T") + " " + mode + ": " + data);
            messages.TopIndex = messages.Items.Count - 1;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            BackupService.Instance.Detach(this);
            base.OnFormClosed(e);
        }
    }
}
