// Replacement for the Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes):
// values kept in PlayerPrefs, obscured with CryptoKey; a value that doesn't decode under the
// current key reads as the default.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static string CryptoKey = "SlotLobbyPrefs";

        static byte[] Xor(byte[] _Data)
        {
            byte[] Key = Encoding.UTF8.GetBytes(CryptoKey);
            return _Data.Select((b, i) => (byte)(b ^ Key[i % Key.Length])).ToArray();
        }

        /// <summary>
        /// Stores each value under its plain key name, where the Anti-Cheat Toolkit obscures key
        /// names too.
        /// </summary>
        static void Set(string _Key, string _Value) =>
            PlayerPrefs.SetString(_Key, Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(_Key + "\n" + _Value))));

        static string Get(string _Key)
        {
            try
            {
                string Plain = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(PlayerPrefs.GetString(_Key))));
                return Plain.StartsWith(_Key + "\n") ? Plain.Substring(_Key.Length + 1) : null;
            }
            catch (FormatException) { return null; }
        }

        public static bool HasKey(string _Key) => PlayerPrefs.HasKey(_Key);
        public static void Save() => PlayerPrefs.Save();

        public static void SetInt(string _Key, int _Value) => Set(_Key, _Value.ToString());
        public static int GetInt(string _Key, int _Default = 0) => int.TryParse(Get(_Key), out int Value) ? Value : _Default;
        public static void SetBool(string _Key, bool _Value) => Set(_Key, _Value ? "1" : "0");
        public static bool GetBool(string _Key, bool _Default = false) => Get(_Key) is string Value ? Value == "1" : _Default;
        public static void SetString(string _Key, string _Value) => Set(_Key, _Value);
        public static string GetString(string _Key, string _Default = "") => Get(_Key) ?? _Default;
    }
}
