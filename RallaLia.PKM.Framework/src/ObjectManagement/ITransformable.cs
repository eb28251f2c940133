using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Framework.ObjectManagement
{
  /// <summary>
  /// Represents a 3D object whose position can be changed.
  /// </summary>
  public interface ITransformable : IIdentifiable 
  {
    IMatrix4x4 Transformation { get; set; }
    /// <summary>
    /// The Add methods compose onto the current Transformation, while the setter replaces it.
    /// </summary>
    void AddTranslation(IPoint3D delta);
    void AddRotation(IPoint3D axis, double angle);
    void AddScaling(double scaleFactor);
  }
}
