using Xunit;

namespace OnlineBackupClient.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void ServiceStartExceptionKeepsMessage()
        {
            Assert.Equal("Cannot start OnlineBackupService", new DalnoVan.Remoting.Client.Exceptions.ServiceStartException(null).Message);
        }
    }
}
