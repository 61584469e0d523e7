// The stand-in of the game server: the request/answer envelope and its AES, as in csNetworkManager.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>AES-128-CBC, PKCS7, UTF-8 key/IV, base64: the same as csNetworkManager.Encrypt/Decrypt.</summary>
    public static class Envelope
    {
        static readonly byte[] Key = Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B");
        static readonly byte[] IV = Encoding.UTF8.GetBytes("YOUR_AES_IV_16BY");
        static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Encrypt(string plain)
        {
            using Aes aes = Aes.Create();
            aes.Key = Key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), IV, PaddingMode.PKCS7));
        }

        public static string Decrypt(string b64)
        {
            using Aes aes = Aes.Create();
            aes.Key = Key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(b64), IV, PaddingMode.PKCS7));
        }

        /// <summary>Reads {"enc":1,"data":"&lt;AES&gt;"} or {"enc":0,"data":{...}}; an empty body (GET) gives {}.
        /// Returns null when the body cannot be read.</summary>
        public static JsonObject Open(string body, out bool encrypted)
        {
            encrypted = false;
            if (string.IsNullOrWhiteSpace(body)) return new JsonObject();
            try
            {
                JsonObject outer = JsonNode.Parse(body) as JsonObject;
                if (outer == null) return null;
                encrypted = Str(outer["enc"]) == "1";
                JsonNode data = outer["data"];
                if (data is JsonObject obj) return obj;
                string text = Str(data);
                if (text == null) return new JsonObject();
                if (encrypted) text = Decrypt(text);
                return JsonNode.Parse(text) as JsonObject;
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is CryptographicException || e is InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>{"cd":0,"enc":1,"data":"&lt;AES of inner&gt;"} or {"cd":0,"enc":0,"data":{...}}.</summary>
        public static string Seal(JsonObject data, bool encrypt)
        {
            var outer = new JsonObject { ["cd"] = 0, ["enc"] = encrypt ? 1 : 0 };
            if (encrypt) outer["data"] = Encrypt(data.ToJsonString(Opts));
            else outer["data"] = data;
            return outer.ToJsonString(Opts);
        }

        public static string Error(int cd, string message)
        {
            return new JsonObject { ["cd"] = cd, ["enc"] = 0, ["data"] = new JsonObject { ["error"] = message } }.ToJsonString(Opts);
        }

        public static string Text(JsonNode node) { return node == null ? "null" : node.ToJsonString(Opts); }

        /// <summary>A field the game may send as a JSON string or number, as text.</summary>
        public static string Str(JsonNode node)
        {
            if (node is JsonValue v)
            {
                if (v.TryGetValue(out string s)) return s;
                return v.ToJsonString();
            }
            return null;
        }

        public static int Int(JsonNode node, int fallback)
        {
            string s = Str(node);
            if (s != null && double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d))
                return (int)d;
            return fallback;
        }
    }
}
