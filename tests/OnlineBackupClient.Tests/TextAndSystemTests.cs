using System.Diagnostics;
using DalnoVan.Common.Helpers;
using DalnoVan.Utils.Text;
using System.Windows.Forms;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class TextAndSystemTests
    {
        [Fact]
        public void DisplaySizeFromBytesSwitchesUnitAt1024()
        {
            Assert.Equal("1023 B", StringUtils.DisplaySizeFromBytes(1023));
            Assert.Equal("1 KB", StringUtils.DisplaySizeFromBytes(1024));
            Assert.Equal("1 MB", StringUtils.DisplaySizeFromBytes(1024L * 1024));
            Assert.Equal("1024 TB", StringUtils.DisplaySizeFromBytes(1024.0 * 1024 * 1024 * 1024 * 1024));
        }

        [Fact]
        public void CopyBeforeAndAfterSplitsAtFirstSeparatorAndGivesEmptyPartsWithoutOne()
        {
            string before = null, after = null;
            Assert.Equal("a\\b", StringUtils.CopyAfter("\\", "root\\a\\b"));
            StringUtils.CopyBeforeAndAfter("\\", "a\\b", ref before, ref after);
            Assert.Equal(new[] { "a", "b" }, new[] { before, after });
            StringUtils.CopyBeforeAndAfter("\\", "b", ref before, ref after);
            Assert.Equal(new[] { "", "" }, new[] { before, after });
        }

        [Fact]
        public void CutTextKeepsFittingTextAndOtherwiseCutsTheEndToFit()
        {
            using (var label = new Label())
            {
                const string text = @"C:\Folder\Sub\Deeper";
                Assert.Equal(text, MessageFormat.CutText(text, label, MessageFormat.GetTextSize(text, label).Width));
                int width = MessageFormat.GetTextSize(@"C:\Fold...", label).Width;
                Assert.Equal(@"C:\Fold...", MessageFormat.CutText(text, label, width));
                Assert.Equal("...", MessageFormat.CutText(text, label, 0));
            }
        }

        [Fact]
        public void GetParentProcessReturnsTheProcessThatStartedThisOne()
        {
            int pid = Process.GetCurrentProcess().Id;
            var ps = Process.Start(new ProcessStartInfo("ps", "-o ppid= -p " + pid) { RedirectStandardOutput = true, UseShellExecute = false });
            int expected = int.Parse(ps.StandardOutput.ReadToEnd().Trim());
            ps.WaitForExit();

            Assert.Equal(expected, ProcessHelper.GetParentProcess().Id);
        }
    }
}
