// Stand-in for the outside Encryption library that DataAccess.Encrpyt/Decrypt use:
// a working replacement with only the members they call, real Triple DES (CBC, PKCS7)
// through System.Security.Cryptography.
using System;
using System.Security.Cryptography;

namespace Encryption
{
	/// <summary>
	/// Symmetric algorithms that the Encryptor and Decryptor know.
	/// </summary>
	public enum EncryptionAlgorithm
	{
		/// <summary>
		/// Triple DES, CBC mode, PKCS7 padding (the only one)
		/// </summary>
		TripleDes
	};

	/// <summary>
	/// Encrypts bytes with a key and the IV set beforehand.
	/// </summary>
	public class Encryptor
	{
		/// <summary>
		/// Initialization vector
		/// </summary>
		public byte[] IV;

		public Encryptor(EncryptionAlgorithm algorithm)
		{
		}

		/// <summary>
		/// Encrypts the plain text bytes with the key.
		/// </summary>
		public byte[] Encrypt(byte[] plainText, byte[] key)
		{
			return Transformer.Transform(plainText,key,IV,true);
		}
	}

	/// <summary>
	/// Decrypts bytes with a key and the IV set beforehand.
	/// </summary>
	public class Decryptor
	{
		/// <summary>
		/// Initialization vector
		/// </summary>
		public byte[] IV;

		public Decryptor(EncryptionAlgorithm algorithm)
		{
		}

		/// <summary>
		/// Decrypts the cipher text bytes with the key.
		/// </summary>
		public byte[] Decrypt(byte[] cipherText, byte[] key)
		{
			return Transformer.Transform(cipherText,key,IV,false);
		}
	}

	internal class Transformer
	{
		internal static byte[] Transform(byte[] data, byte[] key, byte[] iv, bool bEncrypt)
		{
			using (TripleDES des = TripleDES.Create())
			{
				des.Mode = CipherMode.CBC;
				des.Padding = PaddingMode.PKCS7;
				ICryptoTransform transform = bEncrypt ? des.CreateEncryptor(key,iv) : des.CreateDecryptor(key,iv);
				using (transform)
				{
					return transform.TransformFinalBlock(data,0,data.Length);
				}
			}
		}
	}
}
