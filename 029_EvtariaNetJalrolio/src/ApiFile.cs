/*
 * Holds a file's bytes, name and content type.
 */
namespace Evtaria.Net.Jalrolio {
    public class ApiFile {
        public byte[] Content { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Zero when Content is null.
        /// </summary>
        public long Length => this.Content?.Length ?? 0;

        public string ContentType { get; set; }
    }
}
