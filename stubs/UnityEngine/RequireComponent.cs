// Stand-in for Unity's RequireComponent attribute: AddComponent adds the named component first.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;

		public RequireComponent(Type type)
		{
			m_Type0 = type;
		}
	}
}
