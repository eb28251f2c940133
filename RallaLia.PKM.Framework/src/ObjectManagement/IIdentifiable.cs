using System;

namespace RallaLia.PKM.Framework.ObjectManagement
{
  /// <summary>
  /// Interface defining objects that can be identified by a "globally" unique id.
  /// </summary>
  public interface IIdentifiable : IDisposable
  {
    /// <summary>
    /// Implementers must also support Dispose through the base interface.
    /// </summary>
    string ID { get; }
  }
}
