// Stand-in for the Unity engine (UnityEngine): the inspector and component attributes the scripts carry, not the real engine.
using System;

namespace UnityEngine
{
	// Hides a public field or property from the editor's inspector; it stays serialised.
	public sealed class HideInInspectorAttribute : Attribute { }

	// Limits the inspector's slider for a number field to min..max.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	// The component type that must sit on the same object as the component carrying this attribute.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
