namespace RallaLia.PKM.Framework.UserInterface.Links
{
    /// <summary>
    /// The mouse interactions a link answers to; the value is the link's Interaction index.
    /// </summary>
    public static class LinkInteraction
    {
        public const int Click = 0;
    }
}
