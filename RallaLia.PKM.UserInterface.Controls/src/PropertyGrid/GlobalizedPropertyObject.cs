using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;

namespace RallaLia.PKM.UserInterface.PropertyGrid
{
	/// <summary>
	/// Base of the objects shown in property grids. Its properties are shown under the names,
	/// descriptions and categories that their Globalized* attributes give, in the order of their
	/// Order attributes. Key attributes are looked up in the string table named after the class
	/// that declares the property (for example a Name.resx beside Name.cs); a key with no entry
	/// is shown as it is.
	/// </summary>
	public class GlobalizedPropertyObject : ICustomTypeDescriptor
	{
		#region Properties

		/// <summary>
		/// Builds the grid's descriptors. Subclasses override this to hide properties; the base
		/// wraps every browsable property and sorts them by Order.
		/// </summary>
		protected virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes, bool noCustomeTypeDesc)
		{
			PropertyDescriptorCollection reflected = TypeDescriptor.GetProperties(this, attributes, true);
			// OrderBy is stable, so properties with equal Order keep their declared order.
			PropertyDescriptor[] globalized = reflected.Cast<PropertyDescriptor>()
				.OrderBy(descriptor => GetOrder(descriptor))
				.Select(descriptor => (PropertyDescriptor)new GlobalizedPropertyDescriptor(descriptor))
				.ToArray();
			// Sorting by name keeps this order when the grid sorts the collection again.
			return new PropertyDescriptorCollection(globalized).Sort(globalized.Select(d => d.Name).ToArray());
		}

		private static int GetOrder(PropertyDescriptor descriptor)
		{
			OrderAttribute order = descriptor.Attributes.OfType<OrderAttribute>().FirstOrDefault();
			return order == null ? int.MaxValue : order.Order;
		}

		#endregion

		#region ICustomTypeDescriptor

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			return GetProperties(attributes, true);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return GetProperties(null, true);
		}

		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		#endregion

		/// <summary>
		/// Shows a property under the text of its Globalized* attributes and otherwise behaves as
		/// the property it wraps.
		/// </summary>
		private class GlobalizedPropertyDescriptor : PropertyDescriptor
		{
			private readonly PropertyDescriptor m_Inner;

			public GlobalizedPropertyDescriptor(PropertyDescriptor inner) : base(inner)
			{
				m_Inner = inner;
			}

			public override string DisplayName
			{
				get { return Lookup<GlobalizedDisplayNameAttribute>() ?? m_Inner.DisplayName; }
			}

			public override string Description
			{
				get { return Lookup<GlobalizedDescriptionAttribute>() ?? m_Inner.Description; }
			}

			public override string Category
			{
				get { return Lookup<GlobalizedCategoryAttribute>() ?? m_Inner.Category; }
			}

			private string Lookup<T>() where T : GlobalizedTextAttribute
			{
				T attribute = m_Inner.Attributes.OfType<T>().FirstOrDefault();
				if (attribute == null || !attribute.IsKey)
					return attribute == null ? null : attribute.Text;
				ResourceManager table = GetStringTable(m_Inner.ComponentType);
				string text = table == null ? null : table.GetString(attribute.Text);
				return text ?? attribute.Text;
			}

			/// <summary>
			/// The string table named after the type, or null when its assembly has none; either
			/// answer is kept for later lookups.
			/// </summary>
			private static ResourceManager GetStringTable(Type type)
			{
				lock (s_StringTables)
				{
					ResourceManager table;
					if (!s_StringTables.TryGetValue(type, out table))
					{
						table = new ResourceManager(type.FullName, type.Assembly);
						try
						{
							table.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, true);
						}
						catch (MissingManifestResourceException)
						{
							table = null;
						}
						s_StringTables[type] = table;
					}
					return table;
				}
			}

			private static readonly Dictionary<Type, ResourceManager> s_StringTables = new Dictionary<Type, ResourceManager>();

			public override Type ComponentType
			{
				get { return m_Inner.ComponentType; }
			}

			public override bool IsReadOnly
			{
				get { return m_Inner.IsReadOnly; }
			}

			public override Type PropertyType
			{
				get { return m_Inner.PropertyType; }
			}

			public override bool CanResetValue(object component)
			{
				return m_Inner.CanResetValue(component);
			}

			public override object GetValue(object component)
			{
				return m_Inner.GetValue(component);
			}

			public override void ResetValue(object component)
			{
				m_Inner.ResetValue(component);
			}

			public override void SetValue(object component, object value)
			{
				m_Inner.SetValue(component, value);
			}

			public override bool ShouldSerializeValue(object component)
			{
				return m_Inner.ShouldSerializeValue(component);
			}
		}
	}
}
