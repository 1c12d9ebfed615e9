/*
 * Finds Node.js script manifests under a directory tree and checks the files beside each manifest,
 * either against a detached signature or by computing one combined hash. The scan is an instance
 * method that uses the logger. The integrity and hash helpers are static and look only at the
 * manifest's own directory, not at its subdirectories.
 */
using Evtaria.Common.Logging;
using Evtaria.Common.Security;
using Evtaria.Modules.Manifest;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS
{
    /// <summary>
    /// NotApplicable means the script directory has no .sig file, so no signature was checked.
    /// </summary>
    public enum IntegrityStates
    {
        NotApplicable = 0,
        Valid = 1,
        Invalid = 2,
    }

    public class NodeJSManager
    {
        /// <summary>
        /// Key material passed unchanged to CryptHelper.VerifyFilesSignature and used by
        /// CheckIntegrity for every script.
        /// </summary>
        private const string SIGNATURE_VERIFICATION_KEY = "BgIAAACkAABSU0ExAAQAAAEAAQAlU98dE32VreUcXqHJrcSMoUIgTqvlXif175aQ0GK5W+/Fhvr+DE9c+1bq45vigpHUCH52/DqCWFFypJTLY5NvzDq6/NFG/8QuZOsyd+pqzHPwacxBFZAYE437NJqeqshZVcFXurfgmI3Du1s0SHxk/rcbxft8+fkw3VMop5pVvQ==";

        public CTraceLogger Logger { get; private set; }

        public string BaseDirectory { get; private set; }

        public NodeJSManager(CTraceLogger logger, string baseDirectory)
        {
            this.BaseDirectory = baseDirectory;
            this.Logger = logger;
        }

        /// <summary>
        /// Walks the tree depth-first, adding a directory's own manifest before those of its
        /// subdirectories. A missing directory yields an empty list, and a manifest that fails to
        /// parse is logged and skipped, so the scan continues.
        /// </summary>
        public List<ModuleManifest> GetAllScriptManifests(string directory)
        {
            var result = new List<ModuleManifest>();

            var directoryInfo = new DirectoryInfo(directory);

            if (!directoryInfo.Exists)
            {
                return result;
            }

            var manifestPath = Path.Combine(directory, "manifest.json");

            if (File.Exists(manifestPath))
            {
                try
                {
                    var manifest = ModuleManifest.FromJsonFile(manifestPath);
                    result.Add(manifest);
                }
                catch (Exception ex)
                {
                    this.Logger.LogError(this, "GetAllScriptManifests", "", $"Could not parse manifest at {manifestPath}: " + this.Logger.FormatExceptionLogString(ex));
                }
            }

            foreach (var subDirectory in directoryInfo.GetDirectories())
            {
                var subDirResults = GetAllScriptManifests(subDirectory.FullName);
                if (subDirResults != null)
                {
                    result.AddRange(subDirResults);
                }
            }

            return result;
        }

        static internal IntegrityStates CheckIntegrity(ModuleManifest manifest)
        {
            string[] fileTypesToSign = new string[] { ".js" };
            var directory = Path.GetDirectoryName(manifest.FilePath);
            // If several .sig files exist, only the first one returned is used.
            string sigFile = Directory.GetFiles(directory, "*.sig", SearchOption.TopDirectoryOnly).FirstOrDefault();
            var filesToVerify = Directory.GetFiles(directory, "*.*", SearchOption.TopDirectoryOnly).Where(f => fileTypesToSign.Any(p => f.EndsWith(p, StringComparison.OrdinalIgnoreCase))).ToList();
            // The manifest itself is always in the signed set along with the top-level .js files,
            // so both fall under the signature.
            filesToVerify.Add(manifest.FilePath);

            if (string.IsNullOrEmpty(sigFile))
            {
                return IntegrityStates.NotApplicable; //There is no signature file, integrity check not applicable
            }

            byte[] signature = File.ReadAllBytes(sigFile);
            bool bValid = new CryptHelper().VerifyFilesSignature(SIGNATURE_VERIFICATION_KEY, filesToVerify, signature);

            if (bValid)
            {
                return IntegrityStates.Valid;
            }
            else
            {
                return IntegrityStates.Invalid;
            }
        }

        static internal string GetScriptFilesHash(ModuleManifest manifest)
        {
            // A null manifest gives a null hash; otherwise every top-level .js and .json file,
            // including manifest.json, feeds one combined hash.
            if (manifest == null) return null;

            string[] fileTypesToHash = new string[] { ".js", ".json" };

            //Hash all files immediately in Script directory
            var filesToCheck = Directory.GetFiles(Path.GetDirectoryName(manifest.FilePath), "*.*", SearchOption.TopDirectoryOnly).Where(f => fileTypesToHash.Any(p => f.EndsWith(p, StringComparison.OrdinalIgnoreCase))).ToList();
            return new CryptHelper().ComputeFilesHash(filesToCheck);
        }

    }
}
