/*
 * Symmetric string encryption using RijndaelManaged in CBC mode with PKCS7 padding. Encrypt turns
 * UTF-8 text into Base64 ciphertext and Decrypt reverses it. Both methods derive the key and IV
 * from the same fixed strings, so those strings must stay byte-identical or decryption fails.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

public class csSecurityUtils
{
	public static string Encrypt(string toEncrypt)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER0");
        byte[] ivArray = Encoding.UTF8.GetBytes("IV_PLACEHOLDER00");
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.CBC;
        rDel.Padding = PaddingMode.PKCS7;
        rDel.IV = ivArray;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        // TransformFinalBlock handles the whole input at once and adds PKCS7 padding up to a full
        // block.
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string Decrypt(string toDecrypt)
	{
        byte[] keyArray = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER0");
        byte[] ivArray = Encoding.UTF8.GetBytes("IV_PLACEHOLDER00");
        // Non-Base64 input makes FromBase64String throw a FormatException. A wrong key or
        // corrupted data throws a CryptographicException on unpadding.
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.CBC;
        rDel.Padding = PaddingMode.PKCS7;
		rDel.IV = ivArray;

		ICryptoTransform cTransform = rDel.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
		return Encoding.UTF8.GetString(resultArray);
	}
}
