// Stand-in for LitJson's JsonMapper: object to JSON text and back over public fields and properties, handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
    public class JsonMapper
    {
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }

        public static T ToObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }
}
