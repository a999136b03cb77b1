// Stands in for EncryptedPlayerPrefs: each value is kept in PlayerPrefs AES-encrypted with a key made from
// `keys`, with an HMAC over the name and the data; a missing or altered value reads as the default.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs {
	public static string[] keys = new string[0];

	const int IV = 16, MAC = 32;

	public static void SetString(string key, string value) {
		using (Aes aes = Aes.Create()) {
			aes.Key = Secret("enc");
			byte[] iv = RandomNumberGenerator.GetBytes(IV);
			byte[] data = Concat(iv, aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv));
			PlayerPrefs.SetString(key, Convert.ToBase64String(Concat(data, Mac(key, data))));
		}
	}

	public static string GetString(string key, string defaultValue) {
		if (!PlayerPrefs.HasKey(key)) {
			return defaultValue;
		}
		try {
			byte[] all = Convert.FromBase64String(PlayerPrefs.GetString(key));
			byte[] data = all.AsSpan(0, all.Length - MAC).ToArray();
			if (data.Length < IV || !CryptographicOperations.FixedTimeEquals(Mac(key, data), all.AsSpan(data.Length))) {
				return defaultValue;
			}
			using (Aes aes = Aes.Create()) {
				aes.Key = Secret("enc");
				return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(IV), data.AsSpan(0, IV)));
			}
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is CryptographicException) {
			return defaultValue;
		}
	}

	public static void DeleteKey(string key) {
		PlayerPrefs.DeleteKey(key);
	}

	static byte[] Secret(string use) {
		return SHA256.HashData(Encoding.UTF8.GetBytes(use + "\n" + string.Join("\n", keys)));
	}

	// Binds the data to its name, so a value copied under another name fails the check too.
	static byte[] Mac(string key, byte[] data) {
		return HMACSHA256.HashData(Secret("mac"), Concat(Encoding.UTF8.GetBytes(key + "\n"), data));
	}

	static byte[] Concat(byte[] a, byte[] b) {
		byte[] r = new byte[a.Length + b.Length];
		a.CopyTo(r, 0);
		b.CopyTo(r, a.Length);
		return r;
	}
}
