// Stand-in for UnityEngine.PlayerPrefs: a JSON file in Application.persistentDataPath, read at
// first use and written by Save (the engine also saves when the program quits).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> s_Values;
        static string s_File;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || s_File != file)
                {
                    s_File = file;
                    s_Values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
                }
                return s_Values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        /// <summary>
        /// The default when the key is missing or holds an int.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object value) && value is double d ? (float)d : defaultValue;

        public static void SetFloat(string key, float value) => Values[key] = (double)value;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object value) && value is long l ? (int)l : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = (long)value;

        public static void Save()
        {
            if (s_Values != null)
            {
                File.WriteAllText(s_File, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
            }
        }
    }
}
