/*
 * Defines the viewer's dual COM interface for controlling its user interface: interactive and
 * non-interactive rendering quality and delay, whether each panel, toolbar and tip is shown,
 * loading-progress display, and layout widths. Mode, View and Tool supply the values for
 * CurrentUserMode, CurrentViewMode and CurrentTool.
 */
using System.Runtime.InteropServices;
using System;

namespace RallaLia.PKM.Mobilizer.API.UserInterface
{
    public enum Mode
    {
        Explore,
        Observe,
        Practice,
    }

    public enum View
    {
        Normal,
        Context,
        Xray,
        LineDrawing,
        ContextLineDrawing,
    }

    public enum Tool
    {
        MoveParts,
        RotateParts,
        WorldMove,
        WorldRotate,
    }

    /// <summary>
    /// Each combination of keys is its own sequential value, not a bit flag. For example, CtrlShift
    /// is 4, whereas Ctrl | Shift would give 1 | 2 = 3, which is Alt.
    /// </summary>
    public enum ModifierKeys
    {
        None,
        Shift,
        Ctrl,
        Alt,
        CtrlShift,
        CtrlAlt,
        AltShift,
        CtrlShiftAlt,
    }

    [Guid("136FB18F-64C1-4be7-9935-4BB99882FBCB")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUserInterfaceController
    {
        VisualQuality InteractiveRenderingQuality { get; set; }

        VisualQuality NoninteractiveRenderingQuality { get; set; }

        int NoninteractiveRenderDelay { get; set; }

        bool Visible { get; set; }

        bool ToolbarVisible { get; set; }

        bool PartBinVisible { get; set; }

        bool PartsExplorerVisible { get; set; }

        bool PropertiesExplorerVisible { get; set; }

        bool AnimationSliderVisible { get; set; }

        bool CameraRotationToolVisible { get; set; }

        bool CrossSectionPaletteVisible { get; set; }

        bool AnimationPlayerVisible { get; set; }

        bool TaskExplorerVisible { get; set; }

        bool BalloonTipsVisible{ get; set; }

        Mode CurrentUserMode { get; set; }

        bool RenderSuspended { get; }

        View CurrentViewMode { get; set; }

        bool ScreenTipsVisible { get; set; }

        bool PartsBinScreenTipsVisible { get; set; }

        Tool CurrentTool { get; set; }

        bool ShowProgressBar { get; set; }

        bool ShowFileLoadCancelButton { get; set; }

        int ProgressiveLoadingUpdateInterval { get; set; }

        void EnableAllControls(bool enable);

        bool AllowMultiplePartSelection { get; set; }

        /// <summary>
        /// SuspendRender and ResumeRender pair with the read-only RenderSuspended flag, which
        /// reports the current state.
        /// </summary>
        void SuspendRender();

        void ResumeRender();

        bool AttachToolsVisibility { get; set; }

        //user interface configuration
        bool TaskBottomBarVisible { get; set; }
        /// <summary>
        /// These four flags switch sections of the task bottom bar, whose overall visibility
        /// TaskBottomBarVisible sets.
        /// </summary>
        bool ShowTaskBottomBarTaskList { get; set; }
        bool ShowTaskBottomBarPlaybackControl { get; set; }
        bool ShowTaskBottomBarStepsProgress { get; set; }
        bool ShowTaskBottomBarStepsList { get; set; }
        int RightColumnWidth { get; set; }

        int PartsBinWidth { get; set; }

    }
}
