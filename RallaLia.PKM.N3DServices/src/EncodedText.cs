using System.Collections.Generic;
using System.Globalization;
using System.Text;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices
{
	/// <summary>
	/// Packs a list of text fields into one string and reads them back. Each field is written as
	/// its length, a colon and the text, so any character (the colon too) and empty fields come
	/// back unchanged: "abc", "" and "x:y" give "3:abc0:3:x:y".
	/// </summary>
	public class EncodedText
	{
		private const char LengthSeparator = ':';
		private readonly StringBuilder m_Text = new StringBuilder();

		/// <summary>
		/// Starts an empty text for <see cref="AddTextField"/>.
		/// </summary>
		public EncodedText()
		{
		}

		/// <summary>
		/// Wraps an encoded text for <see cref="GetTextFields"/>.
		/// </summary>
		public EncodedText(string encodedText)
		{
			Precondition.ArgumentNotNull(encodedText, "encodedText");
			m_Text.Append(encodedText);
		}

		public void AddTextField(string field)
		{
			Precondition.ArgumentNotNull(field, "field");
			m_Text.Append(field.Length.ToString(CultureInfo.InvariantCulture)).Append(LengthSeparator).Append(field);
		}

		/// <summary>
		/// The fields in the order they were added.
		/// </summary>
		/// <exception cref="System.ArgumentException">The text is not an encoded text.</exception>
		public IList<string> GetTextFields()
		{
			string text = m_Text.ToString();
			List<string> fields = new List<string>();
			int position = 0;
			while (position < text.Length)
			{
				int separator = text.IndexOf(LengthSeparator, position);
				int length = 0;
				Precondition.Argument(separator > position
					&& int.TryParse(text.Substring(position, separator - position), NumberStyles.None, CultureInfo.InvariantCulture, out length)
					&& length <= text.Length - separator - 1, "Invalid encoded text.");
				fields.Add(text.Substring(separator + 1, length));
				position = separator + 1 + length;
			}
			return fields;
		}

		public override string ToString()
		{
			return m_Text.ToString();
		}

		public static explicit operator string(EncodedText text)
		{
			return text.ToString();
		}
	}
}
