using DalnoVan.Resources;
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
    }
}
