/*
 * Builds and checks a per-era, per-device proof: SHA-256 over "world:key:device" as UTF-8 bytes,
 * written as 64 lowercase hex characters.
 */
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class EncDec
{
	// the chain that proves an era was bought on this device
	public static string getWorldChain(int world, string key, string device)
	{
		byte[] data = Encoding.UTF8.GetBytes(world + ":" + key + ":" + device);
		byte[] hash;
		using (SHA256 sha = SHA256.Create())
			hash = sha.ComputeHash(data);

		StringBuilder hex = new StringBuilder();
		foreach (byte b in hash)
			hex.Append(b.ToString("x2"));
		return hex.ToString();
	}

	public static bool isWorldChainCorrect(string chain, int world, string key, string device)
	{
		// A null or empty chain never matches, whatever the other inputs.
		if (string.IsNullOrEmpty(chain))
			return false;
		// Recomputes the chain and compares exactly, so letter case matters.
		return chain == getWorldChain(world, key, device);
	}
}
