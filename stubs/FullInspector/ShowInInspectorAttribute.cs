// Stand-in for Full Inspector's [ShowInInspector]: a marker attribute with no effect outside the editor.
using System;

namespace FullInspector
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class ShowInInspectorAttribute : Attribute
	{
	}
}
