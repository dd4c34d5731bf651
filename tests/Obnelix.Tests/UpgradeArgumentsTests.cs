using Xunit;

namespace Obnelix.Tests
{
    /// <summary>
    /// JalnoVik reads the client's '&amp;'-joined argument; Windows splits it where the change notes
    /// hold spaces.
    /// </summary>
    public class UpgradeArgumentsTests
    {
        [Fact]
        public void JalnoVikReadsAllFieldsWhenTheChangeNotesHoldSpaces()
        {
            JalnoVik.AppData.ReadArgs(new[] { "http://127.0.0.1/ObnelixWindowsClient.zip&2.1.0&修复", "若干问题;新增", "导出&2.0.0&True" });

            Assert.Equal("http://127.0.0.1/ObnelixWindowsClient.zip", JalnoVik.AppData.ServerUpgradeFileUrl);
            Assert.Equal("2.1.0", JalnoVik.AppData.ServerVersion);
            Assert.Equal("修复 若干问题;新增 导出", JalnoVik.AppData.UpdateLog);
            Assert.Equal("2.0.0", JalnoVik.AppData.LocalVersion);
            Assert.True(JalnoVik.AppData.IsForcibly);
        }
    }
}
