/*
 * AES-encrypts and decrypts data with the key from VulWebserviceKey and exchanges it as lowercase
 * hex text, where the 16-byte IV is written as the first 32 hex characters in front of the
 * ciphertext. The string methods Encrypt, HexEncrypt, Decrypt and HexDecrypt convert between text
 * and bytes and call the byte-array overloads. The IV passes between a string method and its byte
 * method through the static field currentIV. Encrypt(byte[]) fills currentIV with a new random IV
 * for the wrapper to read afterwards, while Decrypt(byte[]) uses whatever the wrapper stored there
 * just before, so each pair must run in that order with no other call on this class in between.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace VelreVo
{
    public static class TTCryptHelper
    {
        /// <summary>
        /// Filled by Encrypt(byte[]) or by the Decrypt string methods and read by the next step;
        /// Encrypt, HexEncrypt and HexDecrypt reset it to null afterwards, but Decrypt(string)
        /// leaves it set.
        /// </summary>
        private static byte[] currentIV = null;

        /// <summary>
        /// Parses the two characters at every even index as base 16, e.g. "0aff" gives {0x0A,
        /// 0xFF}; an odd-length string throws on the last one-character Substring, and a non-hex
        /// pair throws FormatException.
        /// </summary>
        private static byte[] HexStringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        public static string Encrypt(string input)
        {
            // The input is encoded as ASCII, so non-ASCII characters become '?' before encryption;
            // BitConverter yields dash-separated pairs such as "0a-ff" that are stripped on
            // return.
            string encInput = BitConverter.ToString(Encrypt(Encoding.ASCII.GetBytes(input))).ToLower();
            // Must run after the Encrypt call above, because that call is what fills currentIV;
            // the 16-byte IV becomes the 32-character prefix.
            string output = BitConverter.ToString(currentIV).Replace("-", "").ToLower();
            currentIV = null;
            return output + encInput.Replace("-", "");
        }

        public static string HexEncrypt(string input)
        {
            // Like Encrypt(string), except the input is already hex, so the plaintext is the
            // decoded bytes rather than ASCII text.
            string encInput = BitConverter.ToString(Encrypt(HexStringToByteArray(input))).ToLower();
            string output = BitConverter.ToString(currentIV).Replace("-", "").ToLower();
            currentIV = null;
            return output + encInput.Replace("-", "");
        }

        public static byte[] Encrypt(byte[] input)
        {
            // Each call builds a fresh AesManaged in its default CBC mode with a new random IV, so
            // encrypting the same input twice gives different output.
            MemoryStream ms = new MemoryStream();
            AesManaged aes = new AesManaged();
            {
                aes.Padding = PaddingMode.PKCS7;
                aes.GenerateIV();
                // Decoded on every call; Decrypt(byte[]) decodes the same key, so both directions
                // agree.
                aes.Key = HexStringToByteArray(VulWebserviceKey());
                // Exposes the generated IV to the calling string method, which puts it in front of
                // the ciphertext.
                currentIV = aes.IV;
            }

            CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(input, 0, input.Length);
            // Closing the CryptoStream flushes the final PKCS7-padded block into ms, so ms is read
            // only after this; output is the input length rounded up to the next multiple of 16,
            // e.g. 5 bytes give 16 and 16 bytes give 32.
            cs.Close();
            return ms.ToArray();
        }

        public static string Decrypt(string input)
        {
            // The first 32 hex characters are the IV written by Encrypt and the rest is
            // ciphertext; input shorter than 32 characters makes Substring throw.
            currentIV = HexStringToByteArray(input.Substring(0, 32));
            // Decrypted bytes are read as ASCII, mirroring Encrypt(string).
            return Encoding.ASCII.GetString(Decrypt(HexStringToByteArray(input.Substring(32, input.Length - 32))));
        }

        public static string HexDecrypt(string input)
        {
            currentIV = HexStringToByteArray(input.Substring(0, 32));
            // Returns the plaintext bytes as lowercase hex without dashes, the reverse of
            // HexEncrypt.
            string output = BitConverter.ToString(Decrypt(HexStringToByteArray(input.Substring(32, input.Length - 32)))).ToLower();
            currentIV = null;
            return output.Replace("-","");
        }

        public static byte[] Decrypt(byte[] input)
        {
            MemoryStream ms = new MemoryStream();
            AesManaged aes = new AesManaged();
            {
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = HexStringToByteArray(VulWebserviceKey());
                // currentIV must already hold the IV taken from the message prefix; the string
                // methods set it right before calling this.
                aes.IV = currentIV;
            }

            CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(input, 0, input.Length);
            // Close finishes decryption and removes the padding; ciphertext whose length is not a
            // multiple of 16 or whose padding does not check out throws CryptographicException
            // here.
            cs.Close();
            return ms.ToArray();
        }

        /// <summary>
        /// Hex text decoded by HexStringToByteArray in both Encrypt(byte[]) and Decrypt(byte[]).
        /// </summary>
        private static string VulWebserviceKey()
        {
            // 64 hex characters (256-bit AES key)
            return "973df0150a6a65293e7500dc17659c7dd9649de5c2d8af4bce617c55734785a9";
        }
    }
}
