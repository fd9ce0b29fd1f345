using System.IO;
using System.Json;

namespace VelreVo
{
    public static class TTJsonHelper
    {
        public static JsonObject jsonToArray(string json)
        {
            JsonObject jsObj1 = (JsonObject)JsonValue.Load(new StringReader(json));
            return jsObj1;
        }
    }
}
