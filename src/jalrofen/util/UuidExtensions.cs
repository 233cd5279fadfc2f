/*
 * Lets a Guid call toBase64 directly, handing it to UuidService.
 */
using System;

namespace jalrofen.util
{
	static class UuidExtensions
	{
		public static string toBase64(this Guid guid) => UuidService.toBase64(guid);
	}
}
