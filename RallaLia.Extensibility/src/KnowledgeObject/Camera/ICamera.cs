/*
 * Declares the camera contract and its data. PresetViews names the fixed views that
 * ActivatePresetView accepts. CameraViewProperties bundles longitude, latitude, rotation, zoom, an
 * id and a target, and is the type used for the current view, the invalid view and custom views.
 * The camera is placed through SetPosition, spherical coordinates, MoveLocation or Pan, and is
 * scaled or centred against a knowledge-object context. Custom views are added, saved, read and
 * deleted by index or by name.
 */
using System.Drawing;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Camera
{
	public enum PresetViews
	{
		Front,
		Back,
		Left,
		Right,
		Top,
		Bottom,
		/// <summary>Isometric view from the right front.</summary>
		IsoRightFront,
		/// <summary>
		/// Max comes right after the seven fixed views, Front (0) through IsoRightFront (6), so its
		/// value is 7, the count of fixed views; User shares that value.
		/// </summary>
		Max,
		/// <summary>Any view that is not a preset one.</summary>
		User = Max
	}

    /// <summary>
    /// A struct, so assignment copies the numbers and viewId, but target is an interface reference
    /// that stays shared between copies.
    /// </summary>
    public struct CameraViewProperties
    {
        public double longitude;
        public double latitude;
        public double rotation;
        public double zoom;
        public string viewId;
        public IPoint3D target;
    }

    /// <summary>
    /// Interface that specifies the shared functions of the Camera object.
    /// </summary>
    public interface ICamera
    {
        string ID { get; set; }

        CameraFilterType Filter { get; set; }

        bool UseZOrder { get; set; }

        double SceneScale { get; set; }

        IMatrix4x4 Transformation { get; set; }

        /// <summary>
        /// Returned by value, so each read gives the caller its own copy of the struct.
        /// </summary>
        CameraViewProperties InvalidView { get; }

        IPoint3D UpVector { get; set; }

        IPoint3D Up { get; }
        IPoint3D Right { get; }
        IPoint3D Direction { get; }
        IPoint3D Target { get; set; }

        double Zoom { get; set; }
        double MaximumZoom { get; set; }
        double MinimumZoom { get; set; }
        double Rotation { get; set; }

        /// <summary>
        /// Also returned by value; changing fields of the copy does not move the camera.
        /// </summary>
        CameraViewProperties CurrentView { get; }

        double Longitude { get; set; }
        double Latitude { get; set; }
        IPoint3D Location { get; set; }

        bool ShouldFireEvents { get; set; }
        bool Locked { get; set; }

        void SetPosition(IPoint3D location, IPoint3D lookAt, IPoint3D up);

        void DeleteCustomView(int index);
        void DeleteCustomView(string viewName);

        void ActivatePresetView(PresetViews view);

        /// <summary>
        /// AddCustomView and SaveCurrentView report their outcome as bool; SaveCurrentView takes
        /// only a name, so the stored properties come from the camera itself.
        /// </summary>
        bool AddCustomView(CameraViewProperties properties);

        CameraViewProperties GetCustomView(int index);
        CameraViewProperties GetCustomView(string viewName);

        double GetMaxScaling(IKnowledgeObjectContext context);

        void SetSphericalCoordinates(double longitude, double latitude);

        bool SaveCurrentView(string viewName);

        void MoveLocation(IPoint3D delta);

        void Pan(IPoint3D delta);

        /// <summary>
        /// This MoveLocation overload takes longitude and latitude deltas rather than an IPoint3D
        /// delta.
        /// </summary>
        void MoveLocation(double deltaLongitude, double deltaLatitude);

        /// <summary>
        /// The center is a System.Drawing.Point with integer coordinates, unlike the IPoint3D
        /// values used elsewhere in this interface.
        /// </summary>
        void ScaleScene(double scale, Point center, IKnowledgeObjectContext context);

        void CenterParts(IKnowledgeObjectContext context, IHierarchyNodeCollection partsToCenter);
    }
}
