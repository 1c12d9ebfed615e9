/*
 * Finds Node.js script modules on disk and checks their signatures. GetAllScriptManifests walks a
 * directory tree depth-first and parses each manifest.json it meets. When a manifest fails to
 * parse, it logs the error and carries on instead of throwing, so one broken module never stops
 * the scan. CheckIntegrity then takes a parsed manifest and verifies the top-level .js files
 * beside it, plus the manifest itself, against the first .sig file in that folder using the
 * embedded verification key.
 */
using Evtaria.Common.Logging;
using Evtaria.Common.Security;
using Evtaria.Modules.ChannelHost.SubModule;
using Evtaria.Modules.Manifest;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace Evtaria.Modules.ChannelHost.ChannelTypes.NodeJS
{
	public class NodeJSManager
	{
        const string SIGNATURE_VERIFICATION_KEY = "BgIAAACkAABSU0ExAAQAAAEAAQAlU98dE32VreUcXqHJrcSMoUIgTqvlXif175aQ0GK5W+/Fhvr+DE9c+1bq45vigpHUCH52/DqCWFFypJTLY5NvzDq6/NFG/8QuZOsyd+pqzHPwacxBFZAYE437NJqeqshZVcFXurfgmI3Du1s0SHxk/rcbxft8+fkw3VMop5pVvQ==";
        public CTraceLogger Logger { get; private set; }

		public string BaseDirectory { get; private set; }

		public NodeJSManager(CTraceLogger logger, string baseDirectory)
		{
			BaseDirectory = baseDirectory;
			Logger = logger;
		}

		/// <summary>
		/// Returns every manifest under directory: the directory's own first, then those of each
		/// subfolder in turn. A missing directory gives an empty list, never null.
		/// </summary>
		public List<ModuleManifest> GetAllScriptManifests(string directory)
		{
			var manifests = new List<ModuleManifest>();

			var dirInfo = new DirectoryInfo(directory);
			if (!dirInfo.Exists)
			{
				return manifests;
			}

			var manifestPath = Path.Combine(directory, "manifest.json");

			if (File.Exists(manifestPath))
			{
				try
				{
					var manifest = ModuleManifest.FromJsonFile(manifestPath);
					manifests.Add(manifest);
				}
				catch(Exception ex)
				{
					//module not valid
					Logger.LogError(this, nameof(GetAllScriptManifests), String.Empty, $"Could not parse manifest at {manifestPath}: {Logger.FormatExceptionLogString(ex)}");
				}
			}

			var subDirs = dirInfo.GetDirectories();

			foreach (var di in subDirs)
			{
				var dirManifests = GetAllScriptManifests(di.FullName);

				if (dirManifests != null)
				{
					manifests.AddRange(dirManifests);
				}
			}

			return manifests;
		}



		/// <summary>
		/// Returns NotApplicable when the manifest's folder has no .sig file at its top level.
		/// Otherwise it returns Valid only if the signature verifies over the folder's .js files
		/// together with the manifest file. If several .sig files exist, only the first one
		/// returned is used.
		/// </summary>
		internal static IntegrityStates CheckIntegrity(ModuleManifest manifest)
		{
            string[] fileTypesToSign = { ".js" };
            var scriptDir = Path.GetDirectoryName(manifest.FilePath);

            string sigFile = Directory.GetFiles(scriptDir, "*.sig", SearchOption.TopDirectoryOnly)
                                                  .FirstOrDefault();

            // Only the top level of the script folder is collected, so .js files in subfolders are
            // not part of the check; the extension match ignores case, so ".JS" counts too.
            var filesToVerify = Directory.GetFiles(scriptDir, "*.*", SearchOption.TopDirectoryOnly)
                                         .Where(f => fileTypesToSign.Any(p => f.EndsWith(p, StringComparison.OrdinalIgnoreCase)))
                                         .ToList();
            // The manifest file is always included in the verified set, so editing it also makes
            // the check fail.
            filesToVerify.Add(manifest.FilePath);


            if (string.IsNullOrEmpty(sigFile))
            {
                return IntegrityStates.NotApplicable;
            }
            byte[] signature = File.ReadAllBytes(sigFile);
            var cryptHelper = new CryptHelper();
            if (cryptHelper.VerifyFilesSignature(SIGNATURE_VERIFICATION_KEY, filesToVerify, signature))
            {
                return IntegrityStates.Valid;
            }
            return IntegrityStates.Invalid;
		}
	}
}
