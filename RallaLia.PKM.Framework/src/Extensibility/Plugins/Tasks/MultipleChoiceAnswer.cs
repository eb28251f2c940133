/*
 * Holds one answer of a multiple-choice question: its text, the feedback shown for it, and whether
 * it is marked correct.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	#region Using Directives

	using System;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;

	#endregion

	public class MultipleChoiceAnswer : RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.IMultipleChoiceAnswer, ICloneable
	{
		#region ICloneable Members

		/// <summary>
		/// A shallow copy; every member is a bool or a string, so the copy can be changed apart
		/// from the original.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion

		#region IMultipleChoiceAnswer Members

		public bool Checked
		{
			get;
			set;
		}
		public string Text
		{
			get;
			set;
		}
		public string FeedbackText
		{
			get;
			set;
		}

		#endregion
	}
}
