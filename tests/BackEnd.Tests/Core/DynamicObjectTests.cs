using System;
using Evtaria.Common.DynamicAssemblies;
using Evtaria.Common.Logging;
using Xunit;

namespace BackEnd.Tests.Core
{
    public interface IPlugin
    {
        string Where(string strPrefix);
    }

    public class Plugin : MarshalByRefObject, IPlugin
    {
        public string Where(string strPrefix)
        {
            if (strPrefix == null)
                throw new ArgumentNullException("strPrefix");
            return strPrefix + AppDomain.CurrentDomain.FriendlyName;
        }
    }

    public class PluginWrapperStub : DynamicObjectWrapperStub<IPlugin>, IPlugin
    {
        public string Where(string strPrefix)
        {
            return (string)Invoke("Where", strPrefix);
        }
    }

    public class DynamicObjectTests
    {
        [Fact]
        public void PluginRunsInItsOwnAppDomainUntilDisposed()
        {
            string strPath = typeof(Plugin).Assembly.Location;
            var manager = new DynamicObjectManager(new CTraceLogger(), System.IO.Path.GetDirectoryName(strPath), null);

            var stub = manager.LoadDynamicObjectFromAssembly<PluginWrapperStub, IPlugin>("PluginDomain", typeof(Plugin).FullName, strPath);

            Assert.Equal("in PluginDomain", stub.Where("in "));
            var ex = Assert.Throws<System.Reflection.TargetInvocationException>(() => stub.Where(null));
            Assert.IsType<ArgumentNullException>(ex.InnerException);

            stub.Dispose();
            Assert.False(stub.WrappedObjectLoaded());
            Assert.Throws<InvalidOperationException>(() => stub.Where("again"));
        }

        [Fact]
        public void UnloadingAPluginRunFromItsOwnFolderKeepsThatFolder()
        {
            string strDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "plugin" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(strDir);
            string strPath = System.IO.Path.Combine(strDir, System.IO.Path.GetFileName(typeof(Plugin).Assembly.Location));
            System.IO.File.Copy(typeof(Plugin).Assembly.Location, strPath);
            try
            {
                var manager = new DynamicObjectManager(new CTraceLogger(), strDir, null);
                var stub = manager.LoadDynamicObjectFromAssembly<PluginWrapperStub, IPlugin>("PluginFolder", typeof(Plugin).FullName, strPath);
                Assert.Equal("in PluginFolder", stub.Where("in "));

                manager.UnloadWrappedObject(stub);
                Assert.False(stub.WrappedObjectLoaded());
                Assert.True(System.IO.File.Exists(strPath));
            }
            finally
            {
                if (System.IO.Directory.Exists(strDir))
                    System.IO.Directory.Delete(strDir, true);
            }
        }
    }
}
