namespace RallaLia.PKM.Framework.UserInterface.Links
{
    /// <summary>
    /// The mouse interactions a link answers to; the value is the link's Interaction index.
    /// None is the value of a link not yet given one.
    /// </summary>
    public static class LinkInteraction
    {
        public const int None = -1;
        public const int Click = 0;
    }
}
