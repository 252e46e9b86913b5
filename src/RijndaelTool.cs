using System;
using System.IO;
using System.Security.Cryptography;

public static class RijndaelTool
{
	/// <summary>
	/// Null or empty text, key or IV throws ArgumentNullException. Key and IV sizes must be valid
	/// for Rijndael, or the assignments throw.
	/// </summary>
	public static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
	{
		// Check arguments. 
		if (plainText == null || plainText.Length <= 0)
			throw new ArgumentNullException("plainText");
		if (Key == null || Key.Length <= 0)
			throw new ArgumentNullException("Key");
		if (IV == null || IV.Length <= 0)
			throw new ArgumentNullException("IV");
		MemoryStream msEncrypt = null;
		// Declare the RijndaelManaged object 
		// used to encrypt the data. 
		RijndaelManaged aesAlg = null;

		try
		{
			// Create a RijndaelManaged object 
			// with the specified key and IV. 
			aesAlg = new RijndaelManaged();

			aesAlg.Key = Key;
			aesAlg.IV = IV;
			
			// Create an encryptor to perform the stream transform.
			ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
			
			// Create the streams used for encryption. 
			msEncrypt = new MemoryStream();
			// The CryptoStream is disposed before ToArray so the final padded block is written;
			// ToArray still works after the MemoryStream is closed.
			using( CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write) )
			{
				// The StreamWriter writes UTF-8 by default, matching the StreamReader used in
				// decryption.
				using( StreamWriter swEncrypt = new StreamWriter(csEncrypt) )
				{
					//Write all data to the stream.
					swEncrypt.Write(plainText);
				}
			}
		}
		finally
		{
			// Clear the RijndaelManaged object.
			if(aesAlg != null)
				aesAlg.Clear();
		}
		
		// Return the encrypted bytes from the memory stream. 
		return msEncrypt.ToArray();
	}
	
	/// <summary>
	/// A wrong key or IV, or damaged data, usually fails with a CryptographicException while
	/// reading.
	/// </summary>
	public static string DecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
	{
		// Check arguments. 
		if (cipherText == null || cipherText.Length <= 0)
			throw new ArgumentNullException("cipherText");
		if (Key == null || Key.Length <= 0)
			throw new ArgumentNullException("Key");
		if (IV == null || IV.Length <= 0)
			throw new ArgumentNullException("IV");

		RijndaelManaged aesAlg = null;
		string plaintext = null;
		
		try
		{
			aesAlg = new RijndaelManaged();
			
			aesAlg.Key = Key;
			aesAlg.IV = IV;
			
			// Create a decryptor to perform the stream transform.
			ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
			
			// Create the streams used for decryption. 
			using (MemoryStream msDecrypt = new MemoryStream(cipherText))
			{
				using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
				{
					using (StreamReader srDecrypt = new StreamReader(csDecrypt))
					{
						// Read the entire stream contents
						plaintext = srDecrypt.ReadToEnd();
					}
				}
			}
		}
		finally
		{
			// Clear the RijndaelManaged object.
			if(aesAlg!=null)
				aesAlg.Clear();
		}

		return plaintext;
	}
}
