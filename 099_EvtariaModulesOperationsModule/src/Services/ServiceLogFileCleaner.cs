/*
 * Periodically prunes *.log files under the configured logging directory, including subfolders. A
 * timer runs a cleaning pass right away and then every TaskTimeIntervall minutes. Each pass
 * rescans the directory into m_listLogFiles, sorted newest first. It then deletes files older than
 * MaxFileAge days and, if the folder is still larger than MaxLogFolderSize MB, removes old files
 * one at a time. The list is shared under m_lockListLogFiles. m_resetEvent is reset at the start
 * of each pass and set when the timer is stopped, so a running pass can notice a stop request
 * between its phases and during the scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Timer;


namespace Evtaria.Modules.OperationsModule.Services
{
    class ServiceLogFileCleaner : ServiceBase
    {
        private string LoggingDir { get; set; }

        private CallbackTimer m_timerCleanLogs = null;
        /// <summary>
        /// Holds the snapshot from the last scan. It is read and replaced only while
        /// m_lockListLogFiles is held.
        /// </summary>
        private List<LogFile> m_listLogFiles = new List<LogFile>();
        private object m_lockListLogFiles = new object();
        /// <summary>
        /// Acts as a stop flag: it is set by StopTimerCleanLogs and polled with WaitOne(0), which
        /// checks the flag without blocking.
        /// </summary>
        private ManualResetEvent m_resetEvent = new ManualResetEvent(false);

        [ConfigurationParam]
        public int MaxFileSize
        {
            get { return m_nMaxFileSize; }
            set { m_nMaxFileSize = 0; }
        }

        /// <summary>
        /// Age limit in days. A value of 0 or less turns off age-based deletion and also disables
        /// the size-based loop.
        /// </summary>
        [ConfigurationParam]
        public int MaxFileAge
        {
            get { return m_nMaxFileAge; }
            set { m_nMaxFileAge = value; }
        }

        /// <summary>
        /// Size limit in megabytes, compared against the summed file sizes divided by 1024 twice. A
        /// value of 0 or less turns off the size check.
        /// </summary>
        [ConfigurationParam]
        public int MaxLogFolderSize
        {
            get { return m_nMaxLogFolderSize; }
            set { m_nMaxLogFolderSize = value; }
        }

        /// <summary>
        /// Minutes between cleaning passes, used as the timer period.
        /// </summary>
        [ConfigurationParam]
        public int TaskTimeIntervall
        {
            get { return m_nTaskTimeIntervall; }
            set { m_nTaskTimeIntervall = value; }
        }

        private int m_nMaxFileSize;
        private int m_nMaxFileAge;
        private int m_nMaxLogFolderSize;
        private int m_nTaskTimeIntervall;

        /// <summary>
        /// Restarts the timer so the new period takes effect, then lets the parent service apply
        /// its configuration update.
        /// </summary>
        public void OnNewCleanerSettings()
        {
            RestartCleaner();
            ParentService.PerformConfigurationUpdate();
        }

        protected ServiceLogFileCleaner(OperationsModuleSubService parentService)
            : base(parentService, "LogFileCleaner")
        {
        }

        /// <summary>
        /// Returns the single shared instance and rebinds it to the given parent service on later
        /// calls.
        /// </summary>
        public static ServiceLogFileCleaner Create(OperationsModuleSubService parentService)
        {
            if (Instance == null)
            {
                Instance = new ServiceLogFileCleaner(parentService);
            }
            else
            {
                Instance.ParentService = parentService;
            }
            return Instance;
        }

        public static ServiceLogFileCleaner Instance { get; private set; }


        /// <summary>
        /// Discards any earlier scan and takes the logging directory from the main module's
        /// settings. The cleaner starts only when that directory is set.
        /// </summary>
        protected override void OnStart()
        {
            lock (this.m_lockListLogFiles)
            {
                this.m_listLogFiles = new List<LogFile>();
            }

            if (OperationsModuleMain.Instance != null)
            {
                this.LoggingDir = ((MainModule)OperationsModuleMain.Instance).ModuleSettings.LoggingDirectory;
                if (!string.IsNullOrEmpty(this.LoggingDir))
                {
                    Logger.LogInfo("Log directory found; Path: " + this.LoggingDir);
                    this.StartCleaner();
                }
                else
                {
                    Logger.LogError("LogFileCleaner couldn't be started because no path to a log directory was found");
                    this.ParentService.HandleException("Cleaner couldn't be started. No path to log directory was found. ", new Exception(), 17000);
                }
            }
            else
            {
                Logger.LogError("LogFileCleaner couldn't be started because no OperationsModuleMain instance was found");
            }
        }

        protected override void OnStop()
        {
            StopCleaner();
        }

        public override void OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            base.OnNewModuleSettings(moduleSettings);

            // A restart happens only for initialized settings that name a non-empty directory
            // different from the current one. Other setting changes do not restart the cleaner.
            if (moduleSettings.Initialized && !string.IsNullOrEmpty(moduleSettings.LoggingDirectory) && moduleSettings.LoggingDirectory != this.LoggingDir)
            {
                this.LoggingDir = moduleSettings.LoggingDirectory;
                Logger.LogDebug("Log directory changed; New path: " + this.LoggingDir);

                Logger.LogDebug("Restarting LogFileCleaner");
                RestartCleaner();
            }
        }

        private void StartCleaner()
        {
            Logger.LogInfo("LogFileCleaner is started");
            StartTimerCleanLogs();
        }

        private void StopCleaner()
        {
            this.StopTimerCleanLogs();
            lock (this.m_lockListLogFiles)
            {
                if (this.m_listLogFiles != null)
                {
                    this.m_listLogFiles.Clear();
                }
            }
            Logger.LogInfo("LogFileCleaner was stopped");
        }

        private void StartTimerCleanLogs()
        {
            if (this.m_timerCleanLogs == null)
            {
                // A due time of zero makes the first pass run immediately. The period is
                // TaskTimeIntervall minutes, so an interval of 15 runs a pass every 15 minutes.
                this.m_timerCleanLogs = new CallbackTimer(new TimerCallback(StartTaskCleanLogs), this, TimeSpan.FromSeconds(0.0), TimeSpan.FromMinutes((double)this.m_nTaskTimeIntervall));
            }
            else
            {
                this.m_timerCleanLogs.Change(TimeSpan.FromSeconds(0.0), TimeSpan.FromMinutes((double)this.m_nTaskTimeIntervall));
            }
            if (!this.m_timerCleanLogs.IsStarted)
            {
                Logger.LogDebug("Starting cleaning logs...");
                this.m_timerCleanLogs.Start();
            }
        }

        /// <summary>
        /// Timer callback for one cleaning pass. Exceptions that escape CleanLogs are only logged
        /// at debug level, so the timer keeps running.
        /// </summary>
        private void StartTaskCleanLogs(Object target)
        {
            try
            {
                // Clears any earlier stop request so that this pass can run. A stop issued during
                // the pass sets the event again and is seen at the next check.
                m_resetEvent.Reset();
                CleanLogs();
            }
            catch (Exception error)
            {
                Logger.LogDebug("Failed to clean logs." + error.ToString());
            }
        }

        private void StopTimerCleanLogs()
        {
            if (this.m_timerCleanLogs != null && this.m_timerCleanLogs.IsStarted)
            {
                Logger.LogDebug("Stopping cleaning logs...");
                // The event is set before the timer stops so that a pass already in progress sees
                // the request at its next WaitOne(0) check.
                this.m_resetEvent.Set();
                this.m_timerCleanLogs.Stop();
                Logger.LogDebug("Cleaning logs stopped");
            }
        }

        /// <summary>
        ///  After making a change to LoggingDir or the main config file,
        ///  the cleaner needs to be restarted. Otherwise, some file paths may not be changed or updated.
        /// </summary>
        private void RestartCleaner()
        {
            // Clears the cached scan between stopping and starting, so the next pass begins from a
            // fresh directory listing.
            this.StopTimerCleanLogs();
            lock (this.m_lockListLogFiles)
            {
                if (this.m_listLogFiles != null)
                {
                    this.m_listLogFiles.Clear();
                }
            }
            this.StartTimerCleanLogs();
            Logger.LogDebug("LogFileCleaner restarted");
        }

        /// <summary>
        /// One pass runs three steps in order: make sure the directory exists, rescan the files,
        /// and then delete by age and by total size. Each step catches its own failures and reports
        /// them with a numeric code to the parent service.
        /// </summary>
        private void CleanLogs()
        {
            //try to create directory, if one with the specified name at LoggingDir not exists
            try
            {
                // CreateDirectory does nothing when the directory already exists, so this call
                // only acts on a missing directory.
                Directory.CreateDirectory(LoggingDir);
            }
            catch (Exception error)
            {
                Logger.LogError("Could not create or access logs directory");
                ParentService.HandleException("Could not create or access logs directory", error, 17001);
                StopCleaner();
            }

            // Add all log files in to a list 
            try
            {
                readFiles();
            }
            catch (Exception error)
            {
                Logger.LogError(error.ToString());
                ParentService.HandleException( "Failed to read log files.", error, 17002);
                //Try to fix cleaner
                Thread.Sleep(5000);
                // After a failed scan, the pass waits five seconds and restarts the timer. The
                // restart uses a zero due time, which schedules a new pass at once.
                RestartCleaner();
            }

            // lowerAgeLimit lowers the age threshold step by step. logFolderSize is in bytes.
            // removedFileSize receives the bytes freed by each single deletion.
            int lowerAgeLimit = 0;
            double logFolderSize = 0;
            long removedFileSize = 0;

            try
            {
                // Delete deprecated logs
                if (MaxFileAge > 0 && !this.m_resetEvent.WaitOne(0))
                {
                    // A bulk deletion of every listed file older than MaxFileAge days. Deleted
                    // files are also removed from the list, so the size sum below counts only what
                    // is left.
                    DeleteDeprecatedLogs(MaxFileAge, false);
                }

                // Start deletion process until the MaxLogFolderSize is not exceeded
                if (MaxLogFolderSize > 0 && !this.m_resetEvent.WaitOne(0))
                {
                    //calculate the folder size
                    lock (this.m_lockListLogFiles)
                    {
                        // Sums the sizes from the scan in bytes, without reading the disk again.
                        foreach (LogFile logFile in this.m_listLogFiles)
                        {
                            logFolderSize += logFile.FileSize;
                        }
                    }

                    //delete files until the folder is small enough
                    while (logFolderSize / 1024.0 / 1024.0 > this.m_nMaxLogFolderSize)
                    {
                        // Tightens the threshold until enough space is freed. For example, with
                        // MaxFileAge 10 and a 600 MB folder against a 500 MB limit, each loop
                        // deletes one file older than 10 days. When none is left, lowerAgeLimit
                        // rises and the threshold drops to 9 days, then 8, and so on. The loop
                        // stops once the threshold would reach 0, so files modified within the
                        // last day are never removed by this loop.
                        if (MaxFileAge - lowerAgeLimit > 0)
                        {
                            //when deleting files, try to keep at least MaxFileAge days of logs
                            removedFileSize = DeleteDeprecatedLogs(MaxFileAge - lowerAgeLimit, true);
                            // Zero means no file was deleted at this threshold: none was old
                            // enough, the deletion failed, or the file was empty. In each of these
                            // cases the threshold moves down one day.
                            if (removedFileSize == 0)
                            {
                                lowerAgeLimit++; // On each loop, previous oldest file is going to be deleted. 
                            }
                                                 // That's why lower limit of new age interval needs to increase by each loop.
                            else
                            {
                                // Subtracting the freed bytes keeps the running total in step with
                                // the list without rescanning the folder.
                                logFolderSize -= removedFileSize;
                            }
                        }
                        else
                        {
                            // Once the threshold would fall to zero days, the size limit is left
                            // exceeded rather than deleting the newest logs.
                            break;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Code 17000 is the same code OnStart uses when no log directory is configured.
                ParentService.HandleException("Failed to clean logs.", error, 17000);
                Logger.LogError(error.ToString());
            }
        }

        /// <summary>
        /// Deletes logs older than nMaximumAge
        /// </summary>
        /// <param name="nMaximumAge"> Age in days, after which a cleaner is allowed to delete logs </param>
        ///Returns the size of the deleted logs in bytes
        private long DeleteDeprecatedLogs(int nMaximumAge, bool decreaseFolderSize)
        {
            // Ages are measured in local time, matching the local LastWriteTime recorded by
            // readFiles.
            DateTime currentDate = DateTime.Now;
            double ageDifference;
            long removedFileSize = 0;

            //contains all logFiles, that have been deleted
            List<LogFile> listDeletedFiles = new List<LogFile>();

            lock (this.m_lockListLogFiles)
            {
                Logger.LogDebug("Deleting deprecated logs; MaxAge: " + nMaximumAge.ToString() + " days");
                foreach (LogFile logFile in this.m_listLogFiles)
                {
                    try
                    {
                        // Age is a fractional day count and must be strictly greater than the
                        // limit. With a limit of 7 days, a file modified 7.5 days ago is deleted,
                        // and one modified exactly 7 days ago is kept.
                        ageDifference = currentDate.Subtract(logFile.LastModifyDate).TotalDays;

                        if (ageDifference > nMaximumAge)
                        {
                            // The file is deleted on disk first. Only when that succeeds is it
                            // added to listDeletedFiles, so a failed delete leaves the entry in
                            // the list and adds nothing to the returned size.
                            File.Delete(logFile.FullFilePath);
                            //save file, that is going to be deleted
                            listDeletedFiles.Add(logFile);
                            if (decreaseFolderSize)
                            {
                                //delete only one log file
                                Logger.LogInfo("Log file " + logFile.FullFilePath + " was deleted because the logs directory exceeded a size of " + this.m_nMaxLogFolderSize.ToString() + " MB");
                                // In size mode, the pass stops after the first file past the
                                // limit. Because the list is sorted newest first, this is the most
                                // recently modified file that is older than nMaximumAge.
                                removedFileSize = logFile.FileSize;
                                break;
                            }
                            else
                            {
                                Logger.LogInfo("Log file " + logFile.FullFilePath + " was deleted because it was older than " + nMaximumAge.ToString() + " days");
                                removedFileSize += logFile.FileSize;
                            }
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Permission errors and other failures are logged per file, and the loop
                        // goes on with the remaining files.
                        Logger.LogError("Failed to delete file " + logFile.FullFilePath + ". Insufficient permissions");
                    }
                    catch (Exception error)
                    {
                        Logger.LogError("Failed to delete file " + logFile.FullFilePath + "." + error.ToString());
                    }
                }

                //remove deleted files from list
                foreach (LogFile f in listDeletedFiles)
                {
                    // Entries are removed only after the loop, because changing a List during
                    // foreach over it throws.
                    this.m_listLogFiles.Remove(f);
                }
                Logger.LogDebug("Finished deleting deprecated logs");
                // Returns the bytes freed: the sum of all deleted files in age mode, or the size
                // of the single deleted file in size mode.
                return removedFileSize;
            }
        }

        /// <summary>
        /// Reads all files with the extension '.log' at LoggingDir
        /// </summary>
        /// Already existing list m_listLogFiles will be refilled or created
        private void readFiles()
        {
            // logDir stays null if the directory cannot be accessed. The cleaner is then stopped
            // below instead of scanning.
            DirectoryInfo logDir = null;

            //get folder
            try
            {
                // Security failures and other failures are reported separately, but both use code
                // 17001.
                logDir = new DirectoryInfo(LoggingDir);
            }
            catch (System.Security.SecurityException error)
            {
                Logger.LogError("Failed to access logs directory. Insufficient read permissions");
                ParentService.HandleException("Failed to access logs directory. Insufficient read permissions", error, 17001);
            }
            catch (Exception error)
            {
                Logger.LogError("Failed to access logs directory. " + error.ToString());
                ParentService.HandleException("Failed to access logs directory. ", error, 17001);
            }

            //try to enumerate every file type with extension .log
            lock (m_lockListLogFiles)
            {
                // The old list is cleared and refilled under the lock, so readers never see a
                // half-built list. Afterwards it is replaced by a copy sorted by LastModifyDate,
                // newest first.
                if (logDir != null && m_listLogFiles != null)
                {
                    // First Delete old reference, because the requested file references might have been changed or removed
                    // Add afterwards all found file references to the table with the lock() included so no one will read it mid-operation
                    m_listLogFiles.Clear();

                    // Searches the directory and all its subdirectories for the *.log pattern.
                    foreach (FileInfo fileInfo in logDir.EnumerateFiles("*.log", SearchOption.AllDirectories))
                    {
                        // A stop request ends the scan at once. The list keeps the files added so
                        // far, and the sort step is skipped.
                        if (this.m_resetEvent.WaitOne(0))
                        {
                            return;
                        }
                        try
                        {
                            // Archived is true when the directory path contains Archive. The check
                            // is case-sensitive.
                            m_listLogFiles.Add(new LogFile
                            {
                                FilePath = fileInfo.DirectoryName,
                                FullFilePath = fileInfo.FullName,
                                FileSize = fileInfo.Length,
                                Archived = fileInfo.DirectoryName.Contains("Archive"), //If the path of the logFile contains this folder
                                LastModifyDate = fileInfo.LastWriteTime,
                            });
                        }
                        catch(Exception error)
                        {
                            Logger.LogError("Failed to read log file; " + error.ToString());
                        }
                    }
                }
                else
                {
                    StopCleaner();
                }

                //Sort the List, putting the youngest file at the beginning
                m_listLogFiles = m_listLogFiles.OrderByDescending(f => f.LastModifyDate).ToList();
            }
        }
    }

    /// <summary>
    /// Snapshot of one log file taken during a scan. Size and date are not refreshed until the next
    /// scan.
    /// </summary>
    class LogFile
    {
        public string FilePath { get; set; }
        public string FullFilePath { get; set; }
        public bool Archived { get; set; }
        /// <summary>
        /// Size in bytes, as reported by FileInfo.Length.
        /// </summary>
        public long FileSize { get; set; }
        /// <summary>
        /// Local last-write time, used both to sort the list and to compute ages in days.
        /// </summary>
        public DateTime LastModifyDate { get; set; }
    }
}
