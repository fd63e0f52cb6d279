// Stand-in for the Easy Save 3 add-on (ES3): each save file is one JSON object of keys, written
// through Newtonsoft.Json. A Material is kept by its name.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    class MaterialConverter : JsonConverter<Material>
    {
        public override void WriteJson(JsonWriter writer, Material value, JsonSerializer serializer) => writer.WriteValue(value?.name);

        public override Material ReadJson(JsonReader reader, Type objectType, Material existingValue, bool hasExistingValue, JsonSerializer serializer) =>
            reader.Value is string name ? Material.Named(name) : null;
    }

    static readonly JsonSerializer s_Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new MaterialConverter() } });

    static JObject Read(string filePath) => File.Exists(filePath) ? JObject.Parse(File.ReadAllText(filePath)) : new JObject();

    public static void Save<T>(string key, T value, string filePath)
    {
        JObject file = Read(filePath);
        file[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, s_Serializer);
        File.WriteAllText(filePath, file.ToString());
    }

    /// <summary>
    /// A missing key gives a null token and so a NullReferenceException here, whereas Easy Save's
    /// Load throws KeyNotFoundException.
    /// </summary>
    public static T Load<T>(string key, string filePath) => Read(filePath)[key].ToObject<T>(s_Serializer);

    public static bool KeyExists(string key, string filePath) => Read(filePath).ContainsKey(key);

    public static bool FileExists(string filePath) => File.Exists(filePath);
}
