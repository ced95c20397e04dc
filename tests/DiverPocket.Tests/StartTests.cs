using System.IO;
using DiverPocket.BL;
using Xunit;

namespace DiverPocket.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartCreatesTheDatabaseBesideTheAssemblies()
        {
            ApplicationController app = ApplicationController.GetInstance();
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(ApplicationController).Assembly.Location), "TELNETIA.sdf")));
            Assert.False(app.isDBAlmostFull());
        }
    }
}
