// Replacement for the third-party EncryptedPlayerPrefs script: each value is kept in PlayerPrefs beside a
// checksum made from the value, its type and one of `keys`; a value whose checksum does not match reads
// as the default.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    static string Checksum(string key, string type, string value)
    {
        int sum = 0;
        foreach (char c in key) sum += c;
        string secret = keys[sum % keys.Length];
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(type + "_" + value + "_" + secret));
        return System.Convert.ToHexString(hash);
    }

    static bool Valid(string key, string type, string value) =>
        PlayerPrefs.GetString("CHECKSUM" + key, null) == Checksum(key, type, value);

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.SetString("CHECKSUM" + key, Checksum(key, "int", value.ToString(CultureInfo.InvariantCulture)));
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.SetString("CHECKSUM" + key, Checksum(key, "float", value.ToString("R", CultureInfo.InvariantCulture)));
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.SetString("CHECKSUM" + key, Checksum(key, "string", value));
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        int value = PlayerPrefs.GetInt(key, defaultValue);
        return Valid(key, "int", value.ToString(CultureInfo.InvariantCulture)) ? value : defaultValue;
    }

    public static float GetFloat(string key, float defaultValue = 0)
    {
        float value = PlayerPrefs.GetFloat(key, defaultValue);
        return Valid(key, "float", value.ToString("R", CultureInfo.InvariantCulture)) ? value : defaultValue;
    }
}
