using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;


namespace Melnoro.Utilities
{
	public abstract class PosUUID
	{
		public static Guid UuidForMember(Type type, MemberInfo member)
		{
			return UuidFromString(type.FullName + "." + member.Name);
		}

		public static Guid UuidFromString(string name)
		{
			// Unfortunately, UUID v5 requires SHA-1 which isn't supported on
			// all platforms.  I decided upon having a shim implementation here
			// which uses MD5 and then adjusts for that with a magic number.
			MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
			byte[] hashMe = Encoding.UTF8.GetBytes(name);
			hashMe = hashProvider.ComputeHash(hashMe);
			hashProvider.Clear();
			// Forces the high nibble of byte 7 to 3; Guid stores its third group little-endian, so
			// this sets the version digit.
			hashMe[7] &= 15;
			hashMe[7] |= 48;
			return new Guid(hashMe);
		}

		/// <summary>
		/// Anything other than exactly 16 bytes gives Guid.Empty.
		/// </summary>
		public static Guid UuidFromBytes(byte[] data)
		{
			if (data == null || data.Length != 16)
			{
				return Guid.Empty;
			}
			return new Guid(data);
		}

		public static byte[] UuidToBytes(Guid uuid)
		{
			// Guid.Empty and null round-trip to each other with UuidFromBytes.
			if (uuid == Guid.Empty)
			{
				return null;
			}
			return uuid.ToByteArray();
		}

		public static string UuidToString(Guid uuid)
		{
			// Gives 32 lowercase hex digits with no dashes.
			string output = uuid.ToString();
			output = output.ToLower();
			output = output.Replace("-", string.Empty);
			return output;
		}
	}
}
