/*
 * Finds plugin types in the DLLs under a configured assembly directory, lists them, and creates
 * instances of them, either directly in the current AppDomain or behind a wrapper stub that runs
 * in an AppDomain of its own. Searching walks the directory tree recursively. It inspects each DLL
 * through an AssemblyHelper created in a temporary AppDomain, and that domain is unloaded after
 * each directory. When an execution directory is configured and differs from the assembly
 * directory, the wrapper path first stages the plugin and its references in a temp folder. It then
 * copies them into a per-name subfolder of the execution directory and loads from there, and
 * UnloadWrappedObject later deletes that subfolder. Failures during searching and unloading are
 * logged through HandleException and are not thrown.
 */
using Evtaria.Common.Exceptions;
using Evtaria.Common.IO;
using Evtaria.Common.Logging;
using Evtaria.Common.Reflection;
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Evtaria.Common.DynamicAssemblies
{
    public class DynamicObjectManager
    {
        public CTraceLogger Logger { get; private set; }

        /// <summary>
        /// Root of the recursive plugin search. The loading code compares it with other paths by
        /// plain string equality and prefix, so its exact form, including any trailing separator,
        /// decides which branch runs.
        /// </summary>
        public string AssemblyDirectory { get; private set; }       
       
        /// <summary>
        /// When null, empty or equal to AssemblyDirectory, wrappers load in place and nothing is
        /// deleted on unload. Otherwise each wrapper runs from a copy in a folder formed by
        /// appending the object's name directly to this string. No separator is added, and the
        /// search treats this exact path as excluded.
        /// </summary>
        public string AssemblyExecutionDirectory { get; private set; }

        /// <summary>
        /// Stores the three values as given, with no validation or normalisation.
        /// </summary>
        public DynamicObjectManager(CTraceLogger logger, string strAssemblyDirectory, string strAssemblyExecutionDirectory)
        {
            AssemblyDirectory = strAssemblyDirectory;            
            AssemblyExecutionDirectory = strAssemblyExecutionDirectory;
            Logger = logger;
        }

        /// <summary>
        /// Starts the recursive search at AssemblyDirectory with no best match yet (null name,
        /// DateTime.MinValue), so the first matching DLL is accepted and later ones must beat it.
        /// Returns null when no DLL in the tree holds the type.
        /// </summary>
        public string FindAssemblyPathIncludingDynamicObjectType<T>(string strName, string strFullTypeName)
        {
            AssemblyName assemblyName = null;
            DateTime editing = DateTime.MinValue;

            return FindAssemblyPathIncludingDynamicObjectType<T>(strName, AssemblyDirectory, strFullTypeName, ref assemblyName, ref editing);
        }

        /// <summary>
        /// Scans one directory and then recurses into its subdirectories. The ref parameters carry
        /// the best match's assembly name and last-write time across the whole walk, so a DLL in a
        /// later directory replaces an earlier one only if it wins the comparison below. Returns
        /// the path of the last accepted match in this subtree, or null.
        /// </summary>
        private string FindAssemblyPathIncludingDynamicObjectType<T>(string strName, string strAssemblyDir, string strFullTypeName, ref AssemblyName assemblyName, ref DateTime dtAssemblyLastWriteTime)
        {
            // Compared by exact string equality, so the execution directory and everything under
            // it is left out of the search only when its path is written the same way.
            if (strAssemblyDir == AssemblyExecutionDirectory)
                return null;

            DirectoryInfo di = new DirectoryInfo(strAssemblyDir);
            if (!di.Exists)
                return null;

            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;            
            // A fresh temporary domain is created for each directory visited and unloaded before
            // its subdirectories are searched, so only one such domain exists at a time during the
            // walk.
            AppDomain appDomain = AppDomain.CreateDomain("FindAssemblyPathIncludingDynamicObjectType", null, setup);

            string strAssemblyFullPath_Return = null;

            foreach (FileInfo fi in di.GetFiles("*.dll"))
            {
                // Path relative to the directory being searched, used only in log messages.
                string strPathShort = fi.FullName.Substring(strAssemblyDir.Length);

                try
                {
                    // A new helper is created in the temporary domain for every file, and the type
                    // checks run through it.
                    IAssemblyHelper helper = (IAssemblyHelper)appDomain.CreateInstanceAndUnwrap(
                        typeof(AssemblyHelper).Assembly.FullName, typeof(AssemblyHelper).FullName);

                    if (helper.IsTypeInAssembly(fi.FullName, typeof(T), strFullTypeName))
                    {
                        AssemblyName asmName = helper.GetAssemblyName(fi.FullName);
                        if (assemblyName != null)
                        {
                            if (asmName == null)
                            {
                                Logger.LogWarn(this, "FindAssemblyPathIncludingDynamicObjectType", strName,
                                    "Type {0} in assembly \"{1}\" found, but could not determine assembly version.",
                                    strFullTypeName, strPathShort);
                                continue;
                            }
                            else if (assemblyName.Version.CompareTo(asmName.Version) > 0)
                            {
                                Logger.LogWarn(this, "FindAssemblyPathIncludingDynamicObjectType", strName,
                                    "Type {0} in additional assembly \"{1}\" found. Assembly version is older (v{2}), continue searching.",
                                    strFullTypeName, strPathShort, asmName.Version.ToString(4));
                                continue;
                            }
                            else if (assemblyName.Version.CompareTo(asmName.Version) == 0 && dtAssemblyLastWriteTime.CompareTo(fi.LastWriteTime) >= 0)
                            {
                                if (dtAssemblyLastWriteTime.CompareTo(fi.LastWriteTime) > 0)
                                {
                                    Logger.LogWarn(this, "FindAssemblyPathIncludingDynamicObjectType", strName,
                                        "Type {0} in additional assembly \"{1}\" found. Assembly version is equal but last modify time is older ({2} {3}), continue searching.", strFullTypeName, strPathShort,
                                        fi.LastWriteTime.ToShortDateString(),
                                        fi.LastWriteTime.ToShortTimeString());
                                }
                                continue;
                            }
                            else
                                Logger.LogWarn(this, "FindAssemblyPathIncludingDynamicObjectType", strName,
                                    "Type {0} in additional assembly \"{1}\" found. Assembly version is newer (v{2}). Load type from this assembly.",
                                    strFullTypeName, strPathShort, asmName.Version.ToString(4));
                        }
                        else
                        {
                            // First match, or the held match had no readable version: it is
                            // accepted whether or not its own version can be read.
                            if (asmName != null)
                            {
                                Logger.LogInfo(this, "FindAssemblyPathIncludingDynamicObjectType", strName,
                                    "Type {0} in assembly \"{1}\" (v{2}, {3} {4}) found. Load type from this assembly.", strFullTypeName, strPathShort,
                                    asmName.Version.ToString(4),
                                    fi.LastWriteTime.ToShortDateString(),
                                    fi.LastWriteTime.ToShortTimeString());
                            }
                            else
                            {
                                Logger.LogWarn(this, "FindAssemblyPathIncludingDynamicObjectType", strName,
                                "Type {0} in assembly \"{1}\" ({2} {3}) found, but could not determine assembly version. Load type from this assembly.", strFullTypeName, strPathShort,
                                fi.LastWriteTime.ToShortDateString(),
                                fi.LastWriteTime.ToShortTimeString());
                            }
                        }

                        // asmName may be null here. The next match then takes the first-match
                        // branch again and replaces this one unconditionally.
                        assemblyName = asmName;
                        strAssemblyFullPath_Return = fi.FullName;
                        dtAssemblyLastWriteTime = fi.LastWriteTime;

                    }
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // The file is skipped after logging the outer exception and each loader
                    // exception. Any other exception skips the file the same way.
                    HandleException(ex, "FindAssemblyPathIncludingDynamicObjectType");
                    foreach (Exception inEx in ex.LoaderExceptions)
                    { HandleException(inEx, "FindAssemblyPathIncludingDynamicObjectType"); }
                }
                catch (Exception ex)
                {
                    HandleException(ex, "FindAssemblyPathIncludingDynamicObjectType");
                }
            }

            // Unloaded before recursing, so the subdirectory calls create their own domains.
            AppDomain.Unload(appDomain);
            appDomain = null;

            // Subdirectories are searched after this directory's files, and a non-null result
            // replaces this directory's pick. This holds because the shared ref state only lets a
            // better match be accepted later.
            foreach (DirectoryInfo diSub in di.GetDirectories())
            {                
                String strSubDirFound = FindAssemblyPathIncludingDynamicObjectType<T>(strName, diSub.FullName, strFullTypeName, ref assemblyName, ref dtAssemblyLastWriteTime);
                if (strSubDirFound != null)
                    strAssemblyFullPath_Return = strSubDirFound;
            }

            return strAssemblyFullPath_Return;
        }

        /// <summary>
        /// Collects the distinct full names of all types implementing T across every DLL in the
        /// tree, in first-seen order: a directory's files come before its subdirectories.
        /// Duplicates across files are kept once.
        /// </summary>
        protected string[] GetAllDynamicObjectTypes<T>(string strAssemblyDir)
        {
            System.Collections.Generic.List<string> lstAllFound = new System.Collections.Generic.List<string>();

            DirectoryInfo di = new DirectoryInfo(strAssemblyDir);
            if (!di.Exists)
                return new string[0];

            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            AppDomain appDomain = AppDomain.CreateDomain("GetAllDynamicObjectTypes", null, setup);

            foreach (FileInfo fi in di.GetFiles("*.dll"))
            {
                try
                {
                    IAssemblyHelper helper = (IAssemblyHelper)appDomain.CreateInstanceAndUnwrap(
                        typeof(AssemblyHelper).Assembly.FullName, typeof(AssemblyHelper).FullName);

                    foreach (String str in helper.FindTypesInAssembly(fi.FullName, typeof(T)))
                    {
                        if (!lstAllFound.Contains(str)) { lstAllFound.Add(str); }
                    }
                }
                catch { }
            }

            AppDomain.Unload(appDomain); appDomain = null;

            foreach (DirectoryInfo diSub in di.GetDirectories())
            {                
                // Each subdirectory gets its own temporary domain in the recursive call, after
                // this directory's domain has been unloaded.
                String[] strSubDirFounds = GetAllDynamicObjectTypes<T>(diSub.FullName);
                if (strSubDirFounds != null)
                    foreach (string strSubDirFound in strSubDirFounds)
                        if (!lstAllFound.Contains(strSubDirFound))
                        { lstAllFound.Add(strSubDirFound); }
            }

            return lstAllFound.ToArray();
        }

        public string[] GetAllDynamicObjectTypes<T>()
        {
            // Returns an empty array for a null or empty root, instead of letting the
            // DirectoryInfo constructor throw.
            if (string.IsNullOrEmpty(AssemblyDirectory))
                return new string[0];

            return GetAllDynamicObjectTypes<T>(AssemblyDirectory);
        }

        /// <summary>
        /// Loads the plugin into the current AppDomain with no wrapper or copying. The path comes
        /// from the versioned search. A missing path throws ApplicationException directly, and any
        /// later failure is rethrown as ApplicationException with the original as inner exception.
        /// This includes CreateInstance not finding the type, or the result not being a TInterface,
        /// since the as-cast then yields null.
        /// </summary>
        public TInterface LoadDynamicObjectFromAssembly<TInterface>(string strName, string strFullTypeName) where TInterface : class
        {
            string strPath = FindAssemblyPathIncludingDynamicObjectType<TInterface>(strName, strFullTypeName);
            if (string.IsNullOrEmpty(strPath))
                throw new ApplicationException(string.Format("Type {0} in assembly directory \"{1}\" not found.", strFullTypeName, AssemblyDirectory));

            try
            {
                // Assembly.LoadFrom loads into the current domain. In the .NET Framework an
                // assembly there stays loaded until the domain itself is unloaded.
                TInterface dynamicObjWrapped = Assembly.LoadFrom(strPath).CreateInstance(strFullTypeName) as TInterface;

                if (!typeof(TInterface).IsAssignableFrom(dynamicObjWrapped.GetType()))
                    throw new InvalidOperationException(string.Format("Type {0} does not implement {1}", strFullTypeName, typeof(TInterface).FullName));

                return dynamicObjWrapped;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Could not load dynamic object " + strFullTypeName, ex);
            }
        }

        /// <summary>
        /// Same as the search-based overload, but loads from the given path with no search or
        /// version comparison.
        /// </summary>
        public TInterface LoadDynamicObjectFromAssembly<TInterface>(string strName, string strFullTypeName, string strAssemblyPath) where TInterface : class
        {
            try
            {
                TInterface dynamicObjWrapped = Assembly.LoadFrom(strAssemblyPath).CreateInstance(strFullTypeName) as TInterface;

                if (!typeof(TInterface).IsAssignableFrom(dynamicObjWrapped.GetType()))
                    throw new InvalidOperationException(string.Format("Type {0} does not implement {1}", strFullTypeName, typeof(TInterface).FullName));

                return dynamicObjWrapped;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Could not load dynamic object " + strFullTypeName, ex);
            }
        }

        public TWrapper LoadDynamicObjectFromAssembly<TWrapper, TInterface>(string strName, string strFullTypeName) where TWrapper : DynamicObjectWrapperStub<TInterface> where TInterface:class
        {
            // The search runs against TInterface, so only DLLs holding a type that implements the
            // interface qualify. The path-based overload then does the loading.
            string strPath = FindAssemblyPathIncludingDynamicObjectType<TInterface>(strName, strFullTypeName);
            if (string.IsNullOrEmpty(strPath))
                throw new ApplicationException(string.Format("Type {0} in assembly directory \"{1}\" not found.", strFullTypeName, AssemblyDirectory));

            return LoadDynamicObjectFromAssembly<TWrapper, TInterface>(strName, strFullTypeName, strPath);
        }

        /// <summary>
        /// Runs four phases in order: list the plugin's references in a throwaway domain, stage the
        /// plugin and the needed references in a unique temp folder, and copy the staging folder to
        /// the execution subfolder. Finally it creates the execution domain and the wrapper. A
        /// failure while listing references is only logged and loading continues. A failure in the
        /// later phases deletes what that phase created and throws CommonApplicationException.
        /// </summary>
        public TWrapper LoadDynamicObjectFromAssembly<TWrapper, TInterface>(string strName, string strFullTypeName, string strPathToAssembly) where TWrapper : DynamicObjectWrapperStub<TInterface> where TInterface:class
        {
            if (string.IsNullOrEmpty(AssemblyExecutionDirectory) || AssemblyExecutionDirectory == AssemblyDirectory)
                return LoadDynamicObjectFromAssemblyNoShadowCopy<TWrapper, TInterface>(strName, strFullTypeName, strPathToAssembly);

            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = false.ToString();
            // The reference-listing domain gets the plugin's folder as its private bin path.
            setup.PrivateBinPath = Path.GetDirectoryName(strPathToAssembly);
            

            Logger.LogDebug(this, "LoadDynamicObjectFromAssembly", strName,
                "Determining referenced assemblies for dynamic object {0}.", strFullTypeName);

            AppDomain appDomainDeterminingReferencedAssemblies = AppDomain.CreateDomain("LoadDynamicObjectFromAssembly", null, setup);
            // Starts empty, so a failed listing leaves only the plugin's own files to be copied.
            string[] straReferencedAssemblies = new string[0];
            try
            {
                IAssemblyHelper helper = (IAssemblyHelper)appDomainDeterminingReferencedAssemblies.CreateInstanceAndUnwrap(
                    typeof(AssemblyHelper).Assembly.FullName, typeof(AssemblyHelper).FullName);

                straReferencedAssemblies = helper.GetReferencedAssemblies(strPathToAssembly);
            }
            catch (Exception e)
            {
                CommonApplicationException ex = new CommonApplicationException("Could not determine referenced assemblies of dynamic object", e);
                HandleException(ex, "LoadDynamicObjectFromAssembly");
            }
            finally
            {
                // In finally, so the listing domain is unloaded whether or not the listing
                // succeeded.
                AppDomain.Unload(appDomainDeterminingReferencedAssemblies);
                appDomainDeterminingReferencedAssemblies = null;
            }

            Logger.LogDebug(this, "LoadDynamicObjectFromAssembly", strName,
                "{0} referenced assemblies for dynamic object {1} detected.", straReferencedAssemblies.Length, strFullTypeName);

            // --- create direcory for required assemblies
            Logger.LogDebug(this, "LoadDynamicObjectFromAssembly", strName,
                "Copy all required files for dynamic object {0} to temporary directory.", strFullTypeName);

            // Path.GetTempPath ends in a separator, so this yields a TempAssemblies folder
            // directly under the temp directory.
            string strTemporaryAssemblyFileDir = Path.GetTempPath() + "TempAssemblies";
            string strFileName = "";
            string strOldDir = Path.GetDirectoryName(strPathToAssembly) + Path.DirectorySeparatorChar;
            string strNewDir;

            try
            {
                if (!Directory.Exists(strTemporaryAssemblyFileDir))
                {
                    Directory.CreateDirectory(strTemporaryAssemblyFileDir);
                }

                // Builds a folder name from strName and the current UTC tick count, and deletes a
                // folder of that name if one exists. A failed attempt sleeps 10 ms before the
                // next, with at most 10 attempts.
                for (int i = 0; i < 10; ++i)
                {
                    try
                    {
                        strTemporaryAssemblyFileDir = Path.Combine(strTemporaryAssemblyFileDir, strName + "_" + DateTime.UtcNow.Ticks.ToString());

                        if (Directory.Exists(strTemporaryAssemblyFileDir))
                        {
                            Directory.Delete(strTemporaryAssemblyFileDir, true);
                        }

                        Directory.CreateDirectory(strTemporaryAssemblyFileDir);
                        break;
                    }
                    catch { Thread.Sleep(10); }
                }

                // Trailing separator added because file names are appended to this path by plain
                // concatenation below.
                strTemporaryAssemblyFileDir += Path.DirectorySeparatorChar;
                FileInfo fl = new FileInfo(strPathToAssembly);
                strFileName = fl.Name;

                // A plugin in a subfolder has its whole folder copied recursively, including every
                // other file there. One found directly in the root gets only the DLL plus its
                // .config and .xml files when they exist.
                if (strOldDir != AssemblyDirectory && strOldDir.StartsWith(AssemblyDirectory))        // looks like assembly is in a subdir below the assembly parent directory
                {
                    IOHelper.CopyDirectory(strOldDir, strTemporaryAssemblyFileDir, CopyDirectoryFlags.OverwriteAllFiles | CopyDirectoryFlags.Recursive, null);
                }
                else
                {
                    fl.CopyTo(strTemporaryAssemblyFileDir + fl.Name);

                    if (File.Exists(strPathToAssembly + ".config"))
                    {
                        IOHelper.CopyFile(strPathToAssembly + ".config", strTemporaryAssemblyFileDir + fl.Name + ".config", Common.IO.CopyFileFlags.OverwriteAlways);
                    }

                    if (File.Exists(strPathToAssembly + ".xml"))
                    {
                        IOHelper.CopyFile(strPathToAssembly + ".xml", strTemporaryAssemblyFileDir + fl.Name + ".xml", Common.IO.CopyFileFlags.OverwriteAlways);
                    }
                }

                // Treated as a single folder with a trailing separator: the current domain's
                // private bin path, or its application base when no private bin path is set.
                string strCurrentAppDomainPrivateBinPath = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath;
                if (string.IsNullOrEmpty(strCurrentAppDomainPrivateBinPath))
                {
                    strCurrentAppDomainPrivateBinPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                }
                if (!strCurrentAppDomainPrivateBinPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    strCurrentAppDomainPrivateBinPath += Path.DirectorySeparatorChar;
                }


                // A reference is staged only when no file of the same name is in the host's folder
                // or already in staging. Example: if the host's folder already has a Logging.dll,
                // a referenced Logging.dll is not copied. A copy that came from the plugin's
                // folder is never overwritten.
                foreach (string strReferenceAssembly in straReferencedAssemblies)
                {
                    FileInfo fl1 = new FileInfo(strReferenceAssembly);
                    if ((!File.Exists(strCurrentAppDomainPrivateBinPath + fl1.Name)) && (!File.Exists(strTemporaryAssemblyFileDir + fl1.Name)))
                    {
                        fl1.CopyTo(strTemporaryAssemblyFileDir + fl1.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                // The partly filled staging folder is removed before the failure is rethrown;
                // errors while deleting are ignored.
                try { Directory.Delete(strTemporaryAssemblyFileDir, true); }
                catch { }

                throw new CommonApplicationException(string.Format("Could not copy required files for Dynamic Object {0} to temporary directory {1}.", strFullTypeName, strTemporaryAssemblyFileDir), ex);
            }

            // --- copy required Files into subdir of execution directory
            strNewDir = AssemblyExecutionDirectory;

            Logger.LogDebug(this, "LoadDynamicObjectFromAssembly", strName,
                "Copy all required files for Dynamic Object {0} to execution directory {1}.", strFullTypeName, strNewDir);

            try
            {
                if (!Directory.Exists(strNewDir))
                {
                    Directory.CreateDirectory(strNewDir);
                }

                // The target depends only on strName, so every load with the same name copies
                // into, and runs from, the same folder.
                strNewDir += strName;

                IOHelper.CopyDirectory(
                    strTemporaryAssemblyFileDir,
                    strNewDir,
                    CopyDirectoryFlags.OverwriteOlderFiles | CopyDirectoryFlags.Recursive, null);
            }
            catch (Exception ex)
            {
                try { Directory.Delete(strNewDir, true); } catch { }

                try { Directory.Delete(strTemporaryAssemblyFileDir, true); } catch { }
                throw new CommonApplicationException(string.Format("Could not copy required files for Dynamic Object {0} to execution directory {1}.", strFullTypeName, strNewDir), ex);
            }

            // Separator added after the copy, because strNewDir is then used as a prefix for file
            // names and stored as the wrapper's ExecutionDir.
            strNewDir += Path.DirectorySeparatorChar;

            // --- delete temporary directory
            try { Directory.Delete(strTemporaryAssemblyFileDir, true); }
            catch (Exception ex)
            {
                CommonApplicationException newException = new CommonApplicationException(string.Format("Could not delete temporary directory {0}.", strTemporaryAssemblyFileDir), ex);
                HandleException(newException, "LoadDynamicObjectFromAssembly");
            }

            try
            {
                // The wrapper itself is created in the current domain. Activator.CreateInstance<T>
                // needs a public parameterless constructor and throws at run time when TWrapper
                // lacks one.
                var dynamicObjWrapper = Activator.CreateInstance<TWrapper>();

                AppDomainSetup execSetup = AppDomain.CurrentDomain.SetupInformation;

                // Picks the DLL's own .config if present, otherwise the first .config that
                // Directory.GetFiles returns in the folder. With neither, the host's configuration
                // file setting is kept.
                if (File.Exists(strNewDir + strFileName + ".config"))
                {
                    execSetup.ConfigurationFile = strNewDir + strFileName + ".config";
                }
                else
                {
                    string[] strConfigs = Directory.GetFiles(strNewDir, "*.config");
                    if (strConfigs != null && strConfigs.Length > 0)
                    {
                        execSetup.ConfigurationFile = strConfigs[0];
                    }
                }

                // The execution domain is named after strName. Init gets the copied DLL path
                // before CreateNewWrappedObject is called, and ExecutionDir is set afterwards
                // because UnloadWrappedObject deletes that folder.
                AppDomain execDomain = AppDomain.CreateDomain(strName, null, execSetup);
                dynamicObjWrapper.Init(execDomain, strNewDir + strFileName, strFullTypeName);
                dynamicObjWrapper.CreateNewWrappedObject();
                dynamicObjWrapper.ExecutionDir = strNewDir;
                dynamicObjWrapper.Name = strName;

                return dynamicObjWrapper;
            }
            catch (Exception ex)
            {
                try
                {
                    // Removes the copied execution folder when wrapper creation fails, ignoring
                    // errors while deleting.
                    Directory.Delete(strNewDir, true);
                }
                catch
                {
                }

                throw new CommonApplicationException("Could not load Dynamic Object " + strFullTypeName, ex);
            }
        }

        /// <summary>
        /// Used when no separate execution directory is in use. The domain probes and reads
        /// configuration from the plugin's original folder. ExecutionDir is that folder without a
        /// trailing separator, unlike the copying path.
        /// </summary>
        private TWrapper LoadDynamicObjectFromAssemblyNoShadowCopy<TWrapper, TInterface>(string strName, string strFullTypeName,
            string strPathToAssembly) where TWrapper : DynamicObjectWrapperStub<TInterface> where TInterface:class
        {
            string strOldDir = Path.GetDirectoryName(strPathToAssembly);

            try
            {
                var dynamicObjWrapper = Activator.CreateInstance<TWrapper>();

                AppDomainSetup execSetup = AppDomain.CurrentDomain.SetupInformation;
                execSetup.PrivateBinPath = strOldDir;

                // Same choice as the copying path: the DLL's own .config, otherwise the first
                // .config found in its folder.
                if (File.Exists(strPathToAssembly + ".config"))
                {
                    execSetup.ConfigurationFile = strPathToAssembly + ".config";
                }
                else
                {
                    string[] strConfigs = Directory.GetFiles(strOldDir, "*.config");
                    if (strConfigs != null && strConfigs.Length > 0)
                    {
                        execSetup.ConfigurationFile = strConfigs[0];
                    }
                }

                AppDomain execDomain = AppDomain.CreateDomain(strName, null, execSetup);
                dynamicObjWrapper.Init(execDomain, strPathToAssembly, strFullTypeName);
                dynamicObjWrapper.CreateNewWrappedObject();
                dynamicObjWrapper.ExecutionDir = strOldDir;
                dynamicObjWrapper.Name = strName;

                return dynamicObjWrapper;
            }
            catch (Exception ex)
            {
                throw new CommonApplicationException("Could not load Dynamic Object " + strFullTypeName, ex);
            }
        }

        public TWrapper CreateChild<TWrapper>(TWrapper wrapperStub) where TWrapper : class, IDynamicObjectWrapperStub
        {
            // The as-cast returns null when the stub's child is not a TWrapper.
            return wrapperStub.CreateChild() as TWrapper;
        }

        /// <summary>
        /// Unloads and then deletes ExecutionDir; for plugins loaded without copying, the source
        /// folder is kept. Both steps log errors instead of throwing.
        /// </summary>
        public void UnloadWrappedObject(IDynamicObjectWrapperStub wrapperStub)
        {
            // A null stub, or one with nothing loaded, is ignored entirely, and its execution
            // folder is not deleted either.
            if (wrapperStub != null && wrapperStub.WrappedObjectLoaded())
            {
                try
                {
                    Logger.LogDebug(this, "UnloadWrappedObject", wrapperStub.Name, "Unload External Dynamic Object {0}.", wrapperStub.Name);
                    wrapperStub.UnloadWrappedObject();
                }
                catch (Exception ex)
                {
                    CommonApplicationException ceaEx = new CommonApplicationException(
                        string.Format("Error unloading Dynamic Object {0}.", wrapperStub.Name), ex);
                    HandleException(ceaEx, "UnloadWrappedObject");
                }

                try
                {
                    // Unloading comes first and runs even when deletion will fail, and a failed
                    // unload does not stop the deletion attempt.
                    if (!string.IsNullOrEmpty(AssemblyExecutionDirectory) && AssemblyExecutionDirectory != AssemblyDirectory)
                        Directory.Delete(wrapperStub.ExecutionDir, true);
                }
                catch (Exception ex)
                {
                    CommonApplicationException ceaEx = new CommonApplicationException(
                        string.Format("Error deleting execution directory {0} for Dynamic Object {1}.", wrapperStub.ExecutionDir, wrapperStub.Name), ex);
                    HandleException(ceaEx, "UnloadWrappedObject");
                }
            }
        }
       
        /// <summary>
        /// Formats the exception through the logger and writes it at error level with an empty name
        /// argument. It never rethrows, so callers continue after it.
        /// </summary>
        private void HandleException(Exception ex, string strAction)
        {
            string strLogMessage = Logger.FormatExceptionLogString(ex);
            Logger.LogError(this, strAction, "", strLogMessage);
        }
    }
}
