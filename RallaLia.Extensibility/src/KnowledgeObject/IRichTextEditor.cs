using System;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Interface that represents a customized rich-text editor.</summary>
	public interface IRichTextEditor
	{
		#region Methods

		/// <summary>
		/// This method adds IndentSize to the Control.SelectionIndent
		/// property.
		/// </summary>
		void IncreaseIndent();

		/// <summary>
		/// This method Subtracts IndentSize to the Control.SelectionIndent
		/// property.
		/// </summary>
		void DecreaseIndent();

		/// <summary>
		/// Aligns the selected text of the label.
		/// </summary>
		/// <param name="alignment">Alignment to modify
		/// the selected text.</param>
		void AlignSelection(
			System.Windows.Forms.HorizontalAlignment alignment);

		/// <summary>
		/// Detects if the given font style is enabled 
		/// in the current selected text.
		/// </summary>
		/// <param name="style">Font style to evaluate.</param>
		/// <returns>True if font style is enabled,
		/// otherwise False.</returns>
		bool IsFontStyleEnabled(System.Drawing.FontStyle style);

		/// <summary>
		/// Changes the font style of the current selected text. 
		/// If the selection contains more than one font, 
		/// the change will set the font to all the text.
		/// Font style choices are Bold, Italic, Underline 
		/// and Strikeout.
		/// </summary>
		/// <param name="style">Font style to set.</param>
		void ChangeFontStyleOfSelectedText(
			System.Drawing.FontStyle style);

		#endregion

		#region Properties

		/// <summary>Gets or sets the margin of the text.</summary>
		Padding TextMargin {get;set;}

		/// <summary> Gets/Sets a text associated to the label </summary>
		string Text {get;set;}

		/// <summary> Gets/Sets a text (without ImageCodes) associated to the label </summary>
		string RawText {get;set;}

		/// <summary>
		/// Gets/Sets the Font associated with the label text.
		/// </summary>
		Font Font {get;set;}

		/// <summary>
		/// Gets/Sets the alignment of the selected text.
		/// </summary>
		HorizontalAlignment SelectionAlignment {get;set;}

		/// <summary>
		/// Gets/Sets the bullets for the selected text.
		/// </summary>
		bool SelectionBullet {get;set;}

		/// <summary>
		/// Gets/Sets the text color in the selection.
		/// </summary>
		Color SelectionColor {get;set;}

		/// <summary>
		/// Gets/Sets the font in the selection.
		/// </summary>
		Font SelectionFont {get;set;}

		/// <summary>
		/// Gets/Sets the text indent in the current selection.
		/// </summary>
		int SelectionIndent {get;set;}

		/// <summary>
		/// Gets/Sets the selected text.
		/// </summary>
		string SelectedText {get;set;}

		///<summary>
		/// Selects a range of text in the editor.
		/// </summary>
		///<param name="start">The position of the first character to be selected.</param>
		///<param name="length">The number of characters to select.</param>
		void Select(int start, int length);

		///<summary>
		/// Selects all text in the editor.
		/// </summary>
		void SelectAll();

		///<summary>
		/// Deselects text in the editor.
		/// </summary>
		void DeselectAll();

		/// <summary>
		/// Determines the number of the RTF line that contains a given character.
		/// </summary>
		///<param name="index">The zero-based character index to be in the line.</param>
		///<returns>If successful, returns the zero-based line index of the line containing the character at the
		///specified index.
		///</returns>
		int GetLineFromCharIndex(int index);

		/// <summary>Enables the use of a save/undo semantic during edit operations.</summary>
		void BeginEdit();

		/// <summary>Disables the use of a save/undo semantic during edit operations.</summary>
		void EndEdit();

		#endregion

		#region  Image
		#region "Properties"
		/// <summary>
		/// Gets the image.
		/// </summary>
		System.Drawing.Image Image {get;}

		/// <summary>
		/// Gets or sets the image align.
		/// </summary>
		ContentAlignment ImageAlignment {get;set;}

		/// <summary>
		/// Gets the name of the image.
		/// </summary>
		string ImageName {get;}

		/// <summary>
		/// Gets or sets the Guid associated to the image.
		/// </summary>
		Guid ImageGuid {get;set;}
		#endregion

		/// <summary>
		/// Sets image and its name to control
		/// </summary>
		/// <param name="image">image instance</param>
		/// <param name="imageName">name of image without extension</param>
		void SetImage(Image image, string imageName);

		/// <summary>
		/// Sets image and its name to control
		/// </summary>
		/// <param name="image">image instance</param>
		/// <param name="imageName">name of image without extension</param>
		/// <param name="imageGuid">guid associated with the image</param>
		void SetImage(Image image, string imageName, Guid imageGuid);

		/// <summary>
		/// Sets the image on the given label from the given image path
		/// </summary>
		///<param name="imagePath">Path to the image.</param>
		void SetImageFromFile(string imagePath);

		/// <summary>
		/// Gets or sets whether the contextmenu of the control is visible.
		/// </summary>
		bool ContextMenuVisibility {get;set;}
		#endregion

		/// <summary>
		/// Event that is fired when the selected text in the rich text box changes
		/// </summary>
		event EventHandler TextBoxSelectionChanged;


	}//IRichTextEditor
}//namespace RallaLia.Extensibility.KnowledgeObject
