/*
 * Marks a non-generic dictionary that exposes the object it wraps.
 */
#region Using
using System.Collections;
#endregion

namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedDictionary : ICollection, IEnumerable, IDictionary
	{
		object UnderlyingDictionary
		{
			get;
		}
	}
}
