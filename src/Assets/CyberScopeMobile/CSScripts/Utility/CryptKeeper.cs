/*
 * Encrypts and decrypts strings and byte arrays with Rijndael in CBC mode, using a 256-bit key
 * derived from a pass phrase and salt with Rfc2898DeriveBytes. Every public method rebuilds the
 * key and initialisation vector from its string arguments, so a value decrypts only with the same
 * pass phrase, salt and vector that encrypted it. The string methods wrap UTF-8 and Base64 around
 * the same steps the byte methods use, so EncryptString output, once Base64-decoded, is also
 * readable by DecryptBytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;


public class CryptKeeper
{
		/// <summary>
		/// Key length in bits; divided by 8 it gives the 32 bytes requested from the key
		/// derivation.
		/// </summary>
		private static int keySize = 256;
		/// <summary>
		/// Derivation rounds; changing this changes every derived key, so data encrypted before the
		/// change would no longer decrypt.
		/// </summary>
		private static int passwordIterations = 2;

		// Mono takes the first block of a longer initialisation vector; .NET throws, so cut it to the block here.
		private static byte[] FirstBlock (byte[] initVector)
		{
				// Vectors of 16 bytes or fewer come back unchanged; a 20-character vector keeps
				// its first 16 bytes, the 128-bit block size RijndaelManaged uses by default.
				if (initVector.Length <= 16)
						return initVector;
				byte[] block = new byte[16];
				Array.Copy (initVector, block, 16);
				return block;
		}

		// A CryptoStream may hand back less than asked for in one Read; read until it is done.
		private static int ReadAll (CryptoStream cryptoStream, byte[] buffer)
		{
				int total = 0, count;
				// Stops when the buffer is full or Read returns 0 at end of stream; the result is
				// the count of bytes actually filled, which callers use instead of the buffer
				// length.
				while (total < buffer.Length && (count = cryptoStream.Read (buffer, total, buffer.Length - total)) > 0)
						total += count;
				return total;
		}

		public static string EncryptString (string plainText, string passPhrase, string saltValue, string initVector)
		{
				byte[] initVectorBytes = FirstBlock (Encoding.ASCII.GetBytes (initVector));
				// The salt goes through ASCII, so non-ASCII characters become '?';
				// Rfc2898DeriveBytes rejects salts shorter than 8 bytes.
				byte[] saltValueBytes = Encoding.ASCII.GetBytes (saltValue);
				byte[] plainTextBytes = Encoding.UTF8.GetBytes (plainText);

				Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes (passPhrase, saltValueBytes, passwordIterations);
				byte[] keyBytes = rfc2898DeriveBytes.GetBytes (keySize / 8);

				RijndaelManaged symmetricKey = new RijndaelManaged ();
				symmetricKey.Mode = CipherMode.CBC;

				ICryptoTransform encryptor = symmetricKey.CreateEncryptor (keyBytes, initVectorBytes);

				MemoryStream memoryStream = new MemoryStream ();
				CryptoStream cryptoStream = new CryptoStream (memoryStream, encryptor, CryptoStreamMode.Write);
				cryptoStream.Write (plainTextBytes, 0, plainTextBytes.Length);
				// FlushFinalBlock pads and writes the last block, without which the tail of the
				// text would be missing; a 5-byte text yields one 16-byte block, which Base64
				// turns into 24 characters.
				cryptoStream.FlushFinalBlock ();
				byte[] cipherTextBytes = memoryStream.ToArray ();
				memoryStream.Dispose ();
				cryptoStream.Dispose ();

				string cipherText = Convert.ToBase64String (cipherTextBytes);
		
				return cipherText;
		}

		public static string DecryptString (string cipherText, string passPhrase, string saltValue, string initVector)
		{
				byte[] initVectorBytes = FirstBlock (Encoding.ASCII.GetBytes (initVector));
				byte[] saltValueBytes = Encoding.ASCII.GetBytes (saltValue);
				byte[] cipherTextBytes = Convert.FromBase64String (cipherText);

				Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes (passPhrase, saltValueBytes, passwordIterations);
				byte[] keyBytes = rfc2898DeriveBytes.GetBytes (keySize / 8);

				RijndaelManaged symmetricKey = new RijndaelManaged ();
				symmetricKey.Mode = CipherMode.CBC;

				ICryptoTransform decryptor = symmetricKey.CreateDecryptor (keyBytes, initVectorBytes);

				MemoryStream memoryStream = new MemoryStream (cipherTextBytes);
				CryptoStream cryptoStream = new CryptoStream (memoryStream, decryptor, CryptoStreamMode.Read);
				// Padding keeps the decrypted length at most the cipher length, so a buffer of
				// that size always fits; the real length comes from ReadAll.
				byte[] plainTextBytes = new byte[cipherTextBytes.Length];
				string plainText=string.Empty;

				try {
						int decryptedByteCount = ReadAll (cryptoStream, plainTextBytes);
						memoryStream.Dispose ();
						cryptoStream.Dispose ();
						plainText = Encoding.UTF8.GetString (plainTextBytes, 0, decryptedByteCount);
				} catch (Exception exception) {
						// A wrong pass phrase, salt or vector usually surfaces here as a padding
						// error; it is logged and the empty string is returned.
						LogManager.AddError ("Exception caught: " + exception.Message, "CryptKeeper.DecryptString");
				}
				return plainText;
		}
	
		public static byte[] EncryptBytes (byte[] bytes, string passPhrase, string saltValue, string initVector)
		{
				byte[] initVectorBytes = FirstBlock (Encoding.ASCII.GetBytes (initVector));
				byte[] saltValueBytes = Encoding.ASCII.GetBytes (saltValue);
				
				Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes (passPhrase, saltValueBytes, passwordIterations);
				byte[] keyBytes = rfc2898DeriveBytes.GetBytes (keySize / 8);
				
				RijndaelManaged symmetricKey = new RijndaelManaged ();
				symmetricKey.Mode = CipherMode.CBC;
				
				ICryptoTransform encryptor = symmetricKey.CreateEncryptor (keyBytes, initVectorBytes);
				
				MemoryStream memoryStream = new MemoryStream ();
				CryptoStream cryptoStream = new CryptoStream (memoryStream, encryptor, CryptoStreamMode.Write);
				cryptoStream.Write (bytes, 0, bytes.Length);
				cryptoStream.FlushFinalBlock ();
				byte[] cipherBytes = memoryStream.ToArray ();
				memoryStream.Dispose ();
				cryptoStream.Dispose ();
											
				return cipherBytes;
		}
		
		public static byte[] DecryptBytes (byte[] cipherBytes, string passPhrase, string saltValue, string initVector)
		{
				byte[] initVectorBytes = FirstBlock (Encoding.ASCII.GetBytes (initVector));
				byte[] saltValueBytes = Encoding.ASCII.GetBytes (saltValue);
				
				Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes (passPhrase, saltValueBytes, passwordIterations);
				byte[] keyBytes = rfc2898DeriveBytes.GetBytes (keySize / 8);
				
				RijndaelManaged symmetricKey = new RijndaelManaged ();
				symmetricKey.Mode = CipherMode.CBC;
				
				ICryptoTransform decryptor = symmetricKey.CreateDecryptor (keyBytes, initVectorBytes);
				
				MemoryStream memoryStream = new MemoryStream (cipherBytes);
				CryptoStream cryptoStream = new CryptoStream (memoryStream, decryptor, CryptoStreamMode.Read);
				byte[] bytes = new byte[cipherBytes.Length];
		
				// Unlike DecryptString, nothing is caught here, so a bad key or corrupt data
				// propagates to the caller; the copy below drops the unused space left in the
				// buffer.
				int decryptedByteCount = ReadAll (cryptoStream, bytes);
				memoryStream.Dispose ();
				cryptoStream.Dispose ();
				byte[] plainBytes = new byte[decryptedByteCount];
				Array.Copy (bytes, plainBytes, decryptedByteCount);
				return plainBytes;
		}
}
