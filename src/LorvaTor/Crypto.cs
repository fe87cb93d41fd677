/*
 * Encrypts and decrypts strings, byte arrays and files with Rijndael, using a key and IV derived
 * from a password by PasswordDeriveBytes with a fixed salt. String versions encode text as UTF-16
 * and carry the ciphertext as Base64. Byte-array versions hand off to the overloads that take a
 * key and IV. File versions stream the data in 4096-byte blocks. Each Encrypt has a Decrypt that
 * derives its key and IV the same way, and data only round-trips if the pair is changed together.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LorvaTor
{
	public class Crypto
	{
        /// <summary>
        /// Save string secure 
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            byte[] clearBytes = Encoding.Unicode.GetBytes(text);
            // The 32-byte key is requested before the 16-byte IV from one derivation object, and
            // every password-based overload uses this same order so that both sides get the same
            // pair.
            var pdb = new PasswordDeriveBytes(key, System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
            var encryptedData = Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Save Array of Bytes secure 
        /// </summary>
        public static byte[] Encrypt(byte[] data, string key)
        {
            var pdb = new PasswordDeriveBytes(key, System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
            return Encrypt(data, pdb.GetBytes(32), pdb.GetBytes(16));
        }

        /// <summary>
        /// Closing the CryptoStream writes the final padded block into ms, so ToArray has to come
        /// after Close or the last block would be missing.
        /// </summary>
        public static byte[] Encrypt(byte[] data, byte[] Key, byte[] IV)
        {
            var ms = new MemoryStream();
            var alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            var cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(data, 0, data.Length);
            cs.Close();
            return ms.ToArray();
        }

        /// <summary>
        /// Encrypts a given file
        /// </summary>
        public static void Encrypt(string fileIn, string fileOut, string Password)
        {
            // fsOut is never closed directly; closing cs also closes the stream it wraps.
            FileStream fsCrypt = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
            FileStream fsOut = new FileStream(fileOut, FileMode.Create, FileAccess.Write);

            var pdb = new PasswordDeriveBytes(Password, System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));

            var alg = Rijndael.Create();
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);

            CryptoStream cs = new CryptoStream(fsOut, alg.CreateEncryptor(), CryptoStreamMode.Write);

            int readBuffer = 4096;
            byte[] buffer = new byte[readBuffer];
            int read;
            do
            {
                // The loop ends only when Read returns 0 at end of file, and that zero-length read
                // is still passed to Write first.
                read = fsCrypt.Read(buffer, 0, readBuffer);
                cs.Write(buffer, 0, read);
            } while (read != 0);

            cs.Close();
            fsCrypt.Close();
        }

        /// <summary>
        /// Reverses the string Encrypt: it decodes the Base64, derives the same key and IV,
        /// decrypts, and reads the bytes back as UTF-16.
        /// </summary>
        public static string Decrypt(string cipherText, string Password)
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            var pdb = new PasswordDeriveBytes(Password, System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
            var decryptedData = Decrypt(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            return Encoding.Unicode.GetString(decryptedData);
        }

        /// <summary>
        /// Ciphertext is written through a decryptor into ms, and Close handles the last block and
        /// its padding before the plaintext is read out.
        /// </summary>
        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            return ms.ToArray();
        }

        public static byte[] Decrypt(byte[] cipherData, string Password)
        {
            var pdb = new PasswordDeriveBytes(Password, System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
            return Decrypt(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
        }

        /// <summary>
        /// Uses the same 4096-byte streaming loop as the file Encrypt, with a decryptor in place of
        /// the encryptor.
        /// </summary>
        public static void Decrypt(string fileIn, string fileOut, string Password)
        {
            FileStream fsCrypt = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
            FileStream fsOut = new FileStream(fileOut, FileMode.Create, FileAccess.Write);

            var pdb = new PasswordDeriveBytes(Password, System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));

            var alg = Rijndael.Create();
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);

            CryptoStream cs = new CryptoStream(fsOut, alg.CreateDecryptor(), CryptoStreamMode.Write);

            int readBuffer = 4096;
            byte[] buffer = new byte[readBuffer];
            int read;
            do
            {
                read = fsCrypt.Read(buffer, 0, readBuffer);
                cs.Write(buffer, 0, read);
            } while (read != 0);

            cs.Close();
            fsCrypt.Close();
        }
	}
}
