using System;

namespace UnityDI
{
	/// <summary>
	/// Marks a field that Container.BuildUp fills with the registration of the field's type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DependencyAttribute : Attribute
	{
	}
}
