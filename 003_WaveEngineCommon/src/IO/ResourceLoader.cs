using System.IO;
using System.Reflection;

namespace WaveEngine.Common.IO
{
    /// <summary>
    /// Reads resources embedded in an assembly, by their full manifest name.
    /// A missing resource throws FileNotFoundException with its name.
    /// </summary>
    public static class ResourceLoader
    {
        /// <summary>
        /// Reads the resource as text.
        /// </summary>
        public static string GetEmbeddedTextFile(Assembly assembly, string resourceName)
        {
            using (var reader = new StreamReader(Open(assembly, resourceName)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Reads the resource's bytes.
        /// </summary>
        public static byte[] GetEmbeddedResourceData(Assembly assembly, string resourceName)
        {
            using (var stream = Open(assembly, resourceName))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static Stream Open(Assembly assembly, string resourceName)
        {
            Stream stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                throw new FileNotFoundException("Embedded resource not found: " + resourceName, resourceName);
            }

            return stream;
        }
    }
}
