// Stand-in for the LitJson fork the game was built with: JsonMapper.ToJson(obj, prettyPrint), added to the LitJson package's JsonMapper.
using LitJson;

/// <summary>
/// In the global namespace so that callers in any namespace find it without importing one.
/// </summary>
public static class LitJsonForkJsonMapper
{
    extension(JsonMapper)
    {
        public static string ToJson(object obj, bool prettyPrint)
        {
            var writer = new JsonWriter { PrettyPrint = prettyPrint };
            JsonMapper.ToJson(obj, writer);
            return writer.ToString();
        }
    }
}
