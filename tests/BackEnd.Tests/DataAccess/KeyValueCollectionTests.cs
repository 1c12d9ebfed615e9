using Evtaria.DataAccess.EA;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// The key/value pairs that components keep in the database, one row per component and key.
    /// </summary>
    public class KeyValueCollectionTests
    {
        static KeyValueCollectionTests()
        {
            DataAccessDatabase.Connect();
        }

        [Fact]
        public void AKeySavedUnderAnotherTypeIsReadByTheNewType()
        {
            string strComponent = "Test" + DataAccessDatabase.NewId();
            KeyValueCollectionManager.UpdateValue(strComponent, "LastRun", "Import", "1");
            KeyValueCollectionManager.UpdateValue(strComponent, "LastRun", "Export", "2");

            Assert.Equal("2", KeyValueCollectionManager.GetValueString(strComponent, "LastRun", "Export"));
            Assert.Null(KeyValueCollectionManager.GetValueString(strComponent, "LastRun", "Import"));
        }
    }
}
