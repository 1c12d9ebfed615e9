using System;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Modules;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// What a module stores of its services and configuration updates, per module and server.
    /// </summary>
    public class ModuleConfigurationStoreTests
    {
        static ModuleConfigurationStoreTests()
        {
            DataAccessDatabase.Connect();
        }

        static ModuleConfigurationItem NewItem(int nModuleId, int? nServerId, string strServiceId, string strStatus)
        {
            return new ModuleConfigurationItem { ModuleID = nModuleId, ServerID = nServerId, ServiceID = strServiceId, Name = "Service", Status = strStatus, IsActive = true, LastStatusUpdate = DateTime.UtcNow };
        }

        [Fact]
        public void AServiceIsStoredOncePerModuleServerAndServiceId()
        {
            int nModuleId = DataAccessDatabase.NewId(), nServerId = DataAccessDatabase.NewId();
            string strServiceId = Guid.NewGuid().ToString();

            ModuleDataManager.UpdateModuleConfigurationItem(NewItem(nModuleId, nServerId, strServiceId, "Starting"));
            ModuleDataManager.UpdateModuleConfigurationItem(NewItem(nModuleId, nServerId, strServiceId, "Running"));
            ModuleDataManager.UpdateModuleConfigurationItem(NewItem(nModuleId, nServerId + 1, strServiceId, "Stopped"));

            ModuleConfigurationItem stored = ModuleDataManager.GetModuleConfigurationItem(nModuleId, new Guid(strServiceId));
            Assert.NotNull(stored);
            using (MMEADataContext context = Evtaria.DataAccess.EA.BaseDataManager.GetDataContext())
            {
                var rows = context.ModuleConfigurationItems.Where(c => c.ModuleID == nModuleId).OrderBy(c => c.ServerID).ToList();
                Assert.Equal(new[] { "Running", "Stopped" }, rows.Select(r => r.Status));
            }
            // Without a server the lookup key is incomplete.
            Assert.Throws<ArgumentNullException>(() => ModuleDataManager.UpdateModuleConfigurationItem(NewItem(nModuleId, null, strServiceId, "Running")));
        }

        [Fact]
        public void ANewConfigurationUpdateCanReplaceTheOlderOnesOfTheServer()
        {
            int nModuleId = DataAccessDatabase.NewId(), nServerId = DataAccessDatabase.NewId();
            for (int i = 0; i < 2; i++)
            {
                var update = new ModuleConfigurationUpdate { ModuleID = nModuleId, ServerID = nServerId, Configuration = "<config n='" + i + "'/>", TimeStamp = DateTime.UtcNow.AddMinutes(i), Options = 0 };
                update.SetStatus(ModuleConfigurationUpdateStatus.New, "New");
                ModuleDataManager.InsertConfigurationUpdate(update, false);
            }
            Assert.Equal(2, ModuleDataManager.GetConfigurationUpdates(nModuleId, nServerId).Count);

            var failed = new ModuleConfigurationUpdate { ModuleID = nModuleId, ServerID = nServerId, Configuration = "<config n='2'/>", TimeStamp = DateTime.UtcNow.AddMinutes(5), Options = 0 };
            failed.SetStatus(ModuleConfigurationUpdateStatus.XMLError, "Configuration XML invalid");
            ModuleDataManager.InsertConfigurationUpdate(failed, true);

            ModuleConfigurationUpdate only = ModuleDataManager.GetConfigurationUpdates(nModuleId, nServerId).Single();
            Assert.Equal((int)ModuleConfigurationUpdateStatus.XMLError, only.StatusCode);
            Assert.Equal("Configuration XML invalid", only.Status);
        }

        [Fact]
        public void AnUpdateThatCarriesFilesReplacesTheStoredContent()
        {
            int nModuleId = DataAccessDatabase.NewId(), nServerId = DataAccessDatabase.NewId();
            string strServiceId = Guid.NewGuid().ToString();
            ModuleDataManager.UpdateModuleConfigurationItem(NewItem(nModuleId, nServerId, strServiceId, "Starting"));
            int nFileId;
            using (MMEADataContext context = Evtaria.DataAccess.EA.BaseDataManager.GetDataContext())
            {
                var file = new FileContent { Name = "service.xml", Path = "config", Content = "<old/>", Encoding = 0, Options = 0 };
                context.FileContents.InsertOnSubmit(file);
                context.SubmitChanges();
                nFileId = file.ID;
                int nItemId = context.ModuleConfigurationItems.Single(c => c.ModuleID == nModuleId).ID;
                context.GetTable<ModuleConfigurationItemFile>().InsertOnSubmit(new ModuleConfigurationItemFile { FileContentID = nFileId, ModuleConfigurationItemID = nItemId, Options = 0 });
                context.SubmitChanges();
            }

            ModuleConfigurationItem withFiles = NewItem(nModuleId, nServerId, strServiceId, "Running");
            withFiles.UpdateFiles = true;
            withFiles.ModuleConfigurationItemFiles.Add(new ModuleConfigurationItemFile { FileContent = new FileContent { Name = "service.xml", Path = "config", Content = "<new/>", Encoding = 0, Options = 0 }, Options = 0 });
            ModuleDataManager.UpdateModuleConfigurationItem(withFiles);

            using (MMEADataContext context = Evtaria.DataAccess.EA.BaseDataManager.GetDataContext())
            {
                Assert.Equal("<new/>", context.FileContents.Single(f => f.ID == nFileId).Content);
            }
        }
    }
}
