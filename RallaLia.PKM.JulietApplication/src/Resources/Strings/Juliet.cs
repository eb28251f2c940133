namespace RallaLia.PKM.JulietApplication.Resources.Strings
{
    /// <summary>
    /// Looks up the Producer's texts by key in the JulietApplicationStrings table.
    /// </summary>
    public static class Juliet
    {
        /// <summary>
        /// The text of the key for the current UI culture; null when the table has no such key.
        /// </summary>
        public static string GetString(string key)
        {
            return JulietApplicationStrings.ResourceManager.GetString(key, JulietApplicationStrings.Culture);
        }
    }
}
