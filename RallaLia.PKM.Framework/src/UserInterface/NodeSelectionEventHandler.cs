namespace RallaLia.PKM.Framework.UserInterface
{
  /// <summary>
  /// The node selection event handler delegate.
  /// </summary>
  /// <param name="sender">the event sender</param>
  /// <param name="args">the event arguments</param>
  public delegate void NodeSelectionEventHandler(object sender, NodeSelectionEventArgs args);
}
