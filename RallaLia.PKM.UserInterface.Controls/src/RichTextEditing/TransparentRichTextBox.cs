using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.UserInterface.Controls.RichTextEditing
{
	/// <summary>
	/// The rich text box of the callout editor: read-only and transparent while shown, editable
	/// between BeginEdit and EndEdit, with the formatting commands the editor forwards to it.
	/// </summary>
	public class TransparentRichTextBox : RichTextBox
	{
		private const int WS_EX_TRANSPARENT = 0x20;
		/// <summary>Step, in pixels, by which IncreaseIndent and DecreaseIndent move the selection.</summary>
		private const int IndentSize = 20;
		private ContextMenuStrip m_EditMenu;

		/// <summary>
		/// The font callout text starts with, the same as the editor's designer font.
		/// </summary>
		public static readonly Font DefaultTextFont = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);

		public TransparentRichTextBox()
		{
			Font = DefaultTextFont;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= WS_EX_TRANSPARENT;
				return cp;
			}
		}

		/// <summary>
		/// Mono's rich text box drops the formatting of the text it holds when its window is
		/// created (a callout loaded before it is shown), so that text is set again.
		/// </summary>
		protected override void OnHandleCreated(System.EventArgs e)
		{
			string rtf = Rtf;
			base.OnHandleCreated(e);
			if (Rtf != rtf)
				Rtf = rtf;
		}

		/// <summary>
		/// Gets or sets whether a right click shows the Cut, Copy, Paste and Select All menu.
		/// </summary>
		public bool ContextMenuVisibility
		{
			get { return ContextMenuStrip != null; }
			set
			{
				if (value && m_EditMenu == null)
				{
					m_EditMenu = new ContextMenuStrip();
					m_EditMenu.Items.Add("Cut", null, delegate { Cut(); });
					m_EditMenu.Items.Add("Copy", null, delegate { Copy(); });
					m_EditMenu.Items.Add("Paste", null, delegate { Paste(); });
					m_EditMenu.Items.Add("Select All", null, delegate { SelectAll(); });
				}
				ContextMenuStrip = value ? m_EditMenu : null;
			}
		}

		/// <summary>Makes the text editable and lets it scroll.</summary>
		public void BeginEdit()
		{
			ReadOnly = false;
			ScrollBars = RichTextBoxScrollBars.Vertical;
			Focus();
		}

		/// <summary>Makes the text read-only again, optionally removing the scrollbars.</summary>
		public void EndEdit(bool disableScrollbars)
		{
			ReadOnly = true;
			if (disableScrollbars)
				ScrollBars = RichTextBoxScrollBars.None;
			DeselectAll();
		}

		/// <summary>
		/// Draws the text onto the bitmap with a transparent background, so it can be laid over
		/// the editor's picture.
		/// </summary>
		public void DrawOnBitmap(Bitmap bitmap)
		{
			DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			Color background = BackColor == Color.Transparent ? SystemColors.Window : BackColor;
			bitmap.MakeTransparent(background);
		}

		public void IncreaseIndent()
		{
			SelectionIndent += IndentSize;
		}

		public void DecreaseIndent()
		{
			SelectionIndent = System.Math.Max(0, SelectionIndent - IndentSize);
		}

		public void AlignSelection(HorizontalAlignment alignment)
		{
			SelectionAlignment = alignment;
		}

		/// <summary>True when the whole selection carries the style.</summary>
		public bool IsFontStyleEnabled(FontStyle style)
		{
			return SelectionFont != null && (SelectionFont.Style & style) == style;
		}

		/// <summary>
		/// Toggles the style on the selection. A selection of mixed fonts has no SelectionFont, so
		/// it is given the box's font with the style toggled.
		/// </summary>
		public void ChangeFontStyleOfSelectedText(FontStyle style)
		{
			Font current = SelectionFont ?? Font;
			SelectionFont = new Font(current, current.Style ^ style);
		}
	}
}
