/*
 * Signs strings with HMAC-SHA256 and encrypts strings with AES in a form the matching decrypt
 * reverses. Text is encoded as UTF-8, encrypted in ECB mode with PKCS7 padding and returned as
 * Base64. The times argument repeats this by recursion, so several layers can be applied and later
 * removed with the same count.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace PmsPlus
{

    class Encryption
    {
        /// <summary>
        /// The default key for both AES methods; its UTF-8 bytes become the cipher key, so their
        /// count must be 16, 24 or 32.
        /// </summary>
        public const String Key = "REPLACE_WITH_32_CHAR_AES_KEY_000";
        //多次加密通过递归缩短了代码
        /// <summary>
        /// 数字签名  
        /// </summary>
        /// <param name="secret"></param>
        /// <param name="signKey"></param>
        /// <returns></returns>  
        public static string HmacSHA256(string secret, string signKey)
        {
            string signRet = string.Empty;
            using HMACSHA256 mac = new HMACSHA256(Encoding.UTF8.GetBytes(secret));
            // secret is the HMAC key and signKey is the message signed; the 32-byte digest comes
            // back as 44 Base64 characters.
            return Convert.ToBase64String(mac.ComputeHash(Encoding.UTF8.GetBytes(signKey)));
        }

        /// <summary>
        /// AES 加密算法,此方法是为了与java后台保持一致所以write in this way
        /// </summary>
        /// <param name="content"></param>
        /// <param name="key"></param>
        /// <returns></returns>  
        public static string AesEncrypt(string content, string key = Key, int times = 1)
        {
            string Encode(string str)
            {
                // Null or empty input yields null, and in layered calls a null from an inner round
                // passes straight through.
                if (string.IsNullOrEmpty(str))
                {
                    return null;
                }
                var strBytes = Encoding.UTF8.GetBytes(str);
                using RijndaelManaged rijndaelCipher = new RijndaelManaged();
                // Setting Key throws if the byte count isn't a valid AES size; no IV is set
                // because ECB doesn't use one.
                rijndaelCipher.Key = Encoding.UTF8.GetBytes(key);
                //设置密钥
                rijndaelCipher.Mode = CipherMode.ECB;
                rijndaelCipher.Padding = PaddingMode.PKCS7;
                using ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
                byte[] cipherBytes = transform.TransformFinalBlock(strBytes, 0, strBytes.Length);
                //獲取加密後的二進制數據
                string cipherText = Convert.ToBase64String(cipherBytes, 0, cipherBytes.Length);
                //以base64編碼來表達  
                //返回新的字符串  
                return cipherText;
            }
            // times must be at least 1, since the recursion stops only at 1. With times 2 this
            // computes Encode(Encode(content)), each round encrypting the previous Base64 text.
            return Encode(times == 1 ? content : AesEncrypt(content, key, times - 1));

        }

        /// <summary>
        /// AES 解密算法,此方法是为了与java后台保持一致所以write in this way
        /// </summary>
        /// <param name="content"></param>
        /// <param name="key"></param>
        /// <returns></returns>  
        public static string AesDecrypt(string content, string key = Key, int times = 1)
        {
            string Decode(string str)
            {
                if (string.IsNullOrEmpty(str))
                {
                    return null;
                }
                // Throws FormatException for text that isn't Base64, and CryptographicException
                // when the key or the padding doesn't match.
                byte[] strBytes = Convert.FromBase64String(str);
                using RijndaelManaged rijndaelCipher = new RijndaelManaged();
                rijndaelCipher.Key = Encoding.UTF8.GetBytes(key);
                //設置密鑰
                rijndaelCipher.Mode = CipherMode.ECB;
                rijndaelCipher.Padding = PaddingMode.PKCS7;
                using ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
                //解密后的  
                byte[] plainText = transform.TransformFinalBlock(strBytes, 0, strBytes.Length);
                //返回新的字符串  
                return Encoding.UTF8.GetString(plainText);
            }
            // Removes layers with the same count used to encrypt: times 2 computes
            // Decode(Decode(content)), outermost layer first.
            return Decode(times == 1 ? content : AesDecrypt(content, key, times - 1));
        }

    }
}
