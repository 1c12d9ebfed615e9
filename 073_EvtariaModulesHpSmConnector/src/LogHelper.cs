/*
 * Serializes any object to a UTF-8 JSON string for logging, using DataContractJsonSerializer on
 * the object's runtime type and returning an empty string for null.
 */
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Evtaria.Modules.HpSmConnector
{
    public class LogHelper
    {
        public static string GetJSONString(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                var ser = new DataContractJsonSerializer(obj.GetType());
                ser.WriteObject(stream, obj);

                stream.Position = 0;

                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
