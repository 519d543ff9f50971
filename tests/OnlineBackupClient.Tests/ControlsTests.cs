using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DalnoVan.Common.Controls;
using DalnoVan.Views;
using DalnoVan.XPTaskBar;
using DalnoVan.XPTaskBar.XPTab;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class ControlsTests
    {
        private static string Fit(string text, EllipsisFormat format, int chars)
        {
            return BAEllipsisLabel.Compact(text, format, s => s.Length <= chars);
        }

        [Fact]
        public void EllipsisShortensWhereItsFormatSays()
        {
            const string text = "The quick brown fox";
            Assert.Equal(text, Fit(text, EllipsisFormat.None, 5));
            Assert.Equal(text, Fit(text, EllipsisFormat.End, 19));
            Assert.Equal("The quick...", Fit(text, EllipsisFormat.End, 12));
            Assert.Equal("...brown fox", Fit(text, EllipsisFormat.Start, 12));
            Assert.Equal("The q... fox", Fit(text, EllipsisFormat.Middle, 12));
            Assert.Equal("The q... fox", Fit(text, EllipsisFormat.End | EllipsisFormat.Start, 12));
            Assert.Equal("The quick...", Fit(text, EllipsisFormat.End | EllipsisFormat.Word, 13));
            Assert.Equal("The...fox", Fit(text, EllipsisFormat.Middle | EllipsisFormat.Word, 12));
            Assert.Equal("...", Fit(text, EllipsisFormat.End, 3));
        }

        [Fact]
        public void PathEllipsisKeepsTheFileName()
        {
            const string path = @"C:\Documents\Reports\summary.txt";
            Assert.Equal(@"C:\Do...\summary.txt", Fit(path, EllipsisFormat.End | EllipsisFormat.Path, 20));
            Assert.Equal(@"...\summary.txt", Fit(path, EllipsisFormat.Start | EllipsisFormat.Path, 15));
            Assert.Equal(@"C:\Documents\...", Fit(path, EllipsisFormat.End | EllipsisFormat.Word, 17));
        }

        [Fact]
        public void ExpandoCollapseHidesContentAndRaisesStateChanged()
        {
            using (Form form = new Form())
            {
                Expando expando = new Expando();
                expando.Size = new System.Drawing.Size(200, 120);
                Button content = new Button();
                expando.Controls.Add(content);
                form.Controls.Add(expando);
                form.Show();

                List<bool> states = new List<bool>();
                expando.StateChanged += e => states.Add(e.Collapsed);

                expando.Collapsed = true;
                Assert.False(content.Visible);
                Assert.Equal(Expando.HeaderHeight, expando.Height);

                expando.Collapsed = false;
                Assert.True(content.Visible);
                Assert.Equal(120, expando.Height);
                Assert.Equal(new[] { true, false }, states);
            }
        }

        [Fact]
        public void TabControlShowsOnlyTheSelectedPage()
        {
            using (Form form = new Form())
            {
                YaTabControl tabs = new YaTabControl();
                tabs.Size = new System.Drawing.Size(300, 200);
                YaTabPage[] pages = { new YaTabPage(), new YaTabPage(), new YaTabPage() };
                foreach (YaTabPage page in pages)
                {
                    page.Text = "page";
                    tabs.Controls.Add(page);
                }
                form.Controls.Add(tabs);
                form.Show();

                Assert.Same(pages[0], tabs.SelectedTab);
                tabs.SelectedIndex = 2;
                Assert.Same(pages[2], tabs.SelectedTab);
                Assert.Equal(new[] { false, false, true }, Array.ConvertAll(pages, p => p.Visible));

                tabs.SelectedTab = pages[1];
                Assert.Equal(1, tabs.SelectedIndex);
                Assert.Equal(new[] { false, true, false }, Array.ConvertAll(pages, p => p.Visible));

                tabs.Controls.Remove(pages[1]);
                Assert.True(tabs.SelectedTab == pages[0] || tabs.SelectedTab == pages[2]);
                Assert.True(tabs.SelectedTab.Visible);
            }
        }

        private class KeyListView : BAListView
        {
            public void Press(Keys key)
            {
                OnKeyDown(new KeyEventArgs(key));
            }
        }

        [Fact]
        public void ListViewDeleteKeyRaisesDeleteActionOnSelectedItems()
        {
            using (Form form = new Form())
            {
                KeyListView list = new KeyListView();
                form.Controls.Add(list);
                form.Show();
                int deletes = 0;
                list.DeleteAction += () => deletes++;
                list.Items.Add("a");

                list.Press(Keys.Delete);
                Assert.Equal(0, deletes);

                list.Items[0].Selected = true;
                list.Press(Keys.Delete);
                list.Press(Keys.Return);
                Assert.Equal(1, deletes);
            }
        }
    }
}
