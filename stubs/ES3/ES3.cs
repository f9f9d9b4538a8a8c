// Stand-in for Easy Save 3 (outside library, not served by NuGet): saves as JSON through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

public static class ES3
{
    private static readonly Encoding Utf8 = new UTF8Encoding(false);

    private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ContractResolver = new UnityContractResolver(),
        ReferenceLoopHandling = ReferenceLoopHandling.Error,
        Formatting = Formatting.Indented
    };

    private static JsonSerializer Serializer => JsonSerializer.Create(JsonSettings);

    // ---- Save ----

    public static void Save<T>(string key, T value) => Save(key, value, new ES3Settings());

    public static void Save<T>(string key, T value, string filePath) => Save(key, value, new ES3Settings(filePath));

    /// <summary>Writes the value under the key into the settings' file, keeping the file's other keys.</summary>
    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        if (key == null) throw new ArgumentNullException(nameof(key));
        settings ??= new ES3Settings();
        JObject file = ReadFile(settings) ?? new JObject();
        file[key] = new JObject
        {
            ["__type"] = TypeName(value != null ? value.GetType() : typeof(T)),
            ["value"] = value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer)
        };
        WriteBytes(settings, Utf8.GetBytes(file.ToString(Formatting.Indented)));
    }

    // ---- Load ----

    public static T Load<T>(string key) => Load<T>(key, new ES3Settings());

    /// <summary>Reads the key from the settings' file; a missing file or key throws, as in Easy Save.</summary>
    public static T Load<T>(string key, ES3Settings settings)
    {
        settings ??= new ES3Settings();
        JObject file = ReadFile(settings);
        if (file == null) throw new FileNotFoundException($"File \"{settings.FullPath}\" could not be found.", settings.FullPath);
        if (!(file[key] is JObject entry)) throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{settings.FullPath}\".");
        return ReadEntry<T>(entry);
    }

    /// <summary>Reads the key from the given file; the other settings come from settings.</summary>
    public static T Load<T>(string key, string filePath, ES3Settings settings) => Load<T>(key, new ES3Settings(filePath));

    public static T Load<T>(string key, T defaultValue) => Load(key, defaultValue, new ES3Settings());

    /// <summary>Reads the key, or gives the default when the file or key is missing.</summary>
    public static T Load<T>(string key, T defaultValue, ES3Settings settings)
    {
        settings ??= new ES3Settings();
        JObject file = ReadFile(settings);
        return file?[key] is JObject entry ? ReadEntry<T>(entry) : defaultValue;
    }

    // ---- Keys and files ----

    public static bool KeyExists(string key) => KeyExists(key, new ES3Settings());

    public static bool KeyExists(string key, ES3Settings settings) => ReadFile(settings ?? new ES3Settings())?[key] != null;

    public static void DeleteKey(string key) => DeleteKey(key, new ES3Settings());

    /// <summary>Removes the key from the file; the other keys stay.</summary>
    public static void DeleteKey(string key, ES3Settings settings)
    {
        settings ??= new ES3Settings();
        JObject file = ReadFile(settings);
        if (file == null || !file.Remove(key)) return;
        WriteBytes(settings, Utf8.GetBytes(file.ToString(Formatting.Indented)));
    }

    public static void DeleteFile() => DeleteFile(new ES3Settings());

    public static void DeleteFile(ES3Settings settings)
    {
        string path = (settings ?? new ES3Settings()).FullPath;
        if (File.Exists(path)) File.Delete(path);
    }

    // ---- Raw bytes ----

    public static void SaveRaw(byte[] bytes, string filePath) => SaveRaw(bytes, new ES3Settings(filePath));

    /// <summary>Writes the bytes as the whole file.</summary>
    public static void SaveRaw(byte[] bytes, ES3Settings settings) => WriteBytes(settings ?? new ES3Settings(), bytes);

    public static byte[] LoadRawBytes(string filePath) => LoadRawBytes(new ES3Settings(filePath));

    /// <summary>The whole file as bytes; a missing file throws.</summary>
    public static byte[] LoadRawBytes(ES3Settings settings)
    {
        string path = (settings ?? new ES3Settings()).FullPath;
        if (!File.Exists(path)) throw new FileNotFoundException($"File \"{path}\" could not be found.", path);
        return File.ReadAllBytes(path);
    }

    // ---- Serialize ----

    /// <summary>The value as UTF-8 JSON bytes.</summary>
    public static byte[] Serialize<T>(T value, ES3Settings settings = null) =>
        Utf8.GetBytes(JsonConvert.SerializeObject(value, typeof(T), JsonSettings));

    /// <summary>A value from bytes made by Serialize.</summary>
    public static T Deserialize<T>(byte[] bytes, ES3Settings settings = null)
    {
        if (bytes == null) throw new ArgumentNullException(nameof(bytes));
        return JsonConvert.DeserializeObject<T>(Utf8.GetString(bytes).TrimStart('\uFEFF'), JsonSettings);
    }

    // ---- Helpers ----

    private static T ReadEntry<T>(JObject entry)
    {
        JToken value = entry["value"];
        if (value == null || value.Type == JTokenType.Null) return default;
        Type type = typeof(T);
        string stored = (string)entry["__type"];
        if (stored != null && Type.GetType(stored) is Type t && typeof(T).IsAssignableFrom(t)) type = t;
        return (T)value.ToObject(type, Serializer);
    }

    private static string TypeName(Type type) => $"{type.FullName}, {type.Assembly.GetName().Name}";

    private static JObject ReadFile(ES3Settings settings)
    {
        string path = settings.FullPath;
        if (!File.Exists(path)) return null;
        string text = File.ReadAllText(path, Utf8);
        if (string.IsNullOrWhiteSpace(text)) return new JObject();
        using var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
        return JObject.Load(reader);
    }

    private static void WriteBytes(ES3Settings settings, byte[] bytes)
    {
        string path = settings.FullPath;
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        string temp = path + ".tmp";
        File.WriteAllBytes(temp, bytes);
        File.Move(temp, path, true);
    }

    // Unity's structs (Vector2/3, Quaternion, Color...) are written as their public fields only, so computed
    // properties such as normalized, magnitude or eulerAngles are left out and cannot loop.
    private sealed class UnityContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            if (!IsUnityStruct(type)) return base.CreateProperties(type, memberSerialization);
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Select(f =>
                {
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.Readable = true;
                    p.Writable = true;
                    return p;
                })
                .ToList();
        }

        private static bool IsUnityStruct(Type type) =>
            type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Namespace != null &&
            (type.Namespace == "UnityEngine" || type.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));
    }
}
