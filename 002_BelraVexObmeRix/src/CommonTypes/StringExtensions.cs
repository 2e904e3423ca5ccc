/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as text, for use as a compact
 * fingerprint of the input.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace BelraVex.ObmeRix.CommonTypes
{
  public static class StringExtensions
  {
    public static string GetMD5(this string input)
    {
      byte[] inputBytes = ( new UTF8Encoding() ).GetBytes( input );
      byte[] hash = ( HashAlgorithm.Create( "MD5" ) ).ComputeHash( inputBytes );

      // BitConverter gives "AB-01-..." pairs; stripping dashes and lowering yields 32 lowercase
      // hex characters.
      return BitConverter.ToString( hash ).Replace( "-", string.Empty ).ToLower();
    }
  }
}
