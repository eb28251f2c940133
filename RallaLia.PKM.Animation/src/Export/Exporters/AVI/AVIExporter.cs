/*
 * Exports the animation to an AVI file by driving a VideoWriter that raises RenderFrame once per
 * output frame. ExecuteExport saves the viewport size, display-frame and gizmo visibility, and
 * render quality, switches them to export values, and restores them all in a finally block.
 * OnRenderFrame seeks the animation controller to each frame time, draws it through the Renderer's
 * single canvas pass, and reports progress with an estimated time left. Failures and cancellation
 * delete the partial output file where handled and surface as ExportException or
 * ExportCancelledException. ShowOptionsDialog replaces m_AVISettings, which ExecuteExport reads.
 */
#region Imports

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Xml.Serialization;

using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Security;

using RallaLia.PKM.Animation.Export.DataProviders;
using RallaLia.PKM.Animation.Export.Rendering;
using RallaLia.PKM.Animation.Player;
using Strings = RallaLia.PKM.Animation.Resources.Strings;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

using KnowledgeObject = RallaLia.Extensibility.KnowledgeObject;

#endregion


namespace RallaLia.PKM.Animation.Export.Exporters.AVI
{
  public class AVIExporter : ExporterBase
  {
    /// <summary>
    /// Throws if producerHost is null. The renderer and the default settings are both sized from
    /// the viewport's base region, so the first export uses that size until the options dialog
    /// changes it.
    /// </summary>
    public AVIExporter (AnimationManager animationManager, RallaLia.Extensibility.Producer.IProducerHost producerHost) : base (animationManager)
    {
      Precondition.ArgumentNotNull ( producerHost, "producerHost" );

      m_ProducerHost = producerHost;

      m_VideoWriter  = new VideoWriter ();
      // The writer asks for every frame through this event, so no frame is drawn without this
      // handler.
      m_VideoWriter.RenderFrame += new RenderFrameEventHandler ( OnRenderFrame );

      m_ViewportDataProvider = new ViewportDataProvider ( animationManager );
      m_Renderer     = new Renderer ( animationManager,
                                      new Size ( m_ViewportDataProvider.BaseRegionWidth, m_ViewportDataProvider.BaseRegionHeight ) );

      m_AVISettings  = new AVISettings ( m_ViewportDataProvider.BaseRegionWidth, m_ViewportDataProvider.BaseRegionHeight );

      m_AVISettings.SetAnimationName ( AnimationName );
    }

    public override void ExecuteExport ()
    {
      Invariant.ObjectNotNull ( m_AVISettings, "m_AVISettings" );
      Invariant.ObjectNotNull ( m_VideoWriter, "m_VideoWriter" );
      Invariant.ObjectNotNull ( AnimationController, "AnimationController" );
      Invariant.ObjectNotNull ( m_ViewportDataProvider, "m_ViewportDataProvider" );

      long frameTimeTicksTemp;

      VideoWriter.RenderState renderResult = VideoWriter.RenderState.Normal;

      // Start time for GetEstimateTimeLeft, which divides elapsed time by progress.
      m_ExportStartTime = DateTime.Now;

      AnimationController.LockViewportDisplay ();

      Invariant.ObjectNotNull ( m_ProducerHost, "m_ProducerHost" );

      RallaLia.Extensibility.N3D.IRect2D originalViewportSize      = m_ProducerHost.Context.ActiveViewport.Size;
      // Rebuilding the original size from its width and height gives the finally block its own
      // rectangle to restore.
      RallaLia.Extensibility.N3D.IRect2D originalViewportRectangle = CreateRect2D ( originalViewportSize.Width, originalViewportSize.Height );
      RallaLia.Extensibility.N3D.IRect2D newViewportRectangle      = CreateRect2D ( m_AVISettings.TargetWidth, m_AVISettings.TargetHeight );

      SetActiveViewportSize ( newViewportRectangle );

      // Both flags are turned off so they do not appear in rendered frames; the saved values are
      // put back in the finally block.
      bool displayFrameVisibilityState = m_ProducerHost.DisplayFrameVisibility;
      m_ProducerHost.DisplayFrameVisibility = false;

      bool gizmoVisibilityState = m_ProducerHost.PartGizmoEnabled;
      m_ProducerHost.PartGizmoEnabled = false;

      // Make sure the render quality is always 2X or 3X antialiasing
      RallaLia.Extensibility.N3D.CameraFilterType receivedRenderQuality = m_ViewportDataProvider.RenderQuality;

      // Only X2 high-quality and X3 antialiasing are kept as they are; every other setting,
      // X2Antialiasing included, becomes X2Antialiasing.
      if ( receivedRenderQuality == RallaLia.Extensibility.N3D.CameraFilterType.FilterX2AntialiasingHighQuality || receivedRenderQuality == RallaLia.Extensibility.N3D.CameraFilterType.FilterX3Antialiasing )
      {
        m_ViewportDataProvider.RenderQuality = receivedRenderQuality;
      }
      else
      {
        m_ViewportDataProvider.RenderQuality = RallaLia.Extensibility.N3D.CameraFilterType.FilterX2Antialiasing;
      }

      m_Renderer.TargetWidth         = m_AVISettings.TargetWidth;
      m_Renderer.TargetHeight        = m_AVISettings.TargetHeight;
      SetupRenderer ();

      try
      {
        long hnsInSecond = TimeSpan.TicksPerSecond;
        // With TicksPerSecond = 10,000,000 and 30 fps, 10,000,000 / 30 = 333,333 with remainder
        // 10, so the frame time is raised to 333,334 ticks; at 25 fps it divides exactly to
        // 400,000. A zero frame rate throws here and ends up as the generic ExportException.
        long hnsFrameTime = hnsInSecond / m_AVISettings.FrameRate;

        // Apply a ceiled rounding.  The reason we do this is that when the frame rate is really low (close to 100FPS)
        // we have a precision issue with rounding ticks to the closest possible value.  This ensure that we are always rounding
        // the value to have at least full frames in the end.
        frameTimeTicksTemp = hnsInSecond % m_AVISettings.FrameRate;

        if ( frameTimeTicksTemp != 0 )
        {
          hnsFrameTime ++;
        }

        // One extra frame is added to the length; OnRenderFrame clamps any frame time past the
        // animation end to the last frame.
        TimeSpan totalTime         = AnimationController.TotalAnimationLength.Add ( TimeSpan.FromTicks ( hnsFrameTime ) );

        m_VideoWriter.SetupRenderEngine ( m_AVISettings.TargetWidth,
                                          m_AVISettings.TargetHeight,
                                          m_AVISettings.FrameRate,
                                          totalTime,
                                          DirectShowInterop.BitCount.TwentyFour,
                                          SoundCollection );

        // Activated only for the render call and deactivated in the finally block, whatever the
        // outcome.
        AnimationController.ActivatePlayer ();

        // The returned state is checked after the finally block, so errors reported this way,
        // rather than thrown, are handled by the switch below.
        renderResult = m_VideoWriter.RenderToAvi ( m_AVISettings.OutputFilename );
      }
      catch ( UnauthorizedAccessException e )
      {
        // Unlike the IO, COM, out-of-memory and cancellation cases, this and the catch-all case do
        // not delete the output file.
        throw new ExportException ( Strings.Messages.AVIExportTargetFileAccessDeniedMessaged, e );
      }
      catch ( IOException e )
      {
        DeleteFileNoException ( m_AVISettings.OutputFilename );

        throw new ExportException ( Strings.Messages.AVIExportGenericFileErrorMessage, e );
      }
      catch ( COMException e )
      {
        DeleteFileNoException ( m_AVISettings.OutputFilename );

        throw new ExportException ( Strings.Messages.AVIExportGenericErrorMessage, e );
      }
      catch ( OutOfMemoryException e )
      {
        DeleteFileNoException ( m_AVISettings.OutputFilename );

        throw new ExportException ( Strings.Messages.AVIExportOutOfMemoryMessage, e );
      }
      catch ( ExportCancelledException e )
      {
        // A cancellation thrown during rendering is wrapped as an ExportException, while a
        // Cancelled render state below raises ExportCancelledException itself.
        DeleteFileNoException ( m_AVISettings.OutputFilename );

        throw new ExportException ( Strings.Messages.ExportCancelledMessage, e );
      }
      catch ( Exception e )
      {
        throw new ExportException ( Strings.Messages.AVIExportGenericErrorMessage, e );
      }
      finally
      {
        // Restoration order: COM objects released, player deactivated, render quality, flags and
        // viewport size restored, then the viewport display unlocked last.
        m_VideoWriter.ReleaseComObjects ( false );

        AnimationController.DeactivatePlayer ();

        // Only reassigned when the quality was forced to X2Antialiasing above.
        if ( m_ViewportDataProvider.RenderQuality != receivedRenderQuality )
        {
          // Resice back to the original render quality so that we are non-destructive to the
          // viewport
          m_ViewportDataProvider.RenderQuality = receivedRenderQuality;
        }

        m_ProducerHost.DisplayFrameVisibility = displayFrameVisibilityState;
        m_ProducerHost.PartGizmoEnabled = gizmoVisibilityState;
        SetActiveViewportSize ( originalViewportRectangle );

        AnimationController.UnlockViewportDisplay ();
      }

      // Normal and any other state finish silently; ErrorAborted and Cancelled remove the written
      // file before throwing.
      switch ( renderResult )
      {
      default:
        break;

      case VideoWriter.RenderState.ErrorAborted:
        DeleteFileNoException ( m_AVISettings.OutputFilename );

        throw new ExportException ( Strings.Messages.AVIExportGenericErrorMessage );

      case VideoWriter.RenderState.Cancelled:
        DeleteFileNoException ( m_AVISettings.OutputFilename );

        throw new ExportCancelledException ();
      }
    }

    /// <summary>
    /// Does nothing once Dispose has set the writer to null.
    /// </summary>
    public override void Cancel ()
    {
      if ( m_VideoWriter != null )
      {
        m_VideoWriter.CancelRendering ();
      }
    }

    /// <summary>
    /// The dialog gets the current settings with OutputLocation copied in, and size limits from the
    /// primary canvas driver. On OK its settings replace m_AVISettings; any other result leaves
    /// them unchanged.
    /// </summary>
    protected override DialogResult ShowOptionsDialog ()
    {
      AVIOptionsDialog optionsDialog = new AVIOptionsDialog ();
      m_AVISettings.OutputLocation   = OutputLocation;
      optionsDialog.AVISettings      = m_AVISettings;
      optionsDialog.EventHubKey      = EventHubKey;
      optionsDialog.MaxWidth         = m_ProducerHost.Context.PrimaryCanvas.Client.Driver.Info.MaxWidth;
      optionsDialog.MaxHeight        = m_ProducerHost.Context.PrimaryCanvas.Client.Driver.Info.MaxHeight;

      // The flag is static, so only exports before the first accepted dialog in the process start
      // in the folder of the knowledge object's original location.
      if ( ! s_ExportOccured )
      {
        optionsDialog.InitialDirectory = GetParentDirectory ( m_ProducerHost.Context.KnowledgeObject.KnowledgeObjectOriginalLocation );
      }

      DialogResult result            = optionsDialog.ShowDialog ();

      if ( result == DialogResult.OK )
      {
        s_ExportOccured = true;
        m_AVISettings = optionsDialog.AVISettings;
      }

      return result;
    }

    protected override string ExportType
    {
      get
      {
        return Strings.Messages.AVIExportType;
      }
    }

    public AVISettings AVISettings
    {
      get
      {
        return m_AVISettings;
      }
    }

    /// <summary>
    /// Each field is nulled after release, so a second call skips them, though base.Dispose runs
    /// every time.
    /// </summary>
    public override void Dispose ()
    {
      if ( m_VideoWriter != null )
      {
        m_VideoWriter.Dispose ();
        m_VideoWriter = null;
      }

      if ( m_Renderer != null )
      {
        m_Renderer.ClearRenderPasses ();
        m_Renderer = null;
      }

      if ( m_AVISettings != null )
      {
        m_AVISettings = null;
      }

      if ( m_ViewportDataProvider != null )
      {
        m_ViewportDataProvider.Dispose ();
        m_ViewportDataProvider = null;
      }

      base.Dispose ();
    }

    /// <summary>
    /// Returns false only for IO or access errors; File.Delete does not throw for a missing file,
    /// and other exceptions, such as an invalid path argument, propagate to the caller.
    /// </summary>
    private bool DeleteFileNoException ( string filename )
    {
      bool result = true;

      try
      {
        File.Delete ( filename );
      }
      catch ( IOException )
      {
        result = false;
      }
      catch ( UnauthorizedAccessException )
      {
        result = false;
      }

      return result;
    }

    private void OnRenderFrame ( object sender, RenderFrameEventArgs arguments )
    {
      // Set the renderer
      // Note that the frame time is one indexed instead of zero indexed (takes the next-ceiled
      // frame-rate and skips the first computed frame
      if ( arguments.FrameTime <= AnimationController.TotalAnimationLength )
      {
        AnimationController.CurrentFrameTime = arguments.FrameTime;
      }
      else
      {
        AnimationController.CurrentFrameTime = AnimationController.TotalAnimationLength;
      }

      // set graphics properties for maximum quality
      arguments.Graphics.SmoothingMode     = SmoothingMode.HighQuality;
      arguments.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      arguments.Graphics.PixelOffsetMode   = PixelOffsetMode.HighQuality;
      arguments.Graphics.CompositingQuality = CompositingQuality.HighQuality;
      arguments.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

      // set up the renderer
      m_Renderer.Render ( arguments.Bitmap, arguments.Graphics );;

      // At 5 s of a 10 s animation progress is 0.5. The extra frame can push it above 1, hence the
      // clamp; a zero-length animation gives NaN or infinity, which is reset to 0 and shows the
      // initializing status.
      double progress = arguments.FrameTime.TotalSeconds / AnimationController.TotalAnimationLength.TotalSeconds;

      if ( progress > 1 )
      {
        progress = 1;
      }

      if ( Double.IsInfinity ( progress ) || Double.IsNaN ( progress ) )
      {
        progress = 0;
      }

      // TimeSpan.MaxValue marks "no estimate yet" and selects the initializing message.
      TimeSpan estimateTimeLeft = GetEstimateTimeLeft ( progress );

      // Whole minutes come from TotalMinutes and the seconds part from Seconds, so 125 s left
      // reads as 2 minutes plus 5 seconds.
      string statusString = ( estimateTimeLeft == TimeSpan.MaxValue ) ?
                              Strings.Messages.AVIExportStatusInitializing :
                              Strings.Messages.AVIExportStatusEstimatedTimeLiteral +
                              GetEstimateMinutesString ( ( int ) estimateTimeLeft.TotalMinutes ) +
                              GetEstimateSecondsString ( estimateTimeLeft.Seconds );

      ProgressCallback ( progress, statusString );
    }

    /// <summary>
    /// Zero minutes give an empty string, so only seconds are shown; one uses the singular format,
    /// anything else the plural.
    /// </summary>
    private string GetEstimateMinutesString ( int minutes )
    {
      if ( minutes == 0 )
      {
        return string.Empty;
      }

      if ( minutes == 1 )
      {
        return string.Format ( Strings.Messages.AVIExportStatusFormatMinutesSingle, minutes );
      }

      return string.Format ( Strings.Messages.AVIExportStatusFormatMinutesPlural, minutes );
    }

    /// <summary>
    /// Zero and one second both use the singular format.
    /// </summary>
    private string GetEstimateSecondsString ( int seconds )
    {
      if ( seconds <= 1 )
      {
        return string.Format ( Strings.Messages.AVIExportStatusFormatSecondsSingle, seconds );
      }

      return string.Format ( Strings.Messages.AVIExportStatusFormatSecondsPlural, seconds );
    }

    /// <summary>
    /// Clearing first keeps repeated exports from stacking passes; the renderer then holds exactly
    /// one canvas pass.
    /// </summary>
    private void SetupRenderer ()
    {
      Invariant.ObjectNotNull ( m_Renderer, "m_Renderer" );

      // Reset the render pass list
      m_Renderer.ClearRenderPasses ();

      // Add the canvas geometry + image render pass
      m_Renderer.AddRenderPass ( new CanvasRenderPass () );
    }

    /// <summary>
    /// With 20 s elapsed at progress 0.25 the total estimate is 20 / 0.25 = 80 s, leaving 60 s.
    /// Zero progress returns MaxValue instead of dividing by zero.
    /// </summary>
    private TimeSpan GetEstimateTimeLeft ( double progress )
    {
      if ( progress == 0 )
      {
        return TimeSpan.MaxValue;
      }

      DateTime now           = DateTime.Now;
      TimeSpan timeElapsed   = now - m_ExportStartTime;
      TimeSpan estimatedTime = TimeSpan.FromSeconds ( timeElapsed.TotalSeconds / progress );
      return estimatedTime - timeElapsed;
    }

    /// <summary>
    /// Rectangles always start at the origin, so only width and height matter.
    /// </summary>
    private static RallaLia.Extensibility.N3D.IRect2D CreateRect2D ( int width, int height )
    {
      return KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateRect2D ( 0, 0, width, height );
    }

    /// <summary>
    /// Returns an empty string for a null or empty path, for a path with no parent such as a root,
    /// and for any exception from path parsing.
    /// </summary>
    private static string GetParentDirectory ( string filepath )
    {
      try
      {
        if ( string.IsNullOrEmpty ( filepath ) )
        {
          return string.Empty;
        }

        DirectoryInfo parentDirInfo = Directory.GetParent ( filepath );

        return ( parentDirInfo == null ) ? string.Empty : parentDirInfo.FullName;
      }
      catch ( Exception )
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// The display is locked only around the size change and unlocked in the finally block even if
    /// the assignment throws; the exception then propagates to ExecuteExport.
    /// </summary>
    private void SetActiveViewportSize ( RallaLia.Extensibility.N3D.IRect2D size )
    {
      Precondition.ObjectNotNull ( m_ProducerHost, "m_ProeucerHost" );
      Precondition.ObjectNotNull ( m_ProducerHost.Context, "Context" );

      var context = m_ProducerHost.Context;

      // We don't need to handle exceptions here because we want them to propagate
      context.Display.LockDisplay ();

      try
      {
        context.ActiveViewport.Size = size;
      }
      finally
      {
        context.Display.UnlockDisplay ();
      }
    }

    private VideoWriter m_VideoWriter;
    private Renderer m_Renderer;

    private ViewportDataProvider m_ViewportDataProvider;
    private AVISettings m_AVISettings;

    private DateTime m_ExportStartTime;

    private RallaLia.Extensibility.Producer.IProducerHost m_ProducerHost;

    /// <summary>
    /// Shared by all exporter instances for the life of the process; set on the first accepted
    /// options dialog and never cleared.
    /// </summary>
    private static bool s_ExportOccured = false;
  }
}
