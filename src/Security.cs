/*
 * Encrypts and decrypts strings with Triple DES in ECB mode with PKCS7 padding, keyed by the MD5
 * hash of the UTF-8 key text, and carries ciphertext as Base64. Both directions build the cipher
 * through CreateTripleDES, so Decrypt reverses Encrypt when given the same key. Decrypt throws on
 * input that is not Base64, which ReadLicense catches to skip a line.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ThunderbirdWizardforMac
{
    class Security
    {
        public static string Encrypt(string toEncrypt, string key)
        {
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
            using (TripleDES tdes = CreateTripleDES(key))
            {
                byte[] resultArray = tdes.CreateEncryptor().TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
        }

        public static string Decrypt(string cipherString, string key)
        {
            byte[] toDecryptArray = Convert.FromBase64String(cipherString);
            using (TripleDES tdes = CreateTripleDES(key))
            {
                byte[] resultArray = tdes.CreateDecryptor().TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                return Encoding.UTF8.GetString(resultArray);
            }
        }

        private static TripleDES CreateTripleDES(string key)
        {
            TripleDES tdes = TripleDES.Create();
            tdes.Key = MD5.HashData(Encoding.UTF8.GetBytes(key));
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            return tdes;
        }
    }
}
