using System;

namespace RallaLia.PKM.UserInterface.Controls.PropertyGridControl
{
	/// <summary>Marks a member as one the property grid shows.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Event)]
	public class Browsable : Attribute
	{
		public enum BrowsableType
		{
			PropertyGridVisible
		}

		private readonly BrowsableType m_Type;

		public Browsable(BrowsableType type)
		{
			m_Type = type;
		}

		public BrowsableType Type
		{
			get { return m_Type; }
		}
	}

	/// <summary>Base of the property grid attributes that carry one name or text key.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Event)]
	public abstract class PropertyGridTextAttribute : Attribute
	{
		private readonly string m_Key;

		protected PropertyGridTextAttribute(string key)
		{
			m_Key = key;
		}

		public string Key
		{
			get { return m_Key; }
		}
	}

	/// <summary>The grid section the member is shown in.</summary>
	public class PropertyGridSection : PropertyGridTextAttribute
	{
		public PropertyGridSection(string section) : base(section) { }
	}

	/// <summary>The key of the member's localized category.</summary>
	public class PropertyGridLocalizedCategory : PropertyGridTextAttribute
	{
		public PropertyGridLocalizedCategory(string key) : base(key) { }
	}

	/// <summary>The key of the member's localized description.</summary>
	public class PropertyGridLocalizedDescription : PropertyGridTextAttribute
	{
		public PropertyGridLocalizedDescription(string key) : base(key) { }
	}

	/// <summary>The key of the member's localized name.</summary>
	public class PropertyGridLocalizedName : PropertyGridTextAttribute
	{
		public PropertyGridLocalizedName(string key) : base(key) { }
	}
}
