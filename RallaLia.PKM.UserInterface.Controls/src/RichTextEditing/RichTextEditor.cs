/*
 * A Windows Forms control that shows rich text over a background picture: a padded panel holding a
 * borderless, read-only rich-text box sits in front of a docked picture box, because the control
 * added first to Controls is on top of the z-order. Text and selection members, and the format
 * methods, pass straight to the inner text box. Mouse, selection and text events from the inner
 * box and the margin panel are raised again through this control's own events. The image, its name
 * and its guid change together through SetImage and SetImageFromFile. BeginEdit and EndEdit switch
 * a flag that the panel's Paint handler reads to draw a border.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.UserInterface.Controls.RichTextEditing
{
	public class RichTextEditor : UserControl, IRichTextEditor
	{
		private static readonly string IncorrectBitmapFormatMessage = "Only BMP, JPEG or PNG files can be added to callouts.";
		/// <summary>
		/// The {0} placeholder receives the requested path in SetImageFromFile.
		/// </summary>
		private static readonly string FileNotFoundMessage = "{0} does not exist. Please verify that the correct file name was given.";
		private static readonly int TextAreaBorderWidth = 1;
		/// <summary>
		/// One pen is shared by every instance; only the panel's Paint handler uses it.
		/// </summary>
		private static readonly Pen TextAreaBorderPen = new Pen(SystemColors.ControlDark);
		/// <summary>
		/// Set to the requested path while SetImageFromFile loads a file and put back on every
		/// failure path; on success it holds just the file name.
		/// </summary>
		private string m_ImageName;
		/// <summary>
		/// Guid.Empty means no image; SetImage(null, …) resets it to this value.
		/// </summary>
		private Guid m_ImageGuid = Guid.Empty;
		/// <summary>
		/// True between BeginEdit and EndEdit; TextMarginTransparentPanel_Paint draws nothing while
		/// it is false.
		/// </summary>
		private bool m_PaintTextBorder;

		#region Constructors

		public RichTextEditor()
		{
			InitializeComponent();
		}

		#endregion

		#region IRichTextEditorEvents

		public event MouseEventHandler TextBoxMouseClick;
		public event MouseEventHandler TextBoxMouseDown;
		public event MouseEventHandler TextBoxMouseMove;
		public event MouseEventHandler TextBoxMouseUp;
		public event MouseEventHandler MarginMouseClick;
		public event MouseEventHandler MarginMouseDown;
		public event MouseEventHandler MarginMouseMove;
		public event MouseEventHandler MarginMouseUp;
		public event EventHandler TextBoxSelectionChanged;
		public event EventHandler TextBoxTextChanged;
		public event EventHandler TextMarginChanged;
		public event EventHandler ImageChanged;

		#endregion

		#region IRichTextEditorProperties

		public ContentAlignment ImageAlignment
		{
			get { return BackgroundAlignablePictureBox.Alignment; }
			set
			{
				// Skips the repaint when the alignment does not change.
				if (BackgroundAlignablePictureBox.Alignment == value) return;
				BackgroundAlignablePictureBox.Alignment = value;
				Refresh();
			}
		}

		public Image Image
		{
			get { return BackgroundAlignablePictureBox.Image; }
			// The old image is disposed before the new one is stored, so this control owns any
			// image handed to it. The same-reference check stops it from disposing the image it is
			// about to show.
			private set
			{
				if (BackgroundAlignablePictureBox.Image == value) return;
				if (BackgroundAlignablePictureBox.Image != null)
				{
					BackgroundAlignablePictureBox.Image.Dispose();
					BackgroundAlignablePictureBox.Image = null;
				}
				BackgroundAlignablePictureBox.Image = value;
				Refresh();
				if (ImageChanged != null)
					ImageChanged(this, EventArgs.Empty);
			}
		}

		public string ImageName
		{
			get { return m_ImageName; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Guid ImageGuid
		{
			get { return m_ImageGuid; }
			// Sets only the guid and leaves the image and name as they are.
			set { m_ImageGuid = value; }
		}

		public Padding TextMargin
		{
			get { return TextMarginTransparentPanel.Padding; }
			set
			{
				// The text box fills the panel, so the panel's padding becomes the gap around the
				// text; DrawOnBitmap also uses it as the text offset.
				TextMarginTransparentPanel.Padding = value;
				Refresh();
				if (TextMarginChanged != null)
					TextMarginChanged(this, EventArgs.Empty);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string RawText
		{
			// RTF markup, unlike Text below, which gives and takes plain characters.
			get { return ContentTransparentRichTextBox.Rtf; }
			set { ContentTransparentRichTextBox.Rtf = value; }
		}

		public override string Text
		{
			get { return ContentTransparentRichTextBox.Text; }
			set { ContentTransparentRichTextBox.Text = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string SelectedText
		{
			get { return ContentTransparentRichTextBox.SelectedText; }
			set { ContentTransparentRichTextBox.SelectedText = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Font SelectionFont
		{
			get { return ContentTransparentRichTextBox.SelectionFont; }
			set { ContentTransparentRichTextBox.SelectionFont = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Color SelectionColor
		{
			get { return ContentTransparentRichTextBox.SelectionColor; }
			set { ContentTransparentRichTextBox.SelectionColor = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool SelectionBullet
		{
			get { return ContentTransparentRichTextBox.SelectionBullet; }
			set { ContentTransparentRichTextBox.SelectionBullet = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public HorizontalAlignment SelectionAlignment
		{
			get { return ContentTransparentRichTextBox.SelectionAlignment; }
			set { ContentTransparentRichTextBox.SelectionAlignment = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int SelectionIndent
		{
			get { return ContentTransparentRichTextBox.SelectionIndent; }
			set { ContentTransparentRichTextBox.SelectionIndent = value; }
		}

		public bool ContextMenuVisibility
		{
			get { return ContentTransparentRichTextBox.ContextMenuVisibility; }
			set { ContentTransparentRichTextBox.ContextMenuVisibility = value; }
		}


		public RichTextBox RichTextBox
		{
			// Gives direct access to the inner box; changes made through it do not pass through
			// this wrapper's properties.
			get { return ContentTransparentRichTextBox; }
		}

		#endregion

		#region IRichTextEditorMethods

		public void BeginEdit()
		{
			// The flag is set before Refresh so the repaint that follows already draws the border.
			m_PaintTextBorder = true;
			ContentTransparentRichTextBox.BeginEdit();
			Refresh();
		}

		public void EndEdit()
		{
			// Same as EndEdit(true); SetImageFromFile ends with this call.
			EndEdit(true);
		}

		public void EndEdit(bool disableScrollbars)
		{
			m_PaintTextBorder = false;
			ContentTransparentRichTextBox.EndEdit(disableScrollbars);
			Refresh();
		}

		/// <summary>
		/// Selects all text in edit control.
		/// </summary>
		public void SelectAll()
		{
			ContentTransparentRichTextBox.SelectAll();
		}

		/// <summary>
		/// Clears the current text selection.
		/// </summary>
		public void DeselectAll()
		{
			ContentTransparentRichTextBox.DeselectAll();
		}

		/// <summary>
		/// Selects a range of characters in the text box.
		/// </summary>
		/// <param name="start">The position of the first character in the current text selection
		/// within the text box.</param>
		/// <param name="length">The number of characters to select.</param>
		public void Select(int start, int length)
		{
			ContentTransparentRichTextBox.Select(start, length);
		}

		/// <summary>
		/// Returns the line number from the specified character position in the text.
		/// </summary>
		/// <param name="index">The text index to search for.</param>
		/// <returns>The line number from the char index -1 that was specified.</returns>
		public int GetLineFromCharIndex(int index)
		{
			return ContentTransparentRichTextBox.GetLineFromCharIndex(index);
		}

		/// <summary>
		/// Draws the background at targetBounds.Location at the picture box's own size, so
		/// targetBounds' size is not used there. The text area is then rendered at its client size
		/// onto a temporary bitmap and placed at the TextMargin offset. For example, targetBounds
		/// at (10,20) with TextMargin Left 5 and Top 8 puts the text at (15,28).
		/// </summary>
		public void DrawOnBitmap(Bitmap drawingBitmap, Rectangle targetBounds)
		{
			// Draws the raw background image onto the bitmap
			BackgroundAlignablePictureBox.DrawToBitmap(drawingBitmap,
				new Rectangle(targetBounds.Location, BackgroundAlignablePictureBox.Size));

			// A text area with zero width or height cannot back a Bitmap, so only the background
			// is drawn.
			if ((ContentTransparentRichTextBox.ClientSize.Width <= 0) ||
				(ContentTransparentRichTextBox.ClientSize.Height <= 0))
				return;

			using (var textBitmap = new Bitmap(ContentTransparentRichTextBox.ClientSize.Width,
				ContentTransparentRichTextBox.ClientSize.Height))
			{
				ContentTransparentRichTextBox.DrawOnBitmap(textBitmap);
				var drawingPoint = new Point(TextMargin.Left + targetBounds.Left,
					TextMargin.Top + targetBounds.Top);
				var drawingGraphics = Graphics.FromImage(drawingBitmap);
				drawingGraphics.DrawImage(textBitmap, drawingPoint);
			}
		}

		public void IncreaseIndent()
		{
			ContentTransparentRichTextBox.IncreaseIndent();
		}

		public void DecreaseIndent()
		{
			ContentTransparentRichTextBox.DecreaseIndent();
		}

		public void AlignSelection(HorizontalAlignment alignment)
		{
			ContentTransparentRichTextBox.AlignSelection(alignment);
		}

		public bool IsFontStyleEnabled(FontStyle style)
		{
			return ContentTransparentRichTextBox.IsFontStyleEnabled(style);
		}


		public void ChangeFontStyleOfSelectedText(FontStyle style)
		{
			ContentTransparentRichTextBox.ChangeFontStyleOfSelectedText(style);
		}

		public void SetImage(Image image, string imageName)
		{
			// Makes a fresh guid on every call, so loading the same picture twice gives two
			// different guids.
			SetImage(image, imageName, Guid.NewGuid());
		}

		public void SetImage(Image image, string imageName, Guid imageGuid)
		{
			// A null image clears all three values and raises ImageChanged through the Image
			// setter.
			if (image == null)
			{
				Image = null;
				m_ImageName = string.Empty;
				m_ImageGuid = Guid.Empty;
				return;
			}
			// The checks run only after the null branch, so an image can be cleared without a name
			// or guid.
			Precondition.Argument(!string.IsNullOrEmpty(imageName), "imageName");
			Precondition.Argument(imageGuid != Guid.Empty, "imageGuid is empty");

			Image = image;
			m_ImageName = imageName;
			m_ImageGuid = imageGuid;
		}

		/// <summary>
		/// An empty or null path clears the image. Any failure shows a message box, keeps the
		/// current image and puts the previous name back. On success the image is stored under its
		/// file name alone, with a new guid, and editing ends.
		/// </summary>
		public void SetImageFromFile(string imagePath)
		{
			if (string.IsNullOrEmpty(imagePath))
			{
				SetImage(null, string.Empty);
				return;
			}
			string originalPath = m_ImageName;
			m_ImageName = imagePath;
			Image newImage = null;
			string formatErrorMessage = IncorrectBitmapFormatMessage;
			string fileNotFoundMessage = string.Format(FileNotFoundMessage, imagePath);
			try
			{
				// A missing file is reported with the not-found message before anything is loaded.
				if (!File.Exists(imagePath))
				{
					ShowErrorMessage(fileNotFoundMessage);
					m_ImageName = originalPath;
					return;
				}
				// Image.FromFile throws OutOfMemoryException for data it cannot decode as an image
				// and ArgumentException for some bad paths; the two catches below map these to the
				// format and not-found messages.
				newImage = Image.FromFile(imagePath);
			}
			catch (ArgumentException)
			{
				ShowErrorMessage(fileNotFoundMessage);
				m_ImageName = originalPath;
				return;
			}
			catch (OutOfMemoryException)
			{
				if (newImage != null)
					newImage.Dispose();
				ShowErrorMessage(formatErrorMessage);
				m_ImageName = originalPath;
				return;
			}

			// Files that decode but are not BMP, JPEG or PNG, for example GIF, are disposed and
			// rejected here.
			ImageFormat imageFormat = newImage.RawFormat;
			if (imageFormat.Equals(ImageFormat.Bmp) ||
				imageFormat.Equals(ImageFormat.Jpeg) ||
				imageFormat.Equals(ImageFormat.Png))
				SetImage(newImage, Path.GetFileName(imagePath));
			else
			{
				newImage.Dispose();
				ShowErrorMessage(formatErrorMessage);
				m_ImageName = originalPath;
				return;
			}
			// EndEdit() is EndEdit(true): it hides the border and passes true to the inner box's
			// EndEdit.
			EndEdit();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// This handler and the ones below pass on the inner control's sender, not this editor, so
		/// subscribers receive the text box or the panel as the source.
		/// </summary>
		private void OnTextBoxMouseClick(object sender, MouseEventArgs e)
		{
			if (TextBoxMouseClick != null)
				TextBoxMouseClick(sender, e);
		}

		private void OnTextBoxMouseDown(object sender, MouseEventArgs e)
		{
			if (TextBoxMouseDown != null)
				TextBoxMouseDown(sender, e);
		}

		private void OnTextBoxMouseMove(object sender, MouseEventArgs e)
		{
			if (TextBoxMouseMove != null)
				TextBoxMouseMove(sender, e);
		}

		private void OnTextBoxMouseUp(object sender, MouseEventArgs e)
		{
			if (TextBoxMouseUp != null)
				TextBoxMouseUp(sender, e);
		}

		private void OnTextBoxSelectionChanged(object sender, EventArgs e)
		{
			if (TextBoxSelectionChanged != null)
				TextBoxSelectionChanged(sender, e);
		}

		private void OnMarginMouseClick(object sender, MouseEventArgs e)
		{
			if (MarginMouseClick != null)
				MarginMouseClick(sender, e);
		}

		private void OnMarginMouseDown(object sender, MouseEventArgs e)
		{
			if (MarginMouseDown != null)
				MarginMouseDown(sender, e);
		}

		private void OnMarginMouseMove(object sender, MouseEventArgs e)
		{
			if (MarginMouseMove != null)
				MarginMouseMove(sender, e);
		}

		private void OnMarginMouseUp(object sender, MouseEventArgs e)
		{
			if (MarginMouseUp != null)
				MarginMouseUp(sender, e);
		}

		private void OnTextBoxTextChanged(object sender, EventArgs e)
		{
			if (TextBoxTextChanged != null)
				TextBoxTextChanged(sender, e);
		}

		private void ShowErrorMessage(string errorMessage)
		{
			// The box is modal, owned by this control and titled with Application.ProductName.
			MessageBox.Show(this, errorMessage, Application.ProductName, MessageBoxButtons.OK,
				MessageBoxIcon.Asterisk);
		}

		private void OnTextBoxVScroll(object sender, EventArgs e)
		{
			// Only the read-only display needs this repaint.
			if (!ContentTransparentRichTextBox.ReadOnly)
				return;
			// The area is the text box's bounds made 20 pixels narrower on the right.
			// Invalidate(…, true) also covers child controls, and Update paints at once so the
			// background is redrawn behind the scrolled text.
			var invalidateRect = new Rectangle(ContentTransparentRichTextBox.Location, new Size(
				ContentTransparentRichTextBox.Width - 20,
				ContentTransparentRichTextBox.Height));
			Invalidate(invalidateRect, true);
			Update();
		}

		private void OnTextBoxSizeChanged(object sender, EventArgs e)
		{
			// Repaints fully on resize only while read-only.
			if (ContentTransparentRichTextBox.ReadOnly)
				Refresh();
		}

		private void TextMarginTransparentPanel_Paint(object sender, PaintEventArgs e)
		{
			if (!m_PaintTextBorder)
				return;
			Graphics g = e.Graphics;
			// With the text box at (5,8) and size 100x50 the rectangle is (4,7,101,51).
			// DrawRectangle outlines x 4 to 105 and y 7 to 58, which is one pixel outside the box
			// on every side.
			var borderRectangle = new Rectangle(ContentTransparentRichTextBox.Location.X - TextAreaBorderWidth,
				ContentTransparentRichTextBox.Location.Y - TextAreaBorderWidth,
				ContentTransparentRichTextBox.Size.Width + TextAreaBorderWidth,
				ContentTransparentRichTextBox.Size.Height + TextAreaBorderWidth);
			g.DrawRectangle(TextAreaBorderPen, borderRectangle);
		}
		#endregion

		#region Designer

		private IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the components container is disposed here, then the base control's disposal
			// runs.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			TextMarginTransparentPanel = new TransparentPanel();
			ContentTransparentRichTextBox = new TransparentRichTextBox();
			BackgroundAlignablePictureBox = new AlignablePictureBox();
			TextMarginTransparentPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (BackgroundAlignablePictureBox)).BeginInit();
			SuspendLayout();
			// 
			// TextMarginTransparentPanel
			// 
			TextMarginTransparentPanel.Controls.Add(ContentTransparentRichTextBox);
			TextMarginTransparentPanel.Dock = DockStyle.Fill;
			TextMarginTransparentPanel.Location = new Point(0, 0);
			TextMarginTransparentPanel.Margin = new Padding(0);
			TextMarginTransparentPanel.Name = "TextMarginTransparentPanel";
			TextMarginTransparentPanel.Size = new Size(150, 150);
			TextMarginTransparentPanel.TabIndex = 1;
			TextMarginTransparentPanel.Paint += new PaintEventHandler(TextMarginTransparentPanel_Paint);
			TextMarginTransparentPanel.MouseClick += new MouseEventHandler(OnMarginMouseClick);
			TextMarginTransparentPanel.MouseDown += new MouseEventHandler(OnMarginMouseDown);
			TextMarginTransparentPanel.MouseMove += new MouseEventHandler(OnMarginMouseMove);
			TextMarginTransparentPanel.MouseUp += new MouseEventHandler(OnMarginMouseUp);
			// 
			// ContentTransparentRichTextBox
			// 
			ContentTransparentRichTextBox.AcceptsTab = true;
			ContentTransparentRichTextBox.BorderStyle = BorderStyle.None;
			ContentTransparentRichTextBox.ContextMenuVisibility = true;
			ContentTransparentRichTextBox.Dock = DockStyle.Fill;
			ContentTransparentRichTextBox.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
			ContentTransparentRichTextBox.Location = new Point(0, 0);
			ContentTransparentRichTextBox.Name = "ContentTransparentRichTextBox";
			ContentTransparentRichTextBox.ReadOnly = true;
			ContentTransparentRichTextBox.ScrollBars = RichTextBoxScrollBars.None;
			ContentTransparentRichTextBox.Size = new Size(150, 150);
			ContentTransparentRichTextBox.TabIndex = 0;
			ContentTransparentRichTextBox.Text = "";
			ContentTransparentRichTextBox.SelectionChanged += new EventHandler(OnTextBoxSelectionChanged);
			ContentTransparentRichTextBox.VScroll += new EventHandler(OnTextBoxVScroll);
			ContentTransparentRichTextBox.MouseClick += new MouseEventHandler(OnTextBoxMouseClick);
			ContentTransparentRichTextBox.SizeChanged += new EventHandler(OnTextBoxSizeChanged);
			ContentTransparentRichTextBox.TextChanged += new EventHandler(OnTextBoxTextChanged);
			ContentTransparentRichTextBox.MouseDown += new MouseEventHandler(OnTextBoxMouseDown);
			ContentTransparentRichTextBox.MouseMove += new MouseEventHandler(OnTextBoxMouseMove);
			ContentTransparentRichTextBox.MouseUp += new MouseEventHandler(OnTextBoxMouseUp);
			// 
			// BackgroundAlignablePictureBox
			// 
			BackgroundAlignablePictureBox.Alignment = ContentAlignment.MiddleCenter;
			BackgroundAlignablePictureBox.Dock = DockStyle.Fill;
			BackgroundAlignablePictureBox.Location = new Point(0, 0);
			BackgroundAlignablePictureBox.Margin = new Padding(0);
			BackgroundAlignablePictureBox.Name = "BackgroundAlignablePictureBox";
			BackgroundAlignablePictureBox.Size = new Size(150, 150);
			BackgroundAlignablePictureBox.TabIndex = 0;
			BackgroundAlignablePictureBox.TabStop = false;
			// 
			// RichTextEditor
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(TextMarginTransparentPanel);
			Controls.Add(BackgroundAlignablePictureBox);
			Name = "RichTextEditor";
			TextMarginTransparentPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (BackgroundAlignablePictureBox)).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Filled to the whole control; its Padding sets the text margin and its Paint event draws
		/// the edit border.
		/// </summary>
		private TransparentPanel TextMarginTransparentPanel;
		private TransparentRichTextBox ContentTransparentRichTextBox;
		/// <summary>
		/// Filled to the whole control behind the panel; Image and ImageAlignment read and write
		/// this picture box.
		/// </summary>
		private AlignablePictureBox BackgroundAlignablePictureBox;

		#endregion

		#endregion
	}
}
