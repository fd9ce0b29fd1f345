using System.IO;
using System.Json;

namespace VelreVo
{
    public static class TTJsonHelper
    {
        public static JsonObject jsonToArray(string json)
        {
            return (JsonObject)JsonValue.Load(new StringReader(json));
        }
    }
}
