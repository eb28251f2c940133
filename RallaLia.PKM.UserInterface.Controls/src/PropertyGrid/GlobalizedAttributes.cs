using System;

namespace RallaLia.PKM.UserInterface.PropertyGrid
{
	/// <summary>
	/// Base of the attributes that give a property's grid text. The plain attributes carry the
	/// text itself; the Key attributes carry a key that is looked up in the string table named
	/// after the declaring class (see GlobalizedPropertyObject).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public abstract class GlobalizedTextAttribute : Attribute
	{
		private readonly string m_Text;

		protected GlobalizedTextAttribute(string text)
		{
			m_Text = text;
		}

		/// <summary>Gets the text, or for the Key attributes the key.</summary>
		public string Text
		{
			get { return m_Text; }
		}

		/// <summary>Gets whether Text is a key into the declaring class's string table.</summary>
		public virtual bool IsKey
		{
			get { return false; }
		}
	}

	/// <summary>The name the property grid shows for the property.</summary>
	public class GlobalizedDisplayNameAttribute : GlobalizedTextAttribute
	{
		public GlobalizedDisplayNameAttribute(string displayName) : base(displayName) { }
	}

	/// <summary>The description the property grid shows for the property.</summary>
	public class GlobalizedDescriptionAttribute : GlobalizedTextAttribute
	{
		public GlobalizedDescriptionAttribute(string description) : base(description) { }
	}

	/// <summary>The category the property grid files the property under.</summary>
	public class GlobalizedCategoryAttribute : GlobalizedTextAttribute
	{
		public GlobalizedCategoryAttribute(string category) : base(category) { }
	}

	/// <summary>The string-table key of the property's display name.</summary>
	public class GlobalizedDisplayNameKeyAttribute : GlobalizedDisplayNameAttribute
	{
		public GlobalizedDisplayNameKeyAttribute(string key) : base(key) { }

		public override bool IsKey
		{
			get { return true; }
		}
	}

	/// <summary>The string-table key of the property's description.</summary>
	public class GlobalizedDescriptionKeyAttribute : GlobalizedDescriptionAttribute
	{
		public GlobalizedDescriptionKeyAttribute(string key) : base(key) { }

		public override bool IsKey
		{
			get { return true; }
		}
	}

	/// <summary>The string-table key of the property's category.</summary>
	public class GlobalizedCategoryKeyAttribute : GlobalizedCategoryAttribute
	{
		public GlobalizedCategoryKeyAttribute(string key) : base(key) { }

		public override bool IsKey
		{
			get { return true; }
		}
	}

	/// <summary>
	/// The position of the property in the grid; lower comes first, properties without it come
	/// last.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class OrderAttribute : Attribute
	{
		private readonly int m_Order;

		public OrderAttribute(int order)
		{
			m_Order = order;
		}

		public int Order
		{
			get { return m_Order; }
		}
	}
}
