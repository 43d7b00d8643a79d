using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace TorsaNia.Core
{
    internal class KeySerializer
    {
        public Key DeSerializeObject(string path)
        {
            // The file is closed after reading, also when deserializing throws.
            using (Stream stream = File.OpenRead(path))
            {
                return (Key)new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
