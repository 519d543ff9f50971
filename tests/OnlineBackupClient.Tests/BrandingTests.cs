using System.Xml;
using DalnoVan.Resources;
using DalnoVan.Utils.System;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class BrandingTests
    {
        [Theory]
        [InlineData("View.HomeView.TaskStatus", 2)]
        [InlineData("View.LocalView.Task", 1)]
        [InlineData("View.LocalView.MAPI", 8)]
        [InlineData("View.LogsAndReportsView.TasksSmall", 3)]
        [InlineData("View.LogsAndReportsView.Tabs", 1)]
        [InlineData("View.RemoteView.Toolbar", 4)]
        [InlineData("View.RemoteView.RemoteFilesSmall", 12)]
        public void ImageListHoldsTheHighestIndexTheViewsUse(string name, int highestIndex)
        {
            Assert.True(BAResources.Instance.GetViewImageList(name).Images.Count > highestIndex);
        }

        [Fact]
        public void CaptionIsBrandingTitleFromDataFileUntilCustomLogoIsSet()
        {
            XmlDocument doc = new XmlDocument();
            using (var stream = typeof(BAResources).Assembly.GetManifestResourceStream(BAResources.BrandingResource))
                doc.Load(stream);
            string title = doc.SelectSingleNode("/branding/value[@name='Title']").InnerText;

            Assert.Equal(title, BAResources.Instance.Title);
            Assert.Equal(title, MessageDialogs.CustomLogo);
            MessageDialogs.CustomLogo = "Logo";
            try { Assert.Equal("Logo", MessageDialogs.CustomLogo); }
            finally { MessageDialogs.CustomLogo = null; }
        }
    }
}
