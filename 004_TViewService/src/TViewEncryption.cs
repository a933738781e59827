/*
 * Encrypts a string in its constructor and exposes the result as Base64 in CipherText. It is the
 * inverse of TViewDecryption, with an identical vector, pass phrase, key size and CBC mode.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace TViewService
{
    public class TViewEncryption
    {
        private const string initVector = "pemgail9uzpgzl88";

        // This constant is used to determine the key size of the encryption algorithm
        private const int keysize = 256;

        private const string passPhrase = ""; // can be any string

        public string CipherText { get; private set; }
        public TViewEncryption(string clearText)
        {
            byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);

            byte[] clearTextBytes = Encoding.UTF8.GetBytes(clearText);

            var password = new PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = password.GetBytes(keysize / 8);
            var rijndaelManaged = new RijndaelManaged { Mode = CipherMode.CBC };
            ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(keyBytes, initVectorBytes);

            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            cryptoStream.Write(clearTextBytes, 0, clearTextBytes.Length);
            // FlushFinalBlock writes the padded last block, and reading memoryStream before it
            // would drop that block. For example, 5 bytes of text pad to one 16-byte block, which
            // becomes 24 Base64 characters.
            cryptoStream.FlushFinalBlock();
            byte[] cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();

            CipherText = Convert.ToBase64String(cipherTextBytes);
        }

    }
}
