// Stand-in for the Boomlagoon JSON library (Boomlagoon.JSON.JSONObject): a JSON object read with
// System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        readonly JsonElement root;

        public JSONObject()
        {
            root = JsonDocument.Parse("{}").RootElement.Clone();
        }

        JSONObject(JsonElement root)
        {
            this.root = root;
        }

        // Null when the text is not a JSON object.
        public static JSONObject Parse(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(jsonString))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                        return null;
                    return new JSONObject(doc.RootElement.Clone());
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        // Null when the key is missing or its value is not a string.
        public string GetString(string key)
        {
            JsonElement v;
            if (root.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.String)
                return v.GetString();
            return null;
        }
    }
}
