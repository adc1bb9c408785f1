using UnityEngine;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Secured player preferences
/// </summary>
public static class SecurePlayerPrefs
{
    /// <summary>
    /// Sets the float.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    /// <param name="password">The password.</param>
    public static void SetFloat(string key, float value, string password)
    {
        DESEncryption des = new DESEncryption();

        // Keys are stored as MD5 hex strings, so the plain names never appear in PlayerPrefs and
        // every lookup must hash the same way.
        key = GenerateMD5(key);
        // The number is stored through ToString with the current culture and read back with
        // float.Parse, so both sides need the same culture.
        string encrypted = des.Encrypt(value.ToString(), password);

        PlayerPrefs.SetString(key, encrypted);
    }

    /// <summary>
    /// Gets the float.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="password">The password.</param>
    /// <returns></returns>
    public static float GetFloat(string key, string password)
    {
        key = GenerateMD5(key);

        if (PlayerPrefs.HasKey(key))
        {
            DESEncryption des = new DESEncryption();
            
            var value = PlayerPrefs.GetString(key);
            string output;
            // The TryDecrypt result is ignored; a wrong password leaves output for Parse to
            // handle.
            des.TryDecrypt(value, password, out output);
            return float.Parse(output);
        }
        // A missing key returns -1, which cannot be told apart from a stored -1; the overload with
        // a default avoids this.
        return -1;
    }


    /// <summary>
    /// Gets the float.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="password">The password.</param>
    /// <returns></returns>
    public static float GetFloat(string key, float defaultValue, string password)
    {
        // HasKey hashes the key itself, so the plain key is passed on and hashed once in each
        // call.
        if (HasKey(key))
            return GetFloat(key, password);

        return defaultValue;
    }

    /// <summary>
    /// Sets the int.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    /// <param name="password">The password.</param>
    public static void SetInt(string key, int value, string password)
    {
        DESEncryption des = new DESEncryption();

        key = GenerateMD5(key);
        string encrypted = des.Encrypt(value.ToString(), password);

        PlayerPrefs.SetString(key, encrypted);
    }

    /// <summary>
    /// Gets the int.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="password">The password.</param>
    /// <returns></returns>
    public static int GetInt(string key, string password)
    {
        key = GenerateMD5(key);

        if (PlayerPrefs.HasKey(key))
        {
            DESEncryption des = new DESEncryption();
            
            var value = PlayerPrefs.GetString(key);
            string output;
            des.TryDecrypt(value, password, out output);
            return int.Parse(output);
        }
        // A missing key returns -1, the same as a stored -1.
        return -1;
    }

    /// <summary>
    /// Gets the int.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="password">The password.</param>
    /// <returns></returns>
    public static int GetInt(string key, int defaultValue, string password)
    {
        if (HasKey(key))
            return GetInt(key, password);

        return defaultValue;
    }

    /// <summary>
    /// Sets the string.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    /// <param name="password">The password.</param>
    public static void SetString(string key, string value, string password)
    {
        DESEncryption des = new DESEncryption();

        key = GenerateMD5(key);
        value = des.Encrypt(value, password);

        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Gets the string.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="password">The password.</param>
    /// <returns></returns>
    public static string GetString(string key, string password)
    {
        key = GenerateMD5(key);

        if (PlayerPrefs.HasKey(key))
        {
            DESEncryption des = new DESEncryption();
            
            var value = PlayerPrefs.GetString(key);
            string output;
            des.TryDecrypt(value, password, out output);
            return output;
        }
        // A missing key gives an empty string rather than null.
        return string.Empty;
    }

    /// <summary>
    /// Gets the string.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="password">The password.</param>
    /// <returns></returns>
    public static string GetString(string key, string defaultValue, string password)
    {
        if (HasKey(key))
            return GetString(key, password);

        return defaultValue;
    }

    /// <summary>
    /// Saves this instance.
    /// </summary>
    public static void Save()
    {
        // Writes all pending PlayerPrefs changes to disk, not just the encrypted ones.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Determines whether the specified key has key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>
    ///   <c>true</c> if the specified key has key; otherwise, <c>false</c>.
    /// </returns>
    public static bool HasKey(string key)
    {
        key = GenerateMD5(key);
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// Generates the MD5.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns></returns>
    private static string GenerateMD5(string text)
    {
        MD5 hasher = MD5.Create();
        byte[] hash = hasher.ComputeHash(Encoding.UTF8.GetBytes(text));
        StringBuilder output = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
            output.Append(hash[i].ToString("X2"));
        return output.ToString();
    }
}
