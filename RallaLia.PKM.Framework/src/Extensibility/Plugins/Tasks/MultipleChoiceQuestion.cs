/*
 * Holds the question side of a multiple-choice step: plain and raw text, a text margin, an
 * optional image with its alignment, and a background colour. The alignment defaults to
 * MiddleCenter and the colour to White; the loader keeps these defaults when the saved attributes
 * are empty.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	#region Using Directives

	using System;
	using System.Windows.Forms;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.Extensibility.KnowledgeObject;
	using System.Drawing;

	#endregion

	public class MultipleChoiceQuestion : RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.IMultipleChoiceQuestion, IHasImage, ICloneable
	{
		private ContentAlignment m_ImageAlignment = ContentAlignment.MiddleCenter;
		private Color m_Color = Color.White;

		#region ICloneable Members

		/// <summary>
		/// A shallow copy: the Image reference is shared between the original and the copy, while
		/// the value and string members are independent.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion

		#region IMultipleChoiceQuestion Members

		public string RawText
		{
			get;
			set;
		}
		public string Text
		{
			get;
			set;			
		}

		public Padding TextMargin
		{
			get;
			set;
		}

		public ContentAlignment ImageAlignment
		{
			get { return m_ImageAlignment; }
			set { m_ImageAlignment = value;	}
		}
		public Image Image
		{
			get;
			set;
		}
		public Guid ImageGuid
		{
			get;
			set;
		}
		public string ImageName
		{
			get;
			set;
		}

		public Color BackColor
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		#endregion
	}
}
