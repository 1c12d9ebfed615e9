using System;
using System.Collections.Generic;
using System.IO;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Represents information about a successfully uploaded file.
    /// </summary>
    [Serializable]
    public class UploadedFile
    {
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadedFile"/> class.
        /// </summary>
        public UploadedFile()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadedFile"/> class.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public UploadedFile(string filePath)
        {
            // Keeps only the file name; the directory part of the path is dropped.
            FileName = Path.GetFileName(filePath);
        }
    }
}
