/*
 * Wraps an ICamera from the 3D layer and keeps an orbit description of it in m_CurrentView: a
 * target point, longitude and latitude in degrees, a roll rotation and a zoom, plus the distance
 * m_Radius from target to camera. Mutators follow one pattern: snapshot the current matrix, change
 * the view values and the wrapped camera, rebuild the up vector, then raise InvalidateRegion and,
 * if the matrix really changed, CameraTransformChanged on the event hub. When a matrix is assigned
 * from outside, UpdateFields runs the other way and derives the view values from it. Zoom is
 * clamped against the instance limits divided by the scene scale, and named custom views are kept
 * beside the preset views.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Exceptions;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.N3DServices;
using System;
using System.Collections;
using System.Drawing;
using CameraViewProperties = RallaLia.Extensibility.KnowledgeObject.Camera.CameraViewProperties;
using PresetViews = RallaLia.Extensibility.KnowledgeObject.Camera.PresetViews;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.CameraManagement
{
    /// <summary>
	/// Summary description for Camera.
	/// </summary>
    public class Camera : SimpleEventAwareBase, RallaLia.Extensibility.KnowledgeObject.Camera.ICamera
    {
        #region Private Constants

        /// <summary>
        /// Decimal places kept when RecalculateUpVector rounds the camera-to-target offset, so
        /// components below about 5e-7 become zero.
        /// </summary>
        private static readonly int DirectionRoundDecimals = 6;
        /// <summary>
        /// Degrees by which EquivalentAngle and CartesianToSpherical pull an angle back from an
        /// exact multiple of 90, toward zero.
        /// </summary>
        private static readonly double AngleModifier = 0.1;

        /// <summary>
        /// Preset angles in degrees for ActivatePresetView; 89.9 and 179.9 stay just short of
        /// quarter and half turns, the same values EquivalentAngle produces from 90 and 180.
        /// </summary>
        private const double TopViewLongitude = 0.0;
        private const double TopViewLatitude = 89.9;
        private const double BottomViewLongitude = 0.0;
        private const double BottomViewLatitude = -89.9;
        private const double LeftViewLongitude = -89.9;
        private const double LeftViewLatitude = 0.0;
        private const double RightViewLongitude = 89.9;
        private const double RightViewLatitude = 0.0;
        private const double FrontViewLongitude = 0.0;
        private const double FrontViewLatitude = 0.0;
        private const double BackViewLongitude = 179.9;
        private const double BackViewLatitude = 0.0;

        /// <summary>
        /// Ids of the preset views; GetPresetViewEnum matches the same upper-case strings, and
        /// custom views cannot be saved under them.
        /// </summary>
        private static readonly string TopViewName = "TOP";
        private static readonly string BottomViewName = "BOTTOM";
        private static readonly string FrontViewName = "FRONT";
        private static readonly string BackViewName = "BACK";
        private static readonly string LeftViewName = "LEFT";
        private static readonly string RightViewName = "RIGHT";
        /// <summary>
        /// Id given to m_InvalidView, the value both GetCustomView overloads return when nothing
        /// matches.
        /// </summary>
        private static readonly string InvalidViewName = "Invalid View";

        /// <summary>
        /// Orbit distance restored by ActivatePresetView and used as the fixed pull-back in
        /// TransformFromView.
        /// </summary>
        private static readonly double DefaultRadius = 10000.0;
        /// <summary>
        /// Zoom at which the matrix carries unit x and y scale; a zoom z gives a factor of
        /// DefaultZoom / z, so 200 halves and 50 doubles.
        /// </summary>
        private static readonly double DefaultZoom = 100.0;
        private static readonly double DefaultRotation = 0.0;

        /// <summary>
        /// Absolute bounds for the MaximumZoom and MinimumZoom setters; the instance limits
        /// m_MaxZoom and m_MinZoom start at these values.
        /// </summary>
        internal static readonly double MaxZoom = 30000;
        internal static readonly double MinZoom = 1;
        /// <summary>
        /// Tolerance for treating a horizontal length or the components of the up vector as zero.
        /// </summary>
        private static readonly double Epsilon = 0.0000001;

        // Camera quality coef

        private static readonly int DefaultCameraQualityCoef = 2;
		/// <summary>
		/// Numerator of the quotient in GetMaxCameraScaleForVPC, divided there by
		/// DefaultCameraQualityCoef times the scaled cube diagonal.
		/// </summary>
		private static readonly int skipFpMaxSigned           = 32767;
        // Others
        private static readonly double OneHundred = 100;

        #endregion

        #region Private Fields

        /// <summary>
        /// The wrapped camera; every location, orientation and matrix change is written to it,
        /// while m_CurrentView mirrors it in orbit terms.
        /// </summary>
        private ICamera m_Camera;
        /// <summary>
        /// Custom views stored as boxed CameraViewProperties; ids are kept unique ignoring case
        /// through FindCustomView.
        /// </summary>
        private System.Collections.ArrayList m_CustomViews = new System.Collections.ArrayList();

        /// <summary>
        /// Up vector passed to SetLookAt; RecalculateUpVector rewrites it in place and the UpVector
        /// getter normalizes it on every read.
        /// </summary>
        private IPoint3D m_UpVector = N3DFactory.PrimitivesFactory.CreatePoint3D();

        /// <summary>
        /// Distance from target to camera used by SphericalToCartesian and ApplyCameraProperties;
        /// SetPosition, the Location setter and MoveLocation(IPoint3D) measure it anew, while the
        /// angle-based moves keep it.
        /// </summary>
        private double m_Radius = DefaultRadius;

        /// <summary>
        /// Orbit state of the camera. It is a value type, so copies such as the one in
        /// SaveCurrentView are independent except for the target point reference.
        /// </summary>
        private CameraViewProperties m_CurrentView;
        private CameraViewProperties m_InvalidView = new CameraViewProperties();

        /// <summary>
        /// Extra factor multiplied into the zoom for limit checks; GetScaledZoom returns zoom times
        /// this value.
        /// </summary>
        private double m_SceneScale = 1;

        private double m_MaxZoom = MaxZoom;
        private double m_MinZoom = MinZoom;

        /// <summary>
        /// When false, the Fire helpers, the Filter setter, ScaleScene and ApplyCameraProperties
        /// raise nothing on the hub; the public CenterParts still locks and unlocks the display.
        /// </summary>
        private bool m_FireEvents = true;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="eventHubKey"></param>
        /// 
        public Camera(ICamera camera, object eventHubKey)
        {
            m_Camera = camera;

            // Near plane -1 and far plane Double.MaxValue open the depth range as wide as a double
            // allows on the far side.
            m_Camera.NearClipPlane = -1;
            m_Camera.FarClipPlane = Double.MaxValue;
            m_Camera.UseZOrder = true;

            // Listeners for ChangeCameraProperties and ChangeZoom are attached through
            // OnRegisterEvents.
            RegisterForEventNotification(eventHubKey);

            m_InvalidView.viewId = InvalidViewName;

            // The target point has to exist before UpdateFields, which writes into it with Set
            // rather than replacing it.
            m_CurrentView.target = N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 0.0, 0.0);

            // Derives target, angles, zoom and roll from the matrix the wrapped camera already
            // holds; zoom starts at 0 in the struct, so the tolerance test there normally sets it
            // and raises ZoomChanged.
            UpdateFields();
            // Seeds the stored up vector from the camera's own up direction; later moves replace
            // it through RecalculateUpVector.
            UpVector = m_Camera.Up;
        }
        #endregion

        #region Public Methods of ICamera

        public string ID
        {
            get { return m_Camera.Id; }
            set { m_Camera.Id = value; }
        }

        /// <summary>
        /// Returned by the GetCustomView overloads on a miss; its viewId lets callers tell a miss
        /// from a real view.
        /// </summary>
        public CameraViewProperties InvalidView
        {
            get { return m_InvalidView; }
        }

        public bool UseZOrder
        {
            get { return m_Camera.UseZOrder; }
            set { m_Camera.UseZOrder = value; }
        }

        public CameraFilterType Filter
        {
            get { return m_Camera.Filter; }
            set
            {
                // Assigning the filter already in place does nothing and raises no events.
                if (m_Camera.Filter != value)
                {
                    CameraFilterType oldFilter = m_Camera.Filter;
                    m_Camera.Filter = value;
                    if (m_FireEvents)
                    {
                        EventHub eventHub = EventHubController.Instance[EventHubKey];
                        // Listeners receive the new filter followed by the old one, then the whole
                        // region is invalidated.
                        eventHub.Events[typeof(CameraFilterChanged)].Invoke(this, new CameraFilterChanged.Arguments(new CameraFilterChanged.Arguments.Values(
                              this, m_Camera.Filter, oldFilter)));
                        FireInvalidateRegion();
                    }
                }
            }
        }

        /// <summary>
        /// Places the camera at location looking at lookAt with the given up and derives the orbit
        /// values from them. direction is the target-to-camera offset: location (0, 0, -5) with
        /// lookAt at the origin gives longitude 0, latitude 0 and radius 5.
        /// </summary>
        public void SetPosition(IPoint3D location, IPoint3D lookAt, IPoint3D up)
        {
            IPoint3D direction = N3DFactory.PrimitivesFactory.CreatePoint3D(location.X - lookAt.X,
                                                                          location.Y - lookAt.Y,
                                                                          location.Z - lookAt.Z);

            IMatrix4x4 oldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            oldTransformation.AddTransform(m_Camera.TransformationMatrix);

            IPoint3D r = CartesianToSpherical(direction);
            m_CurrentView.longitude = EquivalentAngle(r.X);
            m_CurrentView.latitude = EquivalentAngle(r.Y);
            m_CurrentView.target = lookAt;

            // The caller's up replaces the computed one, so RecalculateUpVector is not called
            // here; SetLookAt then reapplies the zoom scaling.
            UpVector = up;
            m_Camera.Location = location;
            SetLookAt(lookAt, UpVector);

            m_Radius = Math.Sqrt(direction.X * direction.X
                               + direction.Y * direction.Y
                               + direction.Z * direction.Z);

            FireInvalidateRegion();
            FireCameraChanged(oldTransformation);
        }

        /// <summary>
        /// The view transformation from the up-left-down of the camera.
        /// Think of it that this property is sent directly to OpenGL - we are setting the ModelView-Matrix.
        /// </summary>
        public IMatrix4x4 Transformation
        {
            get { return m_Camera.TransformationMatrix; }
            set
            {
                // Only invertible matrices are accepted, and a matrix equal to the current one is
                // ignored without events.
                Precondition.Check(value.IsInvertible(), "Invalid transformation given.");
                if (!m_Camera.TransformationMatrix.Equals(value))
                {
                    IMatrix4x4 oldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    oldTransformation.AddTransform(m_Camera.TransformationMatrix);

                    m_Camera.TransformationMatrix = value;
                    // UpdateFields re-derives target, angles, zoom and roll from the assigned
                    // matrix, keeping m_Radius, so the orbit values match it.
                    UpdateFields();

                    FireInvalidateRegion();
                    FireCameraChanged(oldTransformation);
                }
            }
        }

        public IPoint3D UpVector
        {
            // Normalizes the stored vector in place and returns that same field instance, so a
            // caller changing the result changes m_UpVector.
            get { m_UpVector.Normalize(); return m_UpVector; }
            set
            {
                // Copies the components into the existing field, so the caller's point is not
                // kept.
                m_UpVector.X = value.X;
                m_UpVector.Y = value.Y;
                m_UpVector.Z = value.Z;
            }
        }

        /// <summary>
        /// The camera up direction.
        /// </summary>
        public IPoint3D Up { get { return m_Camera.Up; } }

        /// <summary>
        /// The cameras Right direction.
        /// </summary>
        public IPoint3D Right { get { return m_Camera.Right; } }

        public IPoint3D Direction { get { return m_Camera.Direction; } }

        public IPoint3D Target
        {
            get { return m_CurrentView.target; }
            set
            {
                // The difference from the current target is passed to Pan, which translates the
                // camera by it and adds it to the target point.
                IPoint3D change = N3DFactory.PrimitivesFactory.CreatePoint3D(value.X - Target.X,
                                                                           value.Y - Target.Y,
                                                                           value.Z - Target.Z);
                Pan(change);
            }
        }

        public double Zoom
        {
            get { return m_CurrentView.zoom; }
            set
            {
                // Zero and unchanged values are ignored. The requested zoom is clamped, then the
                // matrix is scaled by old over new: going from 100 to 200 composes a factor of 0.5
                // on x and y.
                if (m_CurrentView.zoom != value && value != 0)
                {
                    double adjustedZoom = GetAdjustedZoom(value);
                    double scale = m_CurrentView.zoom / adjustedZoom;
                    m_CurrentView.zoom = adjustedZoom;

                    AddScaling(scale);

                    FireZoomChanged();
                }
            }
        }

        public double MaximumZoom
        {
            get { return m_MaxZoom; }
            set
            {
                // The new maximum must lie within the static MinZoom..MaxZoom range and not below
                // the current minimum, so m_MinZoom <= m_MaxZoom holds after every assignment.
                Precondition.ArgumentRange(value <= MaxZoom, "maximum zoom must be lower than " + MaxZoom);
                Precondition.ArgumentRange(value >= MinZoom, "minimum zoom must be lower than " + MinZoom);
                Precondition.ArgumentRange(value >= m_MinZoom, "maximum zoom cannot be lower than the minimum zoom");
                m_MaxZoom = value;
            }
        }

        public double MinimumZoom
        {
            get { return m_MinZoom; }
            set
            {
                // The new minimum must lie within the static range and not above the current
                // maximum, keeping the same ordering.
                Precondition.ArgumentRange(value <= MaxZoom, "minimum zoom must be lower than " + MaxZoom);
                Precondition.ArgumentRange(value >= MinZoom, "minimum zoom must be lower than " + MinZoom);
                Precondition.ArgumentRange(value <= m_MaxZoom, "minimum zoom cannot be higher than the maximum zoom");
                m_MinZoom = value;
            }
        }

        public double SceneScale
        {
            get { return m_SceneScale; }
            set
            {
                // Same pattern as Zoom: the scene scale is clamped so scale times zoom stays
                // within the limits, and the matrix is scaled by old over new, so going from 1 to
                // 2 composes 0.5.
                if (m_SceneScale != value && value != 0)
                {
                    double adjustedScale = GetAdjustedSceneScale(value);
                    double scale = m_SceneScale / adjustedScale;
                    m_SceneScale = adjustedScale;

                    AddScaling(scale);

                    FireZoomChanged();
                }
            }
        }

        public double Rotation
        {
            get { return m_CurrentView.rotation; }
            set
            {
                // Rolls the camera about its own viewing direction by the difference from the
                // stored rotation, so 10 to 25 adds 15 degrees. The camera is moved to the origin
                // first and back afterwards so the roll pivots on the camera location rather than
                // the world origin.
                if (m_Camera != null && m_CurrentView.rotation != value)
                {
                    IMatrix4x4 oldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    oldTransformation.AddTransform(m_Camera.TransformationMatrix);

                    IPoint3D currentCameraLocation = N3DFactory.PrimitivesFactory
                                 .CreatePoint3D(m_Camera.Location.X,
                                                m_Camera.Location.Y,
                                                m_Camera.Location.Z);
                    IPoint3D unTranslateVector = N3DFactory.PrimitivesFactory
                                 .CreatePoint3D(-m_Camera.Location.X,
                                                -m_Camera.Location.Y,
                                                -m_Camera.Location.Z);
                    m_Camera.AddTranslation(unTranslateVector);
                    m_Camera.AddRotation(m_Camera.Direction,
                                                value - m_CurrentView.rotation);
                    m_Camera.AddTranslation(currentCameraLocation);

                    m_CurrentView.rotation = value;
                    // The up vector is rebuilt with the new roll so later SetLookAt calls keep it.
                    RecalculateUpVector();

                    FireInvalidateRegion();
                    FireCameraChanged(oldTransformation);
                }
            }
        }

        /// <summary>
        /// Returns a copy of the struct; its target still refers to the live point, which
        /// ApplyCameraProperties and UpdateFields change with Set.
        /// </summary>
        public CameraViewProperties CurrentView { get { return m_CurrentView; } }

        /// <summary>
        /// The longitude angle.
        /// </summary>
        public double Longitude
        {
            get { return m_CurrentView.longitude; }
            // Keeps latitude, radius and target and re-orbits the camera through
            // SetSphericalCoordinates.
            set { SetSphericalCoordinates(value, Latitude); }
        }

        /// <summary>
        /// The latitude angle.
        /// </summary>
        public double Latitude
        {
            get { return m_CurrentView.latitude; }
            // Keeps longitude, radius and target and re-orbits the camera through
            // SetSphericalCoordinates.
            set { SetSphericalCoordinates(Longitude, value); }
        }

        public IPoint3D Location
        {
            get { return m_Camera.Location; }
            set
            {
                // Moves the camera while the target stays fixed: the new offset from the target
                // gives the angles and the new radius, and the camera is turned back toward the
                // target.
                IMatrix4x4 oldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                oldTransformation.AddTransform(m_Camera.TransformationMatrix);

                IPoint3D direction = N3DFactory.PrimitivesFactory
                                        .CreatePoint3D(value.X - m_CurrentView.target.X,
                                                       value.Y - m_CurrentView.target.Y,
                                                       value.Z - m_CurrentView.target.Z);
                IPoint3D r = CartesianToSpherical(direction);
                m_CurrentView.longitude = EquivalentAngle(r.X);
                m_CurrentView.latitude = EquivalentAngle(r.Y);

                m_Camera.Location = value;
                // The up vector must be rebuilt from the new offset before SetLookAt uses it.
                RecalculateUpVector();
                SetLookAt(m_CurrentView.target, UpVector);

                m_Radius = Math.Sqrt(direction.X * direction.X
                                   + direction.Y * direction.Y
                                   + direction.Z * direction.Z);

                FireInvalidateRegion();
                FireCameraChanged(oldTransformation);
            }
        }

        public double FarClipPlane
        {
            get { return m_Camera.FarClipPlane; }
        }

        public double NearClipPlane
        {
            get { return m_Camera.NearClipPlane; }
        }

        public bool ShouldFireEvents
        {
            get { return m_FireEvents; }
            set { m_FireEvents = value; }
        }
		/// <summary>
		/// When true, OnChangeCameraProperties ignores incoming ChangeCameraProperties requests,
		/// including the ones the private CenterParts routes through it; the setters still work.
		/// </summary>
		public bool Locked { get; set; }
        /// <summary>
        /// Delete a custom view from its index in the list of all custom views.
        /// </summary>
        /// <param name="index"></param>
        public void DeleteCustomView(int index)
        {
            // Out-of-range indexes are ignored without error.
            if (index >= 0 && index < m_CustomViews.Count)
            {
                m_CustomViews.RemoveAt(index);
            }
        }

        /// <summary>
        /// Delete a custom view from its name.
        /// </summary>
        /// <param name="viewName"></param>
        public void DeleteCustomView(string viewName)
        {
            // Matching ignores case, so the first view whose id matches in any casing is removed.
            int index = FindCustomView(viewName);
            if (index >= 0)
            {
                m_CustomViews.RemoveAt(index);
            }
        }

        /// <summary>
        /// Apply a specific view as defined by preset views.
        /// </summary>
        /// <param name="view"></param>
        public void ActivatePresetView(PresetViews view)
        {
            // Only values below PresetViews.User are accepted; User itself is rejected.
            Precondition.Check(view < PresetViews.User, "Invalid preset view given.");

            // Presets always orbit the origin at the default radius, zoom 100 and no roll; only
            // the two angles differ per case.
            m_Radius = DefaultRadius;
            CameraViewProperties newView = new CameraViewProperties();

            newView.target = N3DFactory.PrimitivesFactory.CreatePoint3D();
            newView.rotation = 0;

            newView.zoom = DefaultZoom;

            switch (view)
            {
                case PresetViews.Front:
                    // Both angles at 0 put the camera on the negative Z side of the target: with
                    // the default radius at (0, 0, -10000).
                    newView.latitude = 0.0;
                    newView.longitude = FrontViewLongitude;
                    break;
                case PresetViews.Back:
                    newView.latitude = 0.0;
                    newView.longitude = BackViewLongitude;
                    break;
                case PresetViews.Left:
                    newView.latitude = 0.0;
                    newView.longitude = LeftViewLongitude;
                    break;
                case PresetViews.Right:
                    // Longitude 89.9 puts the camera almost on the +X axis of the target.
                    newView.latitude = 0.0;
                    newView.longitude = RightViewLongitude;
                    break;
                case PresetViews.Top:
                    // Latitude 89.9 puts the camera almost straight above the target while leaving
                    // a small horizontal offset, so RecalculateUpVector still has a defined
                    // projection.
                    newView.latitude = TopViewLatitude;
                    newView.longitude = TopViewLongitude;
                    break;
                case PresetViews.Bottom:
                    newView.latitude = BottomViewLatitude;
                    newView.longitude = BottomViewLongitude;
                    break;
            }

            ApplyCameraProperties(newView);
        }

        /// <summary>
        /// Add a new custom view to the list of all custom views.
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        public bool AddCustomView(CameraViewProperties properties)
        {
            bool added = false;

            // A view is accepted only when its id is not an upper-case preset name and no stored
            // view has the same id ignoring case. GetPresetViewEnum matches exact case, so an id
            // such as front is taken as a custom name.
            if (GetPresetViewEnum(properties.viewId) == PresetViews.User
              && FindCustomView(properties.viewId) < 0)
            {
                m_CustomViews.Add(properties);
                added = true;
            }

            return added;
        }

        /// <summary>
        /// Returns a custom view from its index in the list of all custom views.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>
        /// the custom view or an empty view if index was out of range
        /// </returns>
        public CameraViewProperties GetCustomView(int index)
        {
            // Starts from the invalid view so out-of-range indexes return it; a hit returns an
            // unboxed copy of the stored struct.
            CameraViewProperties view = this.InvalidView;

            if (index >= 0 && index < m_CustomViews.Count)
            {
                view = (CameraViewProperties)m_CustomViews[index];
            }

            return view;
        }

        /// <summary>
        /// Returns a custom view from its name.
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns>
        /// the custom view or an empty view if no view with the given name is found
        /// </returns>
        public CameraViewProperties GetCustomView(string viewName)
        {
            CameraViewProperties view = this.InvalidView;

            // Preset names never reach the custom list, so GetCustomView("TOP") returns the
            // invalid view even though that preset exists.
            if (GetPresetViewEnum(viewName) == PresetViews.User)
            {
                int index = FindCustomView(viewName);
                if (index >= 0)
                {
                    view = (CameraViewProperties)m_CustomViews[index];
                }
            }

            return view;
        }

        /// <summary>
        /// Change the perspective of the camera using spherical coordinates.
        /// </summary>
        /// <param name="longitude"></param>
        /// <param name="latitude"></param>
        public void SetSphericalCoordinates(double longitude, double latitude)
        {
            // Orbits the current target at the current radius; the stored angles go through
            // EquivalentAngle, so 370 becomes 10 and 90 becomes 89.9.
            IMatrix4x4 oldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            oldTransformation.AddTransform(m_Camera.TransformationMatrix);

            m_CurrentView.longitude = EquivalentAngle(longitude);
            m_CurrentView.latitude = EquivalentAngle(latitude);

            // The raw arguments are passed on; SphericalToCartesian normalizes them again, so the
            // position matches the stored angles.
            IPoint3D direction = SphericalToCartesian(longitude, latitude);
            m_Camera.Location = direction.Add(m_CurrentView.target);
            RecalculateUpVector();
            SetLookAt(m_CurrentView.target, UpVector);

            FireInvalidateRegion();
            FireCameraChanged(oldTransformation);
        }

        /// <summary>
        /// Save the current view as a new custom view.
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public bool SaveCurrentView(string viewName)
        {
            bool added = false;
            if (GetPresetViewEnum(viewName) == PresetViews.User
              && FindCustomView(viewName) < 0)
            {
                // The name is written into the current view too, so CurrentView.viewId reports the
                // saved name afterwards.
                m_CurrentView.viewId = viewName;
                CameraViewProperties savedView = m_CurrentView;
                // The target point is copied so later Set calls on m_CurrentView.target do not
                // move the saved view.
                savedView.target = N3DFactory.PrimitivesFactory.CreatePoint3D(m_CurrentView.target.X,
                                                                            m_CurrentView.target.Y,
                                                                            m_CurrentView.target.Z);
                m_CustomViews.Add(savedView);
                added = true;
            }

            return added;
        }

        /// <summary>
        /// Relative camera position.
        /// </summary>
        /// <param name="delta"></param>
        public void MoveLocation(IPoint3D delta)
        {
            IMatrix4x4 oldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            oldTransformation.AddTransform(m_Camera.TransformationMatrix);

            // cameraDirection is the target-to-camera offset at the current radius; adding delta
            // gives the new offset, whose angles become the stored longitude and latitude.
            IPoint3D cameraDirection = SphericalToCartesian(m_CurrentView.longitude,
                                                          m_CurrentView.latitude);
            IPoint3D newCameraDirection = CartesianToSpherical(N3DFactory.PrimitivesFactory
                                        .CreatePoint3D(delta.X + cameraDirection.X,
                                                       delta.Y + cameraDirection.Y,
                                                       delta.Z + cameraDirection.Z));
            m_CurrentView.longitude = EquivalentAngle(newCameraDirection.X);
            m_CurrentView.latitude = EquivalentAngle(newCameraDirection.Y);

            // The camera moves but the target does not; the camera is turned back toward the
            // target and the radius is measured from the new position.
            m_Camera.AddTranslation(delta);
            RecalculateUpVector();
            SetLookAt(m_CurrentView.target, UpVector);

            IPoint3D direction = N3DFactory.PrimitivesFactory
                                        .CreatePoint3D(m_Camera.Location.X - m_CurrentView.target.X,
                                                       m_Camera.Location.Y - m_CurrentView.target.Y,
                                                       m_Camera.Location.Z - m_CurrentView.target.Z);
            m_Radius = Math.Sqrt(direction.X * direction.X
                               + direction.Y * direction.Y
                               + direction.Z * direction.Z);

            FireInvalidateRegion();
            FireCameraChanged(oldTransformation);
        }

        /// <summary>
        /// Translates the camera by delta and adds delta to the target point, leaving angles,
        /// radius, up vector and zoom untouched; ScaleScene and the Target setter use it for their
        /// moves.
        /// </summary>
        public void Pan(IPoint3D delta)
        {
            IMatrix4x4 oldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            oldTransformation.AddTransform(m_Camera.TransformationMatrix);

            m_Camera.AddTranslation(delta);
            Target.Add(delta);

            FireInvalidateRegion();
            FireCameraChanged(oldTransformation);
        }

        /// <summary>
        /// Orbits by angle deltas at the current radius. The sums are stored as they are: from
        /// longitude 170, a delta of 20 stores 190, while SphericalToCartesian places the camera at
        /// the equivalent -170.
        /// </summary>
        public void MoveLocation(double deltaLongitude, double deltaLatitude)
        {
            IMatrix4x4 oldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            oldTransformation.AddTransform(m_Camera.TransformationMatrix);

            // The new location is relative to the target, as in SetSphericalCoordinates.
            m_CurrentView.longitude += deltaLongitude;
            m_CurrentView.latitude += deltaLatitude;
            IPoint3D direction = SphericalToCartesian(m_CurrentView.longitude,
                                                    m_CurrentView.latitude);
            m_Camera.Location = direction.Add(m_CurrentView.target);
            RecalculateUpVector();
            SetLookAt(m_CurrentView.target, UpVector);

            FireInvalidateRegion();
            FireCameraChanged(oldTransformation);
        }

        #endregion

        #region Public Methods of Camera

        /// <summary>
        /// Multiplies the scaled zoom by scale and pans so the world point under the pixel center
        /// becomes the new target. With limits 1 and 30000 and scaled zoom 2, a scale of 0.25 would
        /// give 0.5, so it is cut to 0.5, the zoom ends at 1, and only then is
        /// ZoomLevelLowerLimitExceededException thrown.
        /// </summary>
        public void ScaleScene(double scale, Point center, RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context)
        {
            // A scale of exactly 1 does nothing, not even events.
            if (scale != 1.0)
            {
                Precondition.Check(context != null, "Null Context");

                EventHub eventHub = EventHubController.Instance[EventHubKey];

                bool hitUpperLimit = false;
                bool hitLowerLimit = false;
                // The upper bound comes from GetMaxScaling, the lower one from MinimumZoom
                // directly, both compared with the scaled zoom.
                double maxScale = GetMaxScaling(context);
                if (scale * GetScaledZoom() < MinimumZoom)
                {
                    scale = MinimumZoom / GetScaledZoom();
                    hitLowerLimit = true;
                }
                else if (scale * GetScaledZoom() > maxScale)
                {
                    scale = maxScale / GetScaledZoom();
                    hitUpperLimit = true;
                }

                // Offset the camera upwards to maintain center.

                IPoint3D worldOfCenter = GetWorldPosition(context, center);
                IPoint3D cameraPositionToLookAt = N3DFactory.PrimitivesFactory
                                .CreatePoint3D(Location.X - Target.X,
                                               Location.Y - Target.Y,
                                               Location.Z - Target.Z);
                IPoint3D newCameraLocation = N3DFactory.PrimitivesFactory
                                .CreatePoint3D(worldOfCenter.X + cameraPositionToLookAt.X,
                                               worldOfCenter.Y + cameraPositionToLookAt.Y,
                                               worldOfCenter.Z + cameraPositionToLookAt.Z);

                // change works out to worldOfCenter minus Target, so after Pan the target sits on
                // the world point found under center; it is measured before the scaling is
                // applied.
                IPoint3D change = N3DFactory.PrimitivesFactory
                                .CreatePoint3D(newCameraLocation.X - this.Location.X,
                                               newCameraLocation.Y - this.Location.Y,
                                               newCameraLocation.Z - this.Location.Z);

                if (m_FireEvents && eventHub != null)
                {
                    // Lock and unlock bracket the scale and the pan so listeners repaint once;
                    // both are skipped together when events are off.
                    eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
                }

                // Matrix and stored zoom move in opposite directions: scale 2 composes a factor of
                // 0.5 and doubles the zoom.
                AddScaling(1 / scale);
                m_CurrentView.zoom = m_CurrentView.zoom * scale;

                Pan(change);

                if (m_FireEvents && eventHub != null)
                {
                    eventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
                    eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }

                FireZoomChanged();

                // Limit exceptions come after the clamped change and all events, so a caller
                // catching them finds the camera already moved to the limit.
                if (hitUpperLimit)
                {
                    throw new ZoomLevelExceededException();
                }
                else if (hitLowerLimit)
                {
                    throw new ZoomLevelLowerLimitExceededException();
                }
            }
        }

        /// <summary>
        /// Largest zoom allowed before the scene scale is applied: m_MaxZoom / m_SceneScale, so
        /// 30000 with scene scale 2 gives 15000.
        /// </summary>
        public double GetMaxScaling(IKnowledgeObjectContext context)
        {
            return m_MaxZoom / m_SceneScale;
        }

        /// <summary>
        /// Centers the view on the given parts, or on every part node when the collection is empty,
        /// wrapped in before and after undo records.
        /// </summary>
        public void CenterParts(IKnowledgeObjectContext context, IHierarchyNodeCollection partsToCenter)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(partsToCenter, "partsToCenter");
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "eventHub");

            try
            {
                // The display stays locked through both undo records and the move; the finally
                // block unlocks it even if centering throws.
                eventHub.Events[typeof(LockDisplay)].Invoke(this, null);

                // Undo records are written only when rendering to the primary canvas; the before
                // record holds a clone of the matrix so later changes cannot alter it.
                if (context.RenderCanvas == context.PrimaryCanvas)
                {
                    eventHub.Events[typeof(SetUndoBeforeAction)].Invoke
                        (this, new SetUndoBeforeAction.Arguments(
                        new SetUndoBeforeAction.Arguments.Values(
                        UndoRedoType.ManipulateCameraAction,
                        new UndoableActionArgs(context, new object[] { Transformation.Clone() }))));
                }

                IHierarchyNodeCollection targetParts;
                // An empty selection means all part nodes under the hierarchy root; in both cases
                // nodes outside the render canvas's target workspace are dropped.
                if (partsToCenter.Count > 0)
                {
                    targetParts = partsToCenter.RemoveNodesNotInMainRenderCanvas(context.RenderCanvas.TargetWorkspace);
                }
                else
                {
                    targetParts = context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes)
                        .RemoveNodesNotInMainRenderCanvas(context.RenderCanvas.TargetWorkspace);
                }

                CenterParts(targetParts);
                if (context.RenderCanvas == context.PrimaryCanvas)
                {
                    eventHub.Events[typeof(SetUndoAfterAction)].Invoke
                    (this, new SetUndoAfterAction.Arguments(
                    new SetUndoAfterAction.Arguments.Values(
                    UndoRedoType.ManipulateCameraAction,
                    new UndoableActionArgs(context, new object[] { Transformation.Clone(), KnowledgeObjectContextState.Camera }))));
                }
            }
            finally
            {
                eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
            }
        }

        /// <summary>
        /// Builds the matrix a view would produce without touching any camera: zoom scaling, a
        /// pull-back of DefaultRadius along Z, roll about Z, latitude about X, negated longitude
        /// about Y, then the target translation. It follows ApplyCameraProperties except that the
        /// radius is fixed, angles are not normalized and zoom is not clamped; zoom 0 fails the
        /// invariant, zoom 200 gives 0.5.
        /// </summary>
        public static IMatrix4x4 TransformFromView(CameraViewProperties view)
        {
            Precondition.ObjectNotNull(view, "view");

            IMatrix4x4 transformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            double scale = DefaultZoom;
            Invariant.Check(view.zoom != 0, "view.zoom");
            scale /= view.zoom;
            IPoint3D scaleVec = N3DFactory.PrimitivesFactory.CreatePoint3D(scale, scale, 1);

            transformation.AddScaling(scaleVec);
            transformation.AddTranslation
                (N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 0.0, -DefaultRadius));
            transformation.AddRotation
                (N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 0.0, 1.0), view.rotation);
            transformation.AddRotation
                (N3DFactory.PrimitivesFactory.CreatePoint3D(1.0, 0.0, 0.0), view.latitude);
            transformation.AddRotation
                (N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 1.0, 0.0), -(view.longitude));
            transformation.AddTranslation
                (N3DFactory.PrimitivesFactory
                    .CreatePoint3D(view.target.X, view.target.Y, view.target.Z));

            return transformation;
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Ignored while Locked and for requests addressed to another camera; otherwise the
        /// properties are applied as a whole through ApplyCameraProperties.
        /// </summary>
        protected virtual void OnChangeCameraProperties(object sender, ChangeCameraProperties.Arguments arguments)
        {
            if (!Locked)
            {
                if (arguments.ValueObject.Camera == this)
                {

                    ApplyCameraProperties(arguments.ValueObject.Properties);
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Subscribes the handlers through which other components set view properties or zoom via
        /// the hub; OnUnregisterEvents removes the same pair.
        /// </summary>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(typeof(ChangeCameraProperties),
                new ChangeCameraProperties.Delegate(OnChangeCameraProperties));
            eventHub.RegisterAsListenerForEvent(typeof(ChangeZoom),
                new ChangeZoom.Delegate(ChangeZoom));
        }

        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(ChangeCameraProperties),
                new ChangeCameraProperties.Delegate(OnChangeCameraProperties));
            eventHub.UnRegisterAsListenerForEvent(typeof(ChangeZoom),
                new ChangeZoom.Delegate(ChangeZoom));
        }
		/// <summary>
		/// Gives internal code the wrapped camera; changes made through it bypass m_CurrentView,
		/// the stored up vector and the events kept here.
		/// </summary>
		internal ICamera CameraImplementation { get { return m_Camera; } }
        #endregion

        #region Private Methods

        /// <summary>
        /// Zoom as used for limit checks: zoom 100 with scene scale 2 counts as 200.
        /// </summary>
        private double GetScaledZoom()
        {
            return m_SceneScale * m_CurrentView.zoom;
        }

        /// <summary>
        /// Each look-at through this helper reapplies the zoom scaling afterwards;
        /// ApplyCameraProperties calls m_Camera.SetLookAt directly and then assigns its own matrix.
        /// </summary>
        private void SetLookAt(IPoint3D target, IPoint3D up)
        {
            m_Camera.SetLookAt(target, up);
            MaintainZoom();
        }

        /// <summary>
        /// Composes a DefaultZoom / zoom scale onto the matrix left by the look-at, so zoom 50
        /// gives factor 2; at zoom 100 the factor would be 1 and the step is skipped. Z stays at 1
        /// so depth is not scaled.
        /// </summary>
        private void MaintainZoom()
        {
            if (m_CurrentView.zoom != DefaultZoom)
            {
                double scale = DefaultZoom / m_CurrentView.zoom;
                IPoint3D scaleVector = N3DFactory.PrimitivesFactory.CreatePoint3D(scale, scale, 1);
                IMatrix4x4 newTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

                newTransform.AddScaling(scaleVector);
                newTransform.AddTransform(Transformation);

                m_Camera.TransformationMatrix = newTransform;
            }
        }

        /// <summary>
        /// Returns the equivalent angle to a given angle in the range of -180 to +180.
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        private double EquivalentAngle(double angle)
        {
            // Nonzero multiples of 90 are first pulled 0.1 toward zero: 90 becomes 89.9, -180
            // becomes -179.9, 270 becomes 269.9; 0 is left as is.
            if (angle != 0.0 && angle % 90 == 0)
            {
                if (angle > 0)
                {
                    angle = angle - AngleModifier;
                }
                else
                {
                    angle = angle + AngleModifier;
                }
            }

            // Anything beyond ±180 is then wrapped; C# % keeps the sign of the dividend, so 269.9
            // becomes -90.1 and -190 becomes 170. Results lie in -180..180.
            double angleEquivalent = 0, wrappedAngle;
            if (Math.Abs(angle) <= 180)
            {
                angleEquivalent = angle;
            }
            else
            {
                wrappedAngle = angle % 360;
                angleEquivalent = wrappedAngle;
                if (wrappedAngle < -180)
                {
                    angleEquivalent = wrappedAngle + 360;
                }
                else if (wrappedAngle > 180)
                {
                    angleEquivalent = wrappedAngle - 360;
                }
            }

            return angleEquivalent;
        }

        /// <summary>
        /// Maps only the exact upper-case preset names to their enum values; every other string,
        /// including lower-case names and null, gives PresetViews.User.
        /// </summary>
        private PresetViews GetPresetViewEnum(string viewName)
        {
            PresetViews view = PresetViews.User;

            switch (viewName)
            {
                case "FRONT":
                    view = PresetViews.Front;
                    break;
                case "BACK":
                    view = PresetViews.Back;
                    break;
                case "TOP":
                    view = PresetViews.Top;
                    break;
                case "BOTTOM":
                    view = PresetViews.Bottom;
                    break;
                case "LEFT":
                    view = PresetViews.Left;
                    break;
                case "RIGHT":
                    view = PresetViews.Right;
                    break;
            }

            return view;
        }

        /// <summary>
        /// Linear search for the first view whose id matches ignoring case; returns -1 when none
        /// does.
        /// </summary>
        private int FindCustomView(string viewName)
        {
            int foundIndex = -1;

            int i = 0;
            foreach (CameraViewProperties view in m_CustomViews)
            {
                if (String.Compare(view.viewId, viewName, true) == 0)
                {
                    foundIndex = i;
                    break;
                }
                ++i;
            }

            return foundIndex;
        }

        /// <summary>
        /// Composes a uniform x and y scale onto the current matrix, z left at 1, and reports the
        /// change; Zoom, SceneScale and ScaleScene call it and keep m_CurrentView.zoom in step
        /// themselves.
        /// </summary>
        private void AddScaling(double scale)
        {
            IMatrix4x4 oldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            oldTransformation.AddTransform(m_Camera.TransformationMatrix);

            IPoint3D scaleVector = N3DFactory.PrimitivesFactory.CreatePoint3D(scale, scale, 1);
            IMatrix4x4 newTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            newTransform.AddScaling(scaleVector);
            newTransform.AddTransform(Transformation);

            m_Camera.TransformationMatrix = newTransform;

            FireCameraChanged(oldTransformation);
            FireInvalidateRegion();
        }

        /// <summary>
        /// Lowers currentMaxScale to the limit for the given cube when that limit is smaller, so
        /// repeated calls leave the minimum over all cubes.
        /// </summary>
        private void UpdateMaxCameraScaleWithVPC(ref double currentMaxScale, IPoint3D vpcScale, ICubeInt3D vpcSize)
        {
            double maxCameraScaleForCurrentVpcScale = GetMaxCameraScaleForVPC(vpcScale, vpcSize);

            if (maxCameraScaleForCurrentVpcScale < currentMaxScale)
                currentMaxScale = maxCameraScaleForCurrentVpcScale;
        }

        /// <summary>
        /// Scales the cube extents per axis, takes the diagonal, divides skipFpMaxSigned by twice
        /// the diagonal and floors to two decimals: a diagonal of 100 gives 32767 / 200 = 163.835,
        /// floored to 163.83.
        /// </summary>
        private double GetMaxCameraScaleForVPC(IPoint3D vpcScale, ICubeInt3D vpcSize)
        {
            double width = vpcSize.Width * vpcScale.X;
            double height = vpcSize.Height * vpcScale.Y;
            double depth = vpcSize.Depth * vpcScale.Z;

            // get the Diagonal
            double diagonal = System.Math.Sqrt(width * width + height * height + depth * depth);

            // get the scale that will give the maximum camera scale
            double scaleForMaxCameraScale = skipFpMaxSigned / (DefaultCameraQualityCoef * diagonal);

            return System.Math.Floor(OneHundred * scaleForMaxCameraScale) / OneHundred;
        }

        /// <summary>
        /// Clamps a scene scale so scale times the current zoom stays within the instance limits;
        /// with limits 1 and 30000 and zoom 100 the range is 0.01 to 300. The upper bound is
        /// checked last.
        /// </summary>
        private double GetAdjustedSceneScale(double scale)
        {
            Precondition.ArgumentRange(m_CurrentView.zoom > 0, "m_CurrentView.zoom");
            double maxScale = m_MaxZoom / m_CurrentView.zoom;
            double minScale = m_MinZoom / m_CurrentView.zoom;
            double selectedScale = scale;
            if (selectedScale < minScale)
            {
                selectedScale = minScale;
            }
            if (selectedScale > maxScale)
            {
                selectedScale = maxScale;
            }
            return selectedScale;
        }

        /// <summary>
        /// Clamps a zoom so zoom times the scene scale stays within the limits; with scene scale 2
        /// the range becomes 0.5 to 15000.
        /// </summary>
        private double GetAdjustedZoom(double zoom)
        {
            Precondition.ArgumentRange(m_SceneScale > 0, "m_SceneScale.zoom");
            double maxZoom = m_MaxZoom / m_SceneScale;
            double minZoom = m_MinZoom / m_SceneScale;
            double selectedZoom = zoom;
            if (selectedZoom < minZoom)
            {
                selectedZoom = minZoom;
            }
            if (selectedZoom > maxZoom)
            {
                selectedZoom = maxZoom;
            }
            return selectedZoom;
        }

        /// <summary>
        /// Centers on the axis-aligned box around the bounding corner points of each part's cube,
        /// keeping angles, roll, zoom and view id. An empty collection centers on the origin, since
        /// the min and max sentinels would otherwise be averaged.
        /// </summary>
        private void CenterParts(IHierarchyNodeCollection targetParts)
        {
            Precondition.ArgumentNotNull(targetParts, "targetParts");

            double minX = double.MaxValue, minY = double.MaxValue, minZ = double.MaxValue,
                   maxX = double.MinValue, maxY = double.MinValue, maxZ = double.MinValue;
            foreach (IHierarchyPartNode node in targetParts.Values)
            {
                IVPixelCube vpc = Hack.GetVpc(node.Part);
                IVector4[] corners = ClippingDataManager.GetBoundingCornerPoints(vpc).ToArray();

                foreach (IVector4 corner in corners)
                {
                    minX = Math.Min(corner.X, minX);
                    minY = Math.Min(corner.Y, minY);
                    minZ = Math.Min(corner.Z, minZ);

                    maxX = Math.Max(corner.X, maxX);
                    maxY = Math.Max(corner.Y, maxY);
                    maxZ = Math.Max(corner.Z, maxZ);
                }
            }
            IPoint3D meanPoint = (targetParts.Count == 0) ?
                                        N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 0) :
                                        N3DFactory.PrimitivesFactory.CreatePoint3D((minX + maxX) / 2.0, (minY + maxY) / 2.0, (minZ + maxZ) / 2.0);

            CameraViewProperties properties = new CameraViewProperties();

            properties.latitude = this.CurrentView.latitude;
            properties.longitude = this.CurrentView.longitude;
            properties.rotation = this.CurrentView.rotation;
            properties.target = meanPoint;
            properties.viewId = this.CurrentView.viewId;
            properties.zoom = this.CurrentView.zoom;

            // The change goes through OnChangeCameraProperties directly rather than through the
            // hub, so it is skipped while Locked, like external requests.
            this.OnChangeCameraProperties(this, new ChangeCameraProperties.Arguments(new ChangeCameraProperties.Arguments.Values(this, properties)));
        }

        /// <summary>
        /// Replaces the whole view from properties and rebuilds the matrix from scratch instead of
        /// composing onto the current one.
        /// </summary>
        private void ApplyCameraProperties(CameraViewProperties properties)
        {
            EventHub eventHub = EventHubController.Instance[EventHubKey];

            // With events enabled the display is locked for the whole rebuild and unlocked in the
            // finally block, even if the postcondition fails.
            if (m_FireEvents && eventHub != null)
            {
                eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
            }

            try
            {
                // The target is written component by component into the existing point, so the
                // caller's target instance is not shared with m_CurrentView.
                m_CurrentView.target.Set(properties.target.X, properties.target.Y, properties.target.Z);
                m_CurrentView.longitude = EquivalentAngle(properties.longitude);
                m_CurrentView.latitude = EquivalentAngle(properties.latitude);
                m_CurrentView.rotation = properties.rotation;
                m_CurrentView.viewId = properties.viewId;

                I3DPrimitivesFactory primitivesFactory = N3DFactory.PrimitivesFactory;
                IMatrix4x4 oldTransformation = primitivesFactory.CreateMatrix4x4();
                oldTransformation.AddTransform(m_Camera.TransformationMatrix);

                IMatrix4x4 newTransform = primitivesFactory.CreateMatrix4x4();

                // The incoming zoom is clamped against the scene scale before it sets the scale
                // factor.
                m_CurrentView.zoom = GetAdjustedZoom(properties.zoom);

                double scale = DefaultZoom / m_CurrentView.zoom;
                IPoint3D scaleVec = primitivesFactory.CreatePoint3D(scale, scale, 1);

                // Composed in the same order as TransformFromView, but with the current m_Radius
                // as the pull-back distance.
                newTransform.AddScaling(scaleVec);
                newTransform.AddTranslation(primitivesFactory.CreatePoint3D(0.0, 0.0, -m_Radius));
                newTransform.AddRotation(primitivesFactory.CreatePoint3D(0.0, 0.0, 1.0), m_CurrentView.rotation);
                newTransform.AddRotation(primitivesFactory.CreatePoint3D(1.0, 0.0, 0.0), m_CurrentView.latitude);
                newTransform.AddRotation(primitivesFactory.CreatePoint3D(0.0, 1.0, 0.0), -(m_CurrentView.longitude));
                newTransform.AddTranslation(primitivesFactory.CreatePoint3D(m_CurrentView.target.X,
                                                                           m_CurrentView.target.Y,
                                                                           m_CurrentView.target.Z));

                // Location and look-at keep the wrapped camera's position and direction in step;
                // the matrix assigned afterwards replaces whatever SetLookAt left.
                IPoint3D direction = SphericalToCartesian(m_CurrentView.longitude, m_CurrentView.latitude);
                m_Camera.Location = direction.Add(m_CurrentView.target);
                RecalculateUpVector();
                m_Camera.SetLookAt(m_CurrentView.target, UpVector);

                Postcondition.Check(newTransform.IsInvertible(), "Invalid transformation given.");
                m_Camera.TransformationMatrix = newTransform;

                FireZoomChanged();
                FireInvalidateRegion();
                FireCameraChanged(oldTransformation);
            }
            finally
            {
                if (m_FireEvents && eventHub != null)
                {
                    eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Returns the target-to-camera offset at m_Radius. Latitude becomes a polar angle from +Y,
        /// so latitude 0 lies in the XZ plane; longitude 0 points to -Z and 90 to +X. With radius
        /// 10000, (0, 0) gives (0, 0, -10000) and (0, 89.9) gives roughly (0, 9999.98, -17.45).
        /// </summary>
        private IPoint3D SphericalToCartesian(double longitude, double latitude)
        {
            longitude = EquivalentAngle(longitude);
            latitude = EquivalentAngle(latitude);

            IPoint3D location = N3DFactory.PrimitivesFactory.CreatePoint3D();

            double longitudeRad, latitudeRad;
            longitudeRad = longitude * Math.PI / 180.0;
            latitudeRad = (90.0 - latitude) * Math.PI / 180.0;

            location.X = m_Radius * Math.Sin(latitudeRad) * Math.Sin(longitudeRad);
            location.Y = m_Radius * Math.Cos(latitudeRad);
            location.Z = -(m_Radius * Math.Sin(latitudeRad) * Math.Cos(longitudeRad));

            return location;
        }

        /// <summary>
        /// Returns the Longitude and Latitude in angles.
        /// </summary>
        /// <param name="targetToCamera"></param>
        /// <returns></returns>
        private IPoint3D CartesianToSpherical(IPoint3D targetToCamera)
        {
            // Only the direction counts; the length is removed so the angles do not depend on the
            // radius.
            IPoint3D normalizedTargetToCamera = N3DFactory.PrimitivesFactory
                .CreatePoint3D(targetToCamera.X, targetToCamera.Y, targetToCamera.Z);
            normalizedTargetToCamera.Normalize();

            IPoint3D longLat = N3DFactory.PrimitivesFactory.CreatePoint3D();

            // horizontalLength is the length of the XZ projection of the unit vector; longitude
            // comes from its X share.
            double horizontalLength = Math.Sqrt(normalizedTargetToCamera.X * normalizedTargetToCamera.X
                                  + normalizedTargetToCamera.Z * normalizedTargetToCamera.Z);
            // if horizontalLength == 0 we are almost at the poles; in this case the longitude is set to 0 and the latitude just short of +/-90.
            if (horizontalLength < Epsilon)
            {
                longLat.X = 0;
                if (targetToCamera.Y >= 0)
                    longLat.Y = 90 - AngleModifier;
                else
                    longLat.Y = -90 + AngleModifier;
            }
            else
            {
                double inverseHorizontalLength = 1 / horizontalLength;
                double input = normalizedTargetToCamera.X * inverseHorizontalLength;

                // Rounding can push X / horizontalLength just past ±1, where Math.Asin returns
                // NaN, so it is clamped.
                if (input < -1)
                {
                    input = -1;
                }
                else if (input > 1)
                {
                    input = 1;
                }
                // Asin covers only -90..90; offsets on the +Z side take 180 minus that angle, so
                // (1, 0, 1) gives 135 and (0, 0, -1) gives 0, matching SphericalToCartesian.
                if (normalizedTargetToCamera.Z <= 0)
                {
                    longLat.X = EquivalentAngle(Math.Asin(input) * 180.0 / Math.PI);
                }
                else
                {
                    longLat.X = EquivalentAngle((Math.PI - Math.Asin(input)) * 180.0 / Math.PI);
                }
                // Latitude is the elevation of the unit vector: (0, 1, 1) normalized gives
                // asin(0.707), which is 45.
                longLat.Y = EquivalentAngle(Math.Asin(normalizedTargetToCamera.Y) * 180.0 / Math.PI);
            }

            return longLat;
        }

        private void RecalculateUpVector()
        {
            // Offset from camera to target, rounded to six decimals and kept at full length.
            IPoint3D normalizedTargetToCamera
                = N3DFactory.PrimitivesFactory
                  .CreatePoint3D(Math.Round(m_CurrentView.target.X - m_Camera.Location.X, DirectionRoundDecimals),
                                 Math.Round(m_CurrentView.target.Y - m_Camera.Location.Y, DirectionRoundDecimals),
                                 Math.Round(m_CurrentView.target.Z - m_Camera.Location.Z, DirectionRoundDecimals));

            // World up (0, 1, 0) with its part along the offset removed, scaled by the squared
            // horizontal and vertical lengths: for an offset (0, -1, 1) this is (0, 1, 1),
            // perpendicular to the view.
            m_UpVector.Set(-normalizedTargetToCamera.X * normalizedTargetToCamera.Y,   //x
                           normalizedTargetToCamera.X * normalizedTargetToCamera.X + normalizedTargetToCamera.Z * normalizedTargetToCamera.Z,       //y
                           -normalizedTargetToCamera.Y * normalizedTargetToCamera.Z);  //z

            // The projection vanishes when looking straight up or down; then ±Z is used and turned
            // about the offset by the longitude, so the view still follows the orbit angle. A
            // positive Y offset starts from -Z, otherwise from +Z.
            if (Math.Abs(m_UpVector.X) < Epsilon
                && Math.Abs(m_UpVector.Y) < Epsilon
                && Math.Abs(m_UpVector.Z) < Epsilon)
            {
                if (normalizedTargetToCamera.Y > 0.0)
                {
                    m_UpVector.Set(0, 0, -1);
                    IMatrix4x4 tempRotationMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    tempRotationMatrix.AddRotation(normalizedTargetToCamera, (-m_CurrentView.longitude));
                    UpVector = tempRotationMatrix.MultiplyPoint(UpVector);
                }
                else
                {
                    m_UpVector.Set(0, 0, 1);
                    IMatrix4x4 tempRotationMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    tempRotationMatrix.AddRotation(normalizedTargetToCamera, (m_CurrentView.longitude));
                    UpVector = tempRotationMatrix.MultiplyPoint(UpVector);
                }
            }

            // Any stored roll is applied last, in degrees, about the same offset axis.
            if (m_CurrentView.rotation != 0)
            {
                IMatrix4x4 rotationMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                rotationMatrix.AddRotation(normalizedTargetToCamera, m_CurrentView.rotation);
                UpVector = rotationMatrix.MultiplyPoint(UpVector);
            }
        }

        private IPoint3D GetWorldPosition(IKnowledgeObjectContext context, Point point)
        {
            IPoint3D worldPosition;

            // Screen pixels are re-based on the viewport center with Y flipped: in an 800 x 600
            // viewport, pixel (500, 100) becomes (100, 200).
            IPoint3D center = N3DFactory.PrimitivesFactory.CreatePoint3D((context.ActiveViewport.Size.Width / 2),
                                                                       context.ActiveViewport.Size.Height / 2,
                                                                       0);
            IPoint3D mousePosition = N3DFactory.PrimitivesFactory.CreatePoint3D(point.X - center.X,
                                                                              center.Y - point.Y,
                                                                              0
                                                                              );

            // The offset goes through the camera matrix with its translation taken back out,
            // leaving only the linear part, and is then added to the target.
            IPoint3D inverseMap = m_Camera.TransformationMatrix.MultiplyPoint(mousePosition);
            inverseMap.Subtract(m_Camera.TransformationMatrix.Translation);
            worldPosition = inverseMap.Add(Target);

            return worldPosition;
        }

        /// <summary>
        /// Requests a full repaint; nothing is raised when events are off or no hub is registered
        /// under the key.
        /// </summary>
        private void FireInvalidateRegion()
        {
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (m_FireEvents && eventHub != null)
            {
                eventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
            }
        }

        /// <summary>
        /// Raised only when the matrix differs from the snapshot, so mutators that end at the same
        /// matrix stay silent; listeners get the new and the old matrix.
        /// </summary>
        private void FireCameraChanged(IMatrix4x4 oldTransform)
        {
            if (m_FireEvents && !oldTransform.Equals(Transformation))
            {
                EventHub eventHub = EventHubController.Instance[EventHubKey];
                if (eventHub != null)
                {
                    eventHub.Events[typeof(CameraTransformChanged)].Invoke(this, new CameraTransformChanged.Arguments(new CameraTransformChanged.Arguments.Values(
                          this, this.Transformation, oldTransform)));
                }
            }
        }

        /// <summary>
        /// Reports the unscaled zoom from m_CurrentView, not the value multiplied by the scene
        /// scale.
        /// </summary>
        private void FireZoomChanged()
        {
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (m_FireEvents && eventHub != null)
            {
                eventHub.Events[typeof(ZoomChanged)].Invoke(this, new ZoomChanged.Arguments(new ZoomChanged.Arguments.Values
                  (this, this.m_CurrentView.zoom, false)));
            }
        }

        private void UpdateFields()
        {
            IPoint3D direction = this.Direction;
            direction.Normalize();
            // The target is placed m_Radius along the viewing direction from the camera, so the
            // radius survives a matrix assignment.
            m_CurrentView.target.Set(Location.X + direction.X * m_Radius,
                                     Location.Y + direction.Y * m_Radius,
                                     Location.Z + direction.Z * m_Radius);

            IPoint3D targetToCameraDirection
                = N3DFactory.PrimitivesFactory.CreatePoint3D(-direction.X, -direction.Y, -direction.Z);

            // Angles come from the reversed direction, which is the target-to-camera offset
            // CartesianToSpherical expects.
            IPoint3D sphericalCoord = CartesianToSpherical(targetToCameraDirection);

            m_CurrentView.longitude = EquivalentAngle(sphericalCoord.X);
            m_CurrentView.latitude = EquivalentAngle(sphericalCoord.Y);

            double transformationXX, transformationXY, transformationXZ,
                   transformationYX, transformationYY, transformationYZ,
                   transformationZX, transformationZY, transformationZZ;

            // The zoom is taken from entries (0,0), (1,0) and (2,0); their length is the x scale
            // the matrix carries.
            transformationXX = Transformation.Get(0, 0);
            transformationXY = Transformation.Get(1, 0);
            transformationXZ = Transformation.Get(2, 0);
            transformationYX = Transformation.Get(0, 1);
            transformationYY = Transformation.Get(1, 1);
            transformationYZ = Transformation.Get(2, 1);
            transformationZX = Transformation.Get(0, 2);
            transformationZY = Transformation.Get(1, 2);
            transformationZZ = Transformation.Get(2, 2);

            double magnitudeOne;
            double magnitudeTwo;
            double magnitudeThree;

            magnitudeOne = Math.Sqrt(transformationXX * transformationXX + transformationXY * transformationXY + transformationXZ * transformationXZ);
            magnitudeTwo = Math.Sqrt(transformationYX * transformationYX + transformationYY * transformationYY + transformationYZ * transformationYZ);
            magnitudeThree = Math.Sqrt(transformationZX * transformationZX + transformationZY * transformationZY + transformationZZ * transformationZZ);
            
            // Zoom is rewritten only when the derived value differs by more than 0.005, so
            // rounding noise raises no ZoomChanged: a length of 0.5 with scene scale 1 gives zoom
            // 200.
            if (Math.Abs(DefaultZoom / magnitudeOne/ m_SceneScale - Zoom) > 5e-3)
                {
                    m_CurrentView.zoom = DefaultZoom / magnitudeOne / m_SceneScale;
                    FireZoomChanged();
                }

            // Reference up is world up projected off the view axis, the formula
            // RecalculateUpVector uses; the roll is the angle between it and the camera's actual
            // up.
            IPoint3D referenceUpVector
                = N3DFactory.PrimitivesFactory
                  .CreatePoint3D(-targetToCameraDirection.X * targetToCameraDirection.Y,   //x
                                 targetToCameraDirection.Z * targetToCameraDirection.Z + targetToCameraDirection.X * targetToCameraDirection.X,       //y
                                 -targetToCameraDirection.Z * targetToCameraDirection.Y);  //z
            referenceUpVector.Normalize();

            IPoint3D worldUpVector = m_Camera.Up;
            worldUpVector.Normalize();

            double dot = referenceUpVector.X * worldUpVector.X
                        + referenceUpVector.Y * worldUpVector.Y
                        + referenceUpVector.Z * worldUpVector.Z;
            // Clamped so Math.Acos never sees a value pushed past ±1 by rounding.
            if (dot > 1)
            {
                dot = 1;
            }
            else if (dot < -1)
            {
                dot = -1;
            }

            IPoint3D cross
                = N3DFactory.PrimitivesFactory
                  .CreatePoint3D(referenceUpVector.Y * worldUpVector.Z - referenceUpVector.Z * worldUpVector.Y,   //x
                                 -(referenceUpVector.X * worldUpVector.Z - referenceUpVector.Z * worldUpVector.X),       //y
                                 referenceUpVector.X * worldUpVector.Y - referenceUpVector.Y * worldUpVector.X);  //z

            // The cross product dotted with the viewing direction gives the sense of the roll; a
            // zero result counts as positive, so matching vectors give rotation 0.
            double sign = cross.X * direction.X + cross.Y * direction.Y
                        + cross.Z * direction.Z;
            m_CurrentView.rotation
                = (Math.Sign(sign) < 0 ? -1 : 1)
                  * Math.Acos(dot) * 180 / Math.PI;
        }

        private void ChangeZoom
                (object sender, ChangeZoom.Arguments changeZoomArguments)
        {
            // Only requests addressed to this camera are handled, and they must carry a context.
            if (changeZoomArguments.ValueObject.Camera == this)
            {
                Precondition.Check(changeZoomArguments.ValueObject.Context != null,
                    "Null context given.");

                double zoom = changeZoomArguments.ValueObject.NewZoom;
                // Absolute targets are turned into a factor for ScaleScene: NewZoom 300 at scaled
                // zoom 150 gives 2.
                if (!changeZoomArguments.ValueObject.IsRelative)
                {
                    zoom /= GetScaledZoom();
                }
                Point centre = changeZoomArguments.ValueObject.CentrePoint;
                // A negative coordinate on either axis selects the viewport center instead.
                if (centre.X < 0 || centre.Y < 0)
                {
                    centre =
                        new Point(changeZoomArguments.ValueObject.Context.ActiveViewport.Size.Width / 2,
                                  changeZoomArguments.ValueObject.Context.ActiveViewport.Size.Height / 2);
                }
                // ScaleScene may throw a zoom limit exception after applying the clamped zoom; it
                // propagates out of this handler.
                ScaleScene(zoom, centre, changeZoomArguments.ValueObject.Context);
            }
        }

        #endregion
    }
}
