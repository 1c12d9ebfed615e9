using System;
using System.IO;
using System.Reflection;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.MessageQueuing;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.WebService.EAClientAPI.Data;
using Evtaria.WebService.EAClientAPI.Module;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.ClientAPI
{
    /// <summary>
    /// The client API's module (037), which the web service starts on its first request: it asks
    /// the server for its settings over its queue and opens the database that the settings name.
    /// The test answers the request as the server does, with no licence.
    /// </summary>
    public class ClientAPIModuleTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static int InsertProfile(string strName)
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var profile = new MMPROFILE { PROFNAME = strName, ADRNAME = strName };
                context.MMPROFILEs.InsertOnSubmit(profile);
                context.SubmitChanges();
                return profile.ID;
            }
        }

        private static void DeleteProfile(int nProfileId)
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.ExecuteCommand("DELETE FROM [ProfilesExtensions] WHERE [ID] = {0}", nProfileId);
                context.ExecuteCommand("DELETE FROM [MMPROFILES] WHERE [ID] = {0}", nProfileId);
            }
        }

        [Fact]
        public void TheModuleAsksTheServerForItsSettingsAndOpensTheDatabaseTheyName()
        {
            string strQueue = "mmeaclientapitest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string strSettingsRequest = null;
            var server = new MSMQConnectionStored
            {
                MessageQueueName = strQueue,
                HandlerLocation = MessageQueueHandlerLocations.ClientSide,
                MessageQueueScope = MessageQueueScopes.Private,
                MessageQueueType = MessageQueueTypes.InOut,
                CreateQueueIfNotExists = true
            };
            server.MessagingProcessor = new MessagingProcessor
            {
                XmlMessageChecker = xmlMessage => MessageHandlerCheckResults.CanHandleMessage,
                XmlMessageHandler = xmlMessage =>
                {
                    if (xmlMessage.GetNodeValue("mm_message/mm_command/@name") == "GetModuleSettings")
                    {
                        strSettingsRequest = xmlMessage.GetXml();
                        CXMLMessage xmlSettings = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("Internal MQ Manager"),
                            xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"), "ModuleSettings");
                        xmlSettings.PutCommandParameter("DBConnectionString", ODBC_CONNECTION);
                        server.SendMessage(xmlSettings);
                    }
                    return MessageHandlerResults.MessageHandled;
                }
            };
            server.Init();

            // The web application's physical path, as ASP.NET gives it, ends with a separator;
            // the module's configuration file lies there.
            var main = new ClientAPIMain(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, strQueue);
            int nProfileId = 0;
            try
            {
                main.StartModule(true);

                Assert.NotNull(strSettingsRequest);
                Assert.Contains("EAClientAPI", strSettingsRequest);

                // The data layer now reads the database of the settings.
                string strName = "clientapi" + Guid.NewGuid().ToString("N").Substring(0, 8);
                nProfileId = InsertProfile(strName);
                MMPROFILE profile = DataManager.GetMMPROFILE(strName);
                Assert.NotNull(profile);
                Assert.Equal(nProfileId, profile.ID);
            }
            finally
            {
                main.StopModule();
                server.Exit();
                if (nProfileId > 0) DeleteProfile(nProfileId);
            }
        }

        /// <summary>
        /// A remote action's PIN, set in the portal as a salted hash of the plain PIN, is accepted
        /// when the app sends it plain or MD5-hashed, and refused otherwise.
        /// </summary>
        [Fact]
        public void TheRemoteActionPinIsCheckedAgainstThePortalsHashPlainOrPrehashed()
        {
            DataManager.SetConnectionString(ODBC_CONNECTION, true);
            int nProfileId = InsertProfile("clientapipin" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // The PIN as the portal hashes and stores it, in the profile's extension row.
                ProfileDataManager.SetRemoteActionPIN(nProfileId, CryptHelper.ComputeHash(nProfileId, "4711"));

                Type jobManager = typeof(ClientAPIMain).Assembly.GetType("Evtaria.WebService.EAClientAPI.Models.RemoteActions.JobManager");
                MethodInfo plain = jobManager.GetMethod("IsRemotePinValid", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(int), typeof(int) }, null);
                MethodInfo prehashed = jobManager.GetMethod("IsRemotePinValid", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(int), typeof(string) }, null);

                Assert.True((bool)plain.Invoke(null, new object[] { nProfileId, 4711 }));
                Assert.False((bool)plain.Invoke(null, new object[] { nProfileId, 4712 }));
                Assert.True((bool)prehashed.Invoke(null, new object[] { nProfileId, new CryptHelper().ComputeMD5Hex("4711", true) }));
                Assert.False((bool)prehashed.Invoke(null, new object[] { nProfileId, new CryptHelper().ComputeMD5Hex("4712", true) }));
            }
            finally
            {
                DeleteProfile(nProfileId);
            }
        }
    }
}
