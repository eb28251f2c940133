using System;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
	/// <summary>
	/// Describes a generic step action for the action lists: its identifier, display name, place in
	/// the list, icon name, and the types of its properties page and of its editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class GenericActionInformationAttribute : Attribute
	{
		public GenericActionInformationAttribute(string id, string name, int order, string iconName,
			Type propertiesPageType, Type editorType)
		{
			ID = new Guid(id);
			Name = name;
			Order = order;
			IconName = iconName;
			PropertiesPageType = propertiesPageType;
			EditorType = editorType;
		}

		public Guid ID { get; private set; }

		public string Name { get; private set; }

		public int Order { get; private set; }

		public string IconName { get; private set; }

		public Type PropertiesPageType { get; private set; }

		public Type EditorType { get; private set; }
	}
}
