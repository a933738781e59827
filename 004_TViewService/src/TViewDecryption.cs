/*
 * Decrypts a Base64 string in its constructor and exposes the UTF-8 text as ClearText. It mirrors
 * TViewEncryption, using the same initialization vector, pass phrase, key derivation and CBC mode,
 * so text produced there decodes here.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace TViewService
{
    public class TViewDecryption
    {
        private const string initVector = "pemgail9uzpgzl88";

        // This constant is used to determine the key size of the encryption algorithm.
        private const int keysize = 256;
        
        private const string passPhrase = ""; //can be any string

        public string ClearText { get; private set; }
        public TViewDecryption(string cipherText)
        {
            byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);

            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

            // With a null salt, PasswordDeriveBytes derives the same key bytes from the same pass
            // phrase on every call, so both classes agree on the key; keysize / 8 turns 256 bits
            // into 32 bytes.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = password.GetBytes(keysize / 8);
            RijndaelManaged rijndaelManaged = new RijndaelManaged { Mode = CipherMode.CBC };
            ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(keyBytes, initVectorBytes);

            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            // The buffer is sized to the ciphertext, which suffices because removing padding only
            // shortens the data, and only the dcount bytes that Read returned are decoded.
            byte[] clearTextBytes = new byte[cipherTextBytes.Length];
            int dcount = cryptoStream.Read(clearTextBytes, 0, clearTextBytes.Length);
            memoryStream.Close();
            cryptoStream.Close();

            ClearText = Encoding.UTF8.GetString(clearTextBytes, 0, dcount);
        }

    }
}
