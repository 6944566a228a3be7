/*
 * Converts strings to Base64 AES-CBC ciphertext and back. The 32-byte key is derived with PBKDF2
 * (Rfc2898DeriveBytes) from Globals.PHash and a fixed salt, and the IV is also fixed, so the same
 * input always produces the same output. Encrypt pads with zero bytes; Decrypt reads without
 * padding and strips trailing NUL characters to undo it. Both methods catch every exception and
 * return an empty string instead.
 */
using DataStructure;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace LIFEcad
{
    internal class Crypto
    {
    private static readonly string PasswordHash = Globals.PHash;
    private static readonly string SaltKey = "SALT_PLACEHOLDER";
    private static readonly string VIKey = "IV_PLACEHOLDER16";

    /// <summary>  
    /// Encrypt a string using RijndaelManaged
    /// </summary>  
    /// <param name="plainText">Text to be encrypted</param>  
    public static string Encrypt(string plainText)
    {
      try
      {
        byte[] plainTextBytes;
        byte[] keyBytes;
        byte[] cipherTextBytes;

        plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        // No iteration count is given, so the library default is used; Decrypt must derive the
        // same 32 bytes (a 256-bit key) from the same password and salt.
        keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(32);


        // Zero padding fills up to the next 16-byte block, e.g. 20 input bytes become 32; an input
        // already a multiple of 16 gets no extra block.
        var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
        var encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
        using (var memoryStream = new MemoryStream())
        {
          using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
          {
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            cryptoStream.FlushFinalBlock();
            // The stream is copied only after FlushFinalBlock, so the final padded block is
            // included.
            cipherTextBytes = memoryStream.ToArray();
            cryptoStream.Close();
          }
          memoryStream.Close();
        }
        return Convert.ToBase64String(cipherTextBytes);


      }
      catch
      { return string.Empty; }
    }

    /// <summary>  
    /// Decrypt a string encrypted with RijndaelManaged. Returns the decrypted text
    /// </summary>  
    /// <param name="encryptedText">String to be decrypted</param>  
    public static string Decrypt(string encryptedText)
    {
      try
      {
        byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
        byte[] keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(32);

        // No padding mode here, because the NUL bytes added by Encrypt's zero padding are left in
        // the output and trimmed at the end.
        var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.None };
        var decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));

        var memoryStream = new System.IO.MemoryStream(encryptedBytes);
        var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);


        // The plaintext can be no longer than the ciphertext, so a buffer of that length is
        // enough; decCount is the number of bytes actually read.
        var decryptedBytes = new Byte[encryptedBytes.Length];
        var decCount = cryptoStream.Read(decryptedBytes, 0, decryptedBytes.Length);
        memoryStream.Close();
        cryptoStream.Close();

        // TrimEnd removes the zero padding, and with it any NUL characters that really ended the
        // original text.
        return Encoding.UTF8.GetString(decryptedBytes, 0, decCount).TrimEnd("\0".ToCharArray());


        
      }
      catch
      {
        // Invalid Base64 or any cryptographic error ends here; VL then rejects the short result.
        return string.Empty;
      }
    }
    }
}
