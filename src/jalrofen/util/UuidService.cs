using System;
using System.Security.Cryptography;
using System.Text;

namespace jalrofen.util
{
	class UuidService
	{
		public static string toBase64(Guid guid)
		{
			// 16 bytes encode to 24 Base64 characters ending in "==". Dropping the padding leaves
			// 22, and '/' and '+' are swapped so the result fits in URLs.
			return Convert.ToBase64String(flipEndianness(guid.ToByteArray())).Substring(0, 22).Replace("/", "_").Replace("+", "-");
		}

		public static Guid fromBase64(string shortGuid)
		{
			if(22 != shortGuid.Length) { throw new ArgumentException(string.Format("Source length {0} is not 22", shortGuid.Length)); }
			// Restores the two padding characters removed by toBase64.
			byte[] bytes = Convert.FromBase64String(shortGuid.Replace("_", "/").Replace("-", "+") + "==");
			return new Guid(flipEndianness(bytes));
		}

		public static Guid randomUuid()
		{
			return Guid.NewGuid();
		}

		public static string randomBase64Uuid()
		{
			return toBase64(randomUuid());
		}

		/// <summary> Returns a copy of the byte array with flipped endianness </summary>
		private static byte[] flipEndianness(byte[] guid)
		{
			// Reversing the first three fields turns ToByteArray's little-endian layout into the
			// order of the textual form. Applying it twice restores the input, so both directions
			// use it.
			return new byte[] {
				// flip low long
				guid[3], guid[2], guid[1], guid[0],
				// half of high long
				guid[5], guid[4], guid[7], guid[6],
				// rest of high long
				guid[8], guid[9], guid[10], guid[11], guid[12], guid[13], guid[14], guid[15],
			};
		}

		public static Guid generateHash(string input)
		{
			return generateHash(Encoding.UTF8.GetBytes(input));
		}

		/// <summary>
		/// Generates a uuid from an MD5 hash of the bytes.
		/// </summary>
		public static Guid generateHash(byte[] bytes)
		{
			using(MD5 hash = MD5.Create())
			{
				// The 16-byte MD5 digest is used as is, with no version bits set.
				return new Guid(hash.ComputeHash(bytes));
			}
		}
	}
}
