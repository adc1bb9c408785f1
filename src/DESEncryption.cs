/*
 * Encrypts strings with DES under a key derived from a password, returning base64 text that
 * carries its own IV, and decrypts that format back. Each Encrypt call makes a fresh random IV and
 * uses it as the salt for 1000 PBKDF2 iterations to get the 8-byte key. It writes the IV, then the
 * ciphertext. TryDecrypt reads the first 8 bytes back as the IV, derives the same key and decrypts
 * the rest.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class DESEncryption : IEncryption
{
    const int Iterations = 1000;
 
    public string Encrypt(string plainText, string password)
    {
        if (plainText == null)
            throw new ArgumentNullException("plainText");
 
        if (string.IsNullOrEmpty(password))
            throw new ArgumentNullException("password");
 
        var des = new DESCryptoServiceProvider();
        des.GenerateIV();
 
        var key = new Rfc2898DeriveBytes(password, des.IV, Iterations);
        byte[] deskey = key.GetBytes(8);
 
        using (var result = new MemoryStream())
        {
            using (var cryptoStream = new CryptoStream(result, des.CreateEncryptor(deskey, des.IV), CryptoStreamMode.Write))
            {
                // The IV goes straight into the underlying stream before any ciphertext, so it
                // forms the 8-byte prefix that TryDecrypt reads back.
                result.Write(des.IV, 0, des.IV.Length);
 
                var inputBytes = Encoding.UTF8.GetBytes(plainText);
                cryptoStream.Write(inputBytes, 0, inputBytes.Length);
                // The final padded block must be flushed before ToArray, or the last block would
                // be missing from the output.
                cryptoStream.FlushFinalBlock();
 
                return Convert.ToBase64String(result.ToArray());
            }
        }
    }
 
    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        // Null or empty input gives false with an empty string rather than an exception.
        if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
        {
            plainText = string.Empty;
            return false;
        }
 
        try
        {
            var cipherBytes = Convert.FromBase64String(cipherText);
 
            using (var input = new MemoryStream(cipherBytes))
            {
                var des = new DESCryptoServiceProvider();                   
                var iv = new byte[8];
                input.Read(iv, 0, iv.Length);
 
                var key = new Rfc2898DeriveBytes(password, iv, Iterations);
                byte[] deskey = key.GetBytes(8);
 
                using (var cryptoStream = new CryptoStream(input, des.CreateDecryptor(deskey, iv), CryptoStreamMode.Read))
                using (var reader = new StreamReader(cryptoStream))
                {
                    plainText = reader.ReadToEnd();
                    return true;
                }
            }
        }
        catch (Exception exception)
        {
            // Any failure, such as invalid base64 or an error while decrypting, is written to the
            // console and reported as false with empty plaintext.
            Console.WriteLine(exception);
            plainText = string.Empty;
            return false;
        }
    }
}
