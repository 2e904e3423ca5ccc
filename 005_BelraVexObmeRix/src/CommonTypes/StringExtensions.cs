/*
 * Adds a string extension that hashes the string's UTF-8 bytes with MD5 and returns the digest as
 * text.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace BelraVex.ObmeRix.CommonTypes
{
	public static class StringExtensions
	{
		public static string GetMD5(this string input)
		{
			// Use input string to calculate MD5 hash
			var encoding = new UTF8Encoding();
			byte[] bytes = encoding.GetBytes(input);
			HashAlgorithm md5 = (HashAlgorithm) CryptoConfig.CreateFromName("MD5");
			byte[] hashBytes = md5.ComputeHash(bytes);

			// BitConverter gives text like "0A-1F-…"; dropping the dashes and lowering leaves 32
			// lowercase hex characters for the 16-byte hash.
			return BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLower();
		}
	}
}
