using System.IO;
using System.Reflection;


namespace Evtaria.Common.Resources
{
    /// <summary>
    /// A resource's name is its type's namespace, a dot, and the resource name.
    /// </summary>
    public static class ManifestResourceHelper
    {
        /// <summary>
        /// Returns the content of an resource inside the listed assembly via an string.
        /// </summary>
        public static string GetResourceAsString(Assembly assembly, string resourceName)
        {
            // When the resource is missing, the stream is null and the StreamReader constructor
            // throws ArgumentNullException.
            using (TextReader tr = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return tr.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns an read stream from the assembly location of the given type.
        /// </summary>
        public static Stream GetResource(System.Type type, string resourceName)
        {
            // Returns null when no resource has that name. The caller owns and must dispose the
            // stream.
            return type.Assembly.GetManifestResourceStream((type.Namespace + "." + resourceName));
        }

        /// <summary>
        /// Returns the content of an resource inside the assembly location of the given type via an string.
        /// </summary>
        public static string GetResourceAsString(System.Type type, string resourceName)
        {
            using (TextReader tr = new StreamReader(type.Assembly.GetManifestResourceStream((type.Namespace + "." + resourceName))))
            {
                return tr.ReadToEnd();
            }
        }
    }
}
