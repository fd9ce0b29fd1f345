/*
 * Parses JSON text as a JsonObject; a top-level array or plain value makes the cast throw.
 */
using System.IO;
using System.Json;

namespace VelreVo
{
    public static class TTJsonHelper
    {
        public static JsonObject jsonToObject(string json)
        {
            return (JsonObject)JsonValue.Load(new StringReader(json));
        }
    }
}
