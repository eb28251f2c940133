/*
 * Declares the dual COM interface for the viewer camera. It exposes the camera's pose as a
 * TransformationMatrix, as target and location vectors, or as longitude and latitude, along with
 * its scale and zoom limits. Operations rotate, translate, zoom to screen areas or nodes, and jump
 * to a CameraPresets view. Change notifications arrive through three events typed by delegates
 * nested in CameraProperties.
 */
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Camera
{
    /// <summary>
    /// The automation interface of CameraProperties: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICameraProperties
    {
        event CameraProperties.CameraTransformChangedDelegate CameraTransformChanged;
        event CameraProperties.CameraScaleChangedDelegate CameraScaleChanged;
        event CameraProperties.CameraRotationCompletedDelegate CameraRotationCompleted;
        TransformationMatrix Transform { get; set; }
        double Scale { get; set; }
        bool RenderNearPartsFirst { get; set; }
        HomogenousVector Target { get; set; }
        double Longitude { get; set; }
        double Latitude { get; set; }
        HomogenousVector Location { get; set; }
        /// <summary>
        /// Up, Right and Direction have no setters. Orientation changes through Transform, the Add
        /// methods, the RotateTo methods or MoveToPresetLocation.
        /// </summary>
        HomogenousVector Up { get; }
        HomogenousVector Right { get; }
        HomogenousVector Direction { get; }
        void AddRotation(double axisX, double axisY, double axisZ, double angle);
        void AddTranslation(double x, double y, double z);
        void SetLocation(double x, double y, double z);
        /// <summary>
        /// These zoom bounds are integers, while SetZoomLevel takes a double level.
        /// </summary>
        void SetZoom(int leftX, int rightX, int lowerY, int upperY);
        double MinimumZoom { get; }
        double MaximumZoom { get; }
        void SetZoomLevel(double zoomLevel);
        void MoveToPresetLocation(CameraPresets presetCameraLocation);
        void ZoomToRegion(System.Drawing.Rectangle region);
        void ZoomToRectangle(Rectangle rectangle);
        void ZoomToBoundingBox(ArrayList nodeIDs);
        void RotateToNode(string nodeID);
        void RotateToPosition(double x, double y, double z);
        void CenterNodes(ArrayList nodeIDs);
        Rectangle GetNodeRectangle(string nodeID);
        System.Drawing.Rectangle GetNodeBounds(string nodeID);
    }
}
