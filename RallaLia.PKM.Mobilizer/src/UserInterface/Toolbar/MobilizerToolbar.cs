using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Mobilizer.Resources.Strings;

namespace RallaLia.PKM.Mobilizer.UserInterface.Toolbar
{
	/// <summary>
	/// Manages the items of the viewer's tool strip. The GUIElementKeys XML
	/// (&lt;elements&gt;&lt;element key="ZoomIn" value="Zoom In" /&gt;...) names the items it
	/// manages: each value is the Tag of a tool strip item, and Tools is keyed by it.
	/// </summary>
	internal class MobilizerToolbar
	{
		private const string ElementXPath = "/elements/element";
		private const string KeyAttribute = "key";
		private const string ValueAttribute = "value";

		private readonly ToolStrip m_ToolStrip;
		private readonly Control m_Container;
		private readonly Dictionary<string, ToolStripItem> m_Tools = new Dictionary<string, ToolStripItem>();
		private readonly Dictionary<string, string> m_ElementKeys = new Dictionary<string, string>();

		/// <summary>
		/// Builds the tool list from the GUI element keys; an element whose value matches no item
		/// Tag is left out.
		/// </summary>
		public MobilizerToolbar(ToolStrip toolStrip, Control container, string guiElementKeys)
		{
			Precondition.ArgumentNotNull(toolStrip, "toolStrip");
			Precondition.ArgumentNotNull(container, "container");
			Precondition.ArgumentNotEmpty(guiElementKeys, "guiElementKeys");

			m_ToolStrip = toolStrip;
			m_Container = container;

			XmlDocument document = new XmlDocument();
			document.LoadXml(guiElementKeys);
			foreach (XmlElement element in document.SelectNodes(ElementXPath))
			{
				string key = element.GetAttribute(KeyAttribute);
				string value = element.GetAttribute(ValueAttribute);
				m_ElementKeys[key] = value;
				foreach (ToolStripItem item in m_ToolStrip.Items)
				{
					if (GetToolItemKey(item) == value)
					{
						m_Tools[value] = item;
						break;
					}
				}
			}
		}

		/// <summary>
		/// The managed items keyed by their display key (for example "Zoom In").
		/// </summary>
		public Dictionary<string, ToolStripItem> Tools
		{
			get { return m_Tools; }
		}

		/// <summary>
		/// The display key the GUI element key stands for; null for an unknown key.
		/// </summary>
		public string GetElementValue(string elementKey)
		{
			string value;
			return m_ElementKeys.TryGetValue(elementKey, out value) ? value : null;
		}

		public bool Visible
		{
			get { return m_Container.Visible; }
			set { m_Container.Visible = value; }
		}

		/// <summary>
		/// Shows or hides the Attach and Attach All buttons.
		/// </summary>
		public bool AttachToolsVisibile
		{
			set
			{
				SetItemVisibility(BasicTools.SnapToHomeLocation, value);
				SetItemVisibility(BasicTools.AttachAll, value);
				SetSeparatorVisibility();
			}
		}

		/// <summary>
		/// The key of an item: its Tag, the text the template and the tool lists use.
		/// </summary>
		public static string GetToolItemKey(ToolStripItem item)
		{
			Precondition.ArgumentNotNull(item, "item");
			return item.Tag as string;
		}

		/// <summary>
		/// Hides and disables every item, unchecking the state buttons, as before a template is
		/// applied.
		/// </summary>
		public void ResetToolbar()
		{
			SuspendLayout();
			foreach (ToolStripItem item in m_ToolStrip.Items)
			{
				item.Visible = false;
				item.Enabled = false;
				ToolStripButton button = item as ToolStripButton;
				if (button != null)
				{
					button.Checked = false;
				}
			}
			ResumeLayout();
		}

		public void SetAllItemVisibility(bool visible)
		{
			foreach (ToolStripItem item in m_Tools.Values)
			{
				item.Visible = visible;
			}
			SetSeparatorVisibility();
		}

		/// <summary>
		/// A separator shows only with a visible item on each side of it.
		/// </summary>
		public void SetSeparatorVisibility()
		{
			ToolStripItemCollection items = m_ToolStrip.Items;
			for (int index = 0; index < items.Count; index++)
			{
				if (items[index] is ToolStripSeparator)
				{
					items[index].Visible = HasVisibleItem(index, -1) && HasVisibleItem(index, 1);
				}
			}
		}

		public void SetToolButtonsEnabled(bool enabled)
		{
			foreach (ToolStripItem item in m_Tools.Values)
			{
				item.Enabled = enabled && item.Visible;
			}
		}

		public void SuspendLayout()
		{
			m_ToolStrip.SuspendLayout();
		}

		public void ResumeLayout()
		{
			m_ToolStrip.ResumeLayout();
			m_ToolStrip.PerformLayout();
		}

		private void SetItemVisibility(string key, bool visible)
		{
			ToolStripItem item;
			if (m_Tools.TryGetValue(key, out item))
			{
				item.Visible = visible;
			}
		}

		private bool HasVisibleItem(int separatorIndex, int direction)
		{
			for (int index = separatorIndex + direction; index >= 0 && index < m_ToolStrip.Items.Count; index += direction)
			{
				ToolStripItem item = m_ToolStrip.Items[index];
				if (item is ToolStripSeparator)
				{
					return false;
				}
				if (item.Available || item.Visible)
				{
					return true;
				}
			}
			return false;
		}
	}
}
