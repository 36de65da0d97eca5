using System;

namespace MelriLor.Core.Settings
{
	/// <summary>
	/// A named preset value for a config field, e.g. one ad unit id per provider.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class ConfigValueMetaDataAttribute : Attribute
	{
		public ConfigValueMetaDataAttribute(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public string Value { get; private set; }
	}
}
