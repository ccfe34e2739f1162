using System;
using System.Security.Cryptography;
using System.Text;

namespace BelravioLegacy
{
	/// <summary>
	/// AES-CBC with zero padding, keyed by the UTF-8 bytes of the key and IV strings. Decrypt
	/// leaves the trailing zero bytes for the caller to trim.
	/// </summary>
	public static class AesCryptography
	{
		public static byte[] Encrypt (byte[] data, string key, string iv)
		{
			using (var aes = create ()) {
				return aes.CreateEncryptor (keyBytes (key), ivBytes (iv)).TransformFinalBlock (data, 0, data.Length);
			}
		}

		public static byte[] Decrypt (byte[] data, string key, string iv)
		{
			using (var aes = create ()) {
				return aes.CreateDecryptor (keyBytes (key), ivBytes (iv)).TransformFinalBlock (data, 0, data.Length);
			}
		}

		private static Aes create ()
		{
			var aes = Aes.Create ();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.Zeros;
			return aes;
		}

		/// <summary>
		/// A key of 16, 24 or 32 bytes is used as it is; any other length is cut or zero-filled to
		/// the next of those sizes (32 at most).
		/// </summary>
		private static byte[] keyBytes (string key)
		{
			var bytes = Encoding.UTF8.GetBytes (key);
			Array.Resize (ref bytes, bytes.Length <= 16 ? 16 : bytes.Length <= 24 ? 24 : 32);
			return bytes;
		}

		/// <summary>
		/// The IV is one 16-byte block, cut or zero-filled to that size.
		/// </summary>
		private static byte[] ivBytes (string iv)
		{
			var bytes = Encoding.UTF8.GetBytes (iv);
			Array.Resize (ref bytes, 16);
			return bytes;
		}
	}
}
