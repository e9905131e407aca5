/*
 * Typed wrappers over Unity PlayerPrefs. Each setter can save to disk at once through the flush
 * flag. Bools are stored as the ints 1 and 0, and longs as invariant-culture strings.
 */
using System.Globalization;
using UnityEngine;

namespace BrataRen.Framework.Services.DBService
{
    public class PlayerPrefsDB
    {
        public string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public void SetString(string key, string value, bool flush)
        {
            PlayerPrefs.SetString(key, value);
            Flush(flush);
        }

        public int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value, bool flush)
        {
            PlayerPrefs.SetInt(key, value);
            Flush(flush);
        }

        public bool GetBool(string key, bool defaultValue)
        {
            // Any nonzero stored int reads as true.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public void SetBool(string key, bool value, bool flush)
        {
            SetInt(key, value ? 1 : 0, flush);
        }

        // Kept as a string: PlayerPrefs holds no longs.
        public long GetLong(string key, long defaultValue)
        {
            // The invariant culture keeps the stored text independent of the device locale.
            return HasKey(key) ? long.Parse(PlayerPrefs.GetString(key, null), CultureInfo.InvariantCulture) : defaultValue;
        }

        public void SetLong(string key, long value, bool flush)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture), flush);
        }

        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        private static void Flush(bool flush)
        {
            if (flush)
            {
                PlayerPrefs.Save();
            }
        }
    }
}
