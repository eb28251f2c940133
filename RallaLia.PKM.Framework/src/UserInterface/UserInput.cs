using System;
using System.Text;

namespace RallaLia.PKM.Framework.UserInterface {
    public static class UserInput {
        /// <summary>
        /// Trims first, then drops every control char anywhere, so embedded tabs and line breaks
        /// vanish rather than becoming spaces; an all-whitespace input returns an empty string.
        /// </summary>
        public static string FilterSingleLineOfText(string text) {
            //Remove blank white space from the beginning and end
            text = text.Trim();

            StringBuilder stringBuilder = new StringBuilder();

            //Re-build the string including only valid chars, this
            //will remove any control chars embedded within
            foreach( char ch in text ) {
                if( !char.IsControl(ch) ) {
                    stringBuilder.Append( ch );
                }
            }

            return ( stringBuilder.ToString() );
        }
    }
}
