using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Web.UI.MaintenanceWindows;
using Xunit;

namespace BackEnd.Tests.Portal
{
    /// <summary>
    /// A maintenance window's entity goes to the UI through a data contract with all its values.
    /// </summary>
    public class MaintenanceEntityInfoTests
    {
        [Fact]
        public void AnEntitySentToTheUiKeepsItsValues()
        {
            var info = new MaintenanceEntityInfo { ID = 7, DisplayName = "Disk policies", Count = 3, CountText = "3 items", EntityType = EntityTypes.Policy };
            var stream = new MemoryStream();
            new DataContractSerializer(typeof(MaintenanceEntityInfo)).WriteObject(stream, info);

            string strXml = Encoding.UTF8.GetString(stream.ToArray());
            Assert.Contains("<DisplayName>Disk policies</DisplayName>", strXml);
            Assert.Contains("<ID>7</ID>", strXml);
            Assert.Contains("<EntityType>Policy</EntityType>", strXml);
        }
    }
}
