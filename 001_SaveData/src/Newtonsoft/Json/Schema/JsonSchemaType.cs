/*
 * Bit flags for JSON schema types, so types combine with OR. Any sets all seven bits.
 */
#region Using
using System;
#endregion

namespace Newtonsoft.Json.Schema
{
	[Flags]
	public enum JsonSchemaType
	{
		None = 0,
		String = 1,
		Float = 2,
		Integer = 4,
		Boolean = 8,
		Object = 16,
		Array = 32,
		Null = 64,
		Any = 127
	}
}
