using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.Dialogs;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class DialogsTests
    {
        private static OverWriteState Answer(string buttonName, bool closeInstead)
        {
            OverWriteState state = new OverWriteState(OverWriteStatus.No, false);
            using (YesNoAllDialog dlg = new YesNoAllDialog())
            {
                dlg.Shown += delegate
                {
                    if (closeInstead)
                        dlg.Close();
                    else
                        ((Button)dlg.Controls.Find(buttonName, true)[0]).PerformClick();
                };
                dlg.DoQueryStatus(ref state, "The file a.txt already exists. Overwrite it?", "Online Backup");
                Assert.Equal("Online Backup", dlg.Text);
            }
            return state;
        }

        [Fact]
        public void YesNoAllDialogReturnsTheClickedAnswerAndKeepsTheStateWhenClosed()
        {
            OverWriteState yesToAll = Answer("btnYesToAll", false);
            Assert.Equal(OverWriteStatus.Yes, yesToAll.Status);
            Assert.True(yesToAll.ApplyToAll);

            OverWriteState no = Answer("btnNo", false);
            Assert.Equal(OverWriteStatus.No, no.Status);
            Assert.False(no.ApplyToAll);

            OverWriteState noToAll = Answer("btnNoToAll", false);
            Assert.True(noToAll.ApplyToAll);

            OverWriteState closed = Answer(null, true);
            Assert.Equal(OverWriteStatus.No, closed.Status);
            Assert.False(closed.ApplyToAll);
        }
    }
}
