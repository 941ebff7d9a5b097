/*
 * Encrypts text with DES in the platform's default mode, using the same eight ASCII bytes as both
 * key and IV, and returns the ciphertext as uppercase hex.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Mxbase.Com
{
    public class Cdesencrypt
    {
        public enum Mode
        {
            Hex
        }

        private static readonly byte[] key = Encoding.ASCII.GetBytes("Mxbase.C");

        /// <summary>
        /// DES 加密, 以十六进制返回
        /// </summary>
        public static string Encrypt(string text, Mode mode)
        {
            using (DES des = DES.Create())
            using (ICryptoTransform encryptor = des.CreateEncryptor(key, key))
            {
                byte[] input = Encoding.UTF8.GetBytes(text);
                // Default PKCS7 padding rounds the UTF-8 length up to a multiple of 8, so a 5-byte
                // text gives 8 bytes (16 hex digits) and an 8-byte text gives 16.
                byte[] output = encryptor.TransformFinalBlock(input, 0, input.Length);
                return BitConverter.ToString(output).Replace("-", "");
            }
        }
    }
}
