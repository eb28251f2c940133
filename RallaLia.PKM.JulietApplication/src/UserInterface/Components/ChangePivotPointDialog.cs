/*
 * Lets the user move a part's pivot point while the scene shows only that part, keeping a pending
 * world-space point that is written to the part only on OK. On load the display is locked, every
 * other visible part is hidden, and a buffer-paint handler is attached that draws an axis marker
 * at the pending point. Three routes change the pending point: a viewport pick, a nudge along the
 * part's axes, and a reset to the part origin. All three pass through SetNewCenterPoint, which
 * checks the point against the part boundary and requests a repaint. When the form closes with
 * UserClosing, it ends picking, shows the hidden parts again, restores the part's visibility and
 * detaches the paint handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.Properties;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
   /// <summary>
   /// Every visualization and handler method asserts m_Context and m_Part, so both must be set by
   /// the public constructor before OnLoad runs.
   /// </summary>
   internal class ChangePivotPointDialog : Form
   {
      // Disallow default constructors
      private ChangePivotPointDialog()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Chains to the private constructor so all controls exist before the arguments are stored
      /// and the button tags are assigned.
      /// </summary>
      public ChangePivotPointDialog( IHierarchyPartNode part, IKnowledgeObjectContext context )
         : this()
      {
         // Both arguments are checked before they are stored, because the pick, nudge and paint
         // handlers read them without further null handling.
         Precondition.ArgumentNotNull( part, "part" );
         Precondition.ArgumentNotNull( context, "context" );

         m_Part = part;
         m_Context = context;

         // Must run after InitializeComponent, because the buttons that receive the tags are
         // created there.
         InitializeDirectionTags();
      }

      #region Windows.Forms overrides
      protected override void Dispose( bool disposing )
      {
         if( disposing && (null != components) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      protected override void OnFormClosing( FormClosingEventArgs args )
      {
         // The scene is restored only when the close reason is UserClosing. Other close reasons
         // leave the other parts hidden and the paint handler attached.
         if( args.CloseReason == CloseReason.UserClosing )
         {
            // Runs even when no pick is active: it sets the cursor back to the default and
            // unregisters the viewport click listener.
            EndMousePick();
            UninitializeVisualization();
         }

         base.OnFormClosing( args );
      }

      /// <summary>
      /// The scene is prepared before base.OnLoad raises the Load event, so Load subscribers
      /// already see the isolated part and its marker.
      /// </summary>
      protected override void OnLoad( EventArgs unused )
      {
         InitilizeVisualization();

         base.OnLoad( unused );
      }
      #endregion

      #region Private functions
      /// <summary>
      /// Each direction button carries its unit vector in Tag, so one shared click handler serves
      /// all six buttons and only scales the vector.
      /// </summary>
      private void InitializeDirectionTags()
      {
         // Unit steps along the part's local axes: X is left and right (red), Y is up and down
         // (green), and Z is in and out (blue). These colors match the buttons' ForeColor.
         MoveLeftButton.Tag = N3DFactory.PrimitivesFactory.CreatePoint3D( -1.0, 0.0, 0.0 );
         MoveRightButton.Tag = N3DFactory.PrimitivesFactory.CreatePoint3D( 1.0, 0.0, 0.0 );
         MoveUpButton.Tag = N3DFactory.PrimitivesFactory.CreatePoint3D( 0.0, 1.0, 0.0 );
         MoveDownButton.Tag = N3DFactory.PrimitivesFactory.CreatePoint3D( 0.0, -1.0, 0.0 );
         MoveInButton.Tag = N3DFactory.PrimitivesFactory.CreatePoint3D( 0.0, 0.0, 1.0 );
         MoveOutButton.Tag = N3DFactory.PrimitivesFactory.CreatePoint3D( 0.0, 0.0, -1.0 );
      }

      #region Visualization related members
      /// <summary>
      /// Lock and unlock are paired through try/finally, so the display is unlocked and invalidated
      /// even if hiding or marker setup fails partway.
      /// </summary>
      private void InitilizeVisualization()
      {
         Invariant.ObjectNotNull( m_Context, "m_Context" );

         // Each method that talks to the display looks up the hub again by the context's key
         // instead of keeping a reference.
         EventHub hub = EventHubController.Instance[ m_Context.EventHubKey ];
         Invariant.ObjectNotNull( hub, "hub" );

         LockDisplay( hub );

         try
         {
            // Hide all parts, keep track of the visibility state of the m_Part
            m_HiddenNodes = m_Context.HierarchyRoot.Collect( NodeCollector.Selector.VisibleNodes & NodeCollector.Selector.PartNodes );
            // The target part is taken out so it is not hidden now or forced visible later. Its
            // own visibility is restored from the saved flag instead.
            m_HiddenNodes.Remove( m_Part );

            // Hide every other visible part.
            m_HiddenNodes.Apply( NodeModifier.Modifier.HideParts );

            // Remember the part's old visibility and make it visible
            m_PartPreviousVisibility = m_Part.Visible;
            m_Part.Visible = true;

            // Creates the marker, seeds the pending pivot and attaches the paint handler, so the
            // first repaint already shows the marker.
            DisplayVisualization();
         }
         finally
         {
            // Invalidation is sent before the unlock, so the repaint that follows reflects the
            // changed visibility.
            InvalidateAll( hub );
            UnlockDisplay( hub );
         }
      }

      /// <summary>
      /// Undoes InitilizeVisualization and needs m_HiddenNodes from it, so it must run only after
      /// OnLoad.
      /// </summary>
      private void UninitializeVisualization()
      {
         Invariant.ObjectNotNull( m_Context, "m_Context" );

         EventHub hub = EventHubController.Instance[ m_Context.EventHubKey ];
         Invariant.ObjectNotNull( hub, "hub" );

         LockDisplay( hub );

         try
         {
            Invariant.ObjectNotNull( m_HiddenNodes, "m_HiddenNodes" );
            // Only parts that were visible at load time are shown again, because the collection
            // was built with VisibleNodes; parts hidden before then stay hidden.
            m_HiddenNodes.Apply( NodeModifier.Modifier.ShowParts );

            Invariant.ObjectNotNull( m_Part, "m_Part" );
            // The target part was removed from m_HiddenNodes, so ShowParts did not touch it, and
            // its own saved flag decides its final visibility.
            m_Part.Visible = m_PartPreviousVisibility;

            ClearVisualization();
         }
         finally
         {
            InvalidateAll( hub );
            UnlockDisplay( hub );
         }
      }

      private void DisplayVisualization()
      {
         Invariant.ObjectNotNull( m_Context, "m_Context" );
         Invariant.ObjectNotNull( m_Part, "m_Part" );

         // A new marker is created on each call; it is painted only through the buffer-paint
         // handler, not added to the scene.
         m_Gizmo = new LocalAxisSetGizmo();
         m_Gizmo.Visible = true;

         // The pending pivot starts at the part's current pivot, so OK without changes writes the
         // same value back.
         m_CenterPoint = m_Part.Part.PivotPoint;

         ( m_Context.PrimaryCanvas as RenderCanvas ).BufferPainting += OnRenderCanvasBufferPainting;
      }

      /// <summary>
      /// Runs on every buffer repaint while attached and recomputes the transforms each time, so
      /// the marker follows camera moves and pivot changes.
      /// </summary>
      private void OnRenderCanvasBufferPainting( object sender, PaintEventArgs args )
      {
         Invariant.ObjectNotNull( m_Context, "m_Context" );
         IRect2D s = m_Context.PrimaryCanvas.ActiveViewport.Size;
         // A zero-size viewport, for example a minimized one, is skipped before it can reach the
         // marker as its screen size.
         if( s.Width <= 0 || s.Height <= 0 )
         {
            return;
         }

         Invariant.ObjectNotNull( m_Gizmo, "m_Gizmo" );
         UpdateTransforms();
         m_Gizmo.Paint( args.Graphics );
      }

      /// <summary>
      /// Marker example: with the part at (10, 0, 0) and a pending pivot of (12, 3, 0), the clone's
      /// translation is cancelled to zero and then set to (12, 3, 0), while the rotation stays that
      /// of the part.
      /// </summary>
      private void UpdateTransforms()
      {
         Invariant.ObjectNotNull( m_Gizmo, "m_Gizmo" );
         Invariant.ObjectNotNull( m_Part, "m_Part" );
         Invariant.ObjectNotNull( m_Context, "m_Context" );

         // The camera comes from PrimaryViewport, while the screen size comes from the canvas's
         // active viewport, the same size that the paint handler checks for zero.
         m_Gizmo.CameraTransform = m_Context.PrimaryViewport.ActiveCamera.Transformation;
         m_Gizmo.ScreenSize = new Size( m_Context.PrimaryCanvas.ActiveViewport.Size.Width,
                                        m_Context.PrimaryCanvas.ActiveViewport.Size.Height );

         // Uses the part's orientation with its translation replaced by the pending pivot, so the
         // axis marker is drawn at the pivot and not at the part origin.
         IMatrix4x4 matrix = m_Part.Part.WorldTransform.Clone();
         // The clone is modified, so the part's own world transform is left untouched.
         matrix.AddTranslation( matrix.Translation.Negate() ); // Local transformation
         matrix.AddTranslation( m_CenterPoint ); // Translation
         m_Gizmo.ObjectTransform = matrix;
      }

      /// <summary>
      /// Removes the same method that DisplayVisualization added; without this, the marker keeps
      /// painting after the dialog closes. Both sites cast with as, so PrimaryCanvas must be a
      /// RenderCanvas.
      /// </summary>
      private void ClearVisualization()
      {
         ( m_Context.PrimaryCanvas as RenderCanvas ).BufferPainting -= OnRenderCanvasBufferPainting;
      }
      #endregion

      #region Convinience functions
      /// <summary>
      /// These helpers raise display events through the hub, keyed by event type; each needs a hub,
      /// which every caller gets from EventHubController with the context's key.
      /// </summary>
      private void LockDisplay( EventHub hub )
      {
         Precondition.ArgumentNotNull( hub, "hub" );
         hub.Events[ typeof( LockDisplay ) ].Invoke( this, null );
      }

      private void UnlockDisplay( EventHub hub )
      {
         Precondition.ArgumentNotNull( hub, "hub" );
         hub.Events[ typeof( UnlockDisplay ) ].Invoke( this, null );
      }

      private void InvalidateAll( EventHub hub )
      {
         Precondition.ArgumentNotNull( hub, "hub" );
         hub.Events[ typeof( InvalidateRegion ) ].Invoke( this, InvalidateRegion.InvalidateAll );
      }

      private void ChangeMouseCursor( Cursor newCursor, EventHub hub )
      {
         Precondition.ArgumentNotNull( newCursor, "newCursor" );
         Precondition.ArgumentNotNull( hub, "hub" );

         hub.Events[ typeof( ChangeMouseCursor ) ].Invoke( 
            this,
            new ChangeMouseCursor.Arguments( new ChangeMouseCursor.Arguments.Values( newCursor ) ) );
      }
      #endregion
      #endregion

      #region Message Handlers
      #region OkButton and CancelButton member
      // Ok button click handler
      private void OnOkButtonClick( object sender, EventArgs unused )
      {
         Invariant.ObjectNotNull( m_Part, "m_Part" );

         // The part's pivot is written only here. Cancel and closing the window discard the
         // pending point.
         m_Part.Part.PivotPoint = m_CenterPoint;

         // Close goes through OnFormClosing, which ends picking and undoes the visualization when
         // the reason is UserClosing.
         Close();
      }

      // Cancel button click handler
      private void OnCancelClicked( object sender, EventArgs unused )
      {
         // Also reached with Escape, because the form's CancelButton is this button; m_CenterPoint
         // is dropped without being written.
         Close();
      }
      #endregion

      #region DirectionButton related members
      // DirectionButton click handler
      private void OnDirectionButtonClicked( object sender, EventArgs unused )
      {
         Invariant.ObjectNotNull( m_Context, "m_Context" );

         // Only Button senders with an IPoint3D tag are expected; the six direction buttons are
         // the only ones wired to this handler.
         Button buttonSender = sender as Button;
         Invariant.ObjectNotNull( buttonSender, "directionButton" );

         IPoint3D tag = buttonSender.Tag as IPoint3D;
         Invariant.ObjectNotNull( tag, "tag" );

         // Scales the button's unit direction by the increment. With the default increment of 5,
         // MoveLeft gives (-5, 0, 0) before rotation.
         IPoint3D translation = N3DFactory.PrimitivesFactory.CreatePoint3D( (double)TranslationUpDown.Value * tag.X,
                                                                            (double)TranslationUpDown.Value * tag.Y,
                                                                            (double)TranslationUpDown.Value * tag.Z );

         // Removing the translation leaves only the part's rotation and any scale. The step then
         // follows the part's own axes in world space and is not shifted by the part's position.
         IMatrix4x4 worldTransform = m_Part.Part.WorldTransform.Clone();
         worldTransform.AddTranslation( worldTransform.Translation.Negate() );
         // The step is added to the pending point, not to the stored pivot, so clicks add up: two
         // MoveRight clicks of 5 on an unrotated, unscaled part move (0, 0, 0) to (10, 0, 0),
         // unless a step would cross the boundary.
         translation = worldTransform.MultiplyPoint( translation );

         IPoint3D newPoint = N3DFactory.PrimitivesFactory.CreatePoint3D( m_CenterPoint.X + translation.X,
                                                                         m_CenterPoint.Y + translation.Y,
                                                                         m_CenterPoint.Z + translation.Z );

         // An increment of 0 gives a zero step, which still passes through the boundary check and
         // the repaint.
         SetNewCenterPoint( newPoint );
      }
      #endregion

      #region ResetButton member
      private void OnResetButtonClicked( object sender, EventArgs unused )
      {
         Invariant.ObjectNotNull( m_Part, "m_Part" );
         Invariant.ObjectNotNull( m_Context, "m_Context" );

         // Moves the pivot to the part's world origin. This point is still checked against the
         // part boundary.
         SetNewCenterPoint( m_Part.Part.WorldTransform.Translation );
      }
      #endregion

      #region Pick button member
      /// <summary>
      /// Strips the picking flags to test whether any other flag is set. The full state is saved
      /// only in that case, so pressing the pick button twice doesn't overwrite the saved state
      /// with the already-reduced picking state. If it was never saved, the field keeps its earlier
      /// value.
      /// </summary>
      private void OnPickPositionButtonClicked( object sender, EventArgs unused )
      {
         Invariant.ObjectNotNull( m_Context, "m_Context" );

         // Turn off picking
         KnowledgeObjectContextState unpickingState = m_Context.CurrentState & ~( KnowledgeObjectContextState.NodePicking |
                                                                                  KnowledgeObjectContextState.Rear );

         // Save the old state, if needed
         if( !unpickingState.Equals( (KnowledgeObjectContextState)0 ) )
         {
            // Example: with NodePicking plus another flag set, the reduced value is nonzero and
            // the full state is saved; on a second press only NodePicking remains, the reduced
            // value is zero, and the first saved state is kept.
            m_LastState = m_Context.CurrentState;
         }

         // Now, clear all other flags
         m_Context.CurrentState = m_Context.CurrentState & ( KnowledgeObjectContextState.NodePicking |
                                                             KnowledgeObjectContextState.Rear );

         BeginMousePick();
      }

      /// <summary>
      /// Switches the cursor to a crosshair and listens for viewport clicks until EndMousePick
      /// runs, either from a left click or from closing the form.
      /// </summary>
      private void BeginMousePick()
      {
         Invariant.ObjectNotNull( m_Context, "m_Context" );

         EventHub hub = EventHubController.Instance[ m_Context.EventHubKey ];
         Invariant.ObjectNotNull( hub, "hub" );

         ChangeMouseCursor( ProducerCursors.Crosshair, hub );
         hub.RegisterAsListenerForEvent( typeof( ViewportClicked ), new ViewportClicked.Delegate( OnViewportClicked ) );
      }

      private void EndMousePick()
      {
         Invariant.ObjectNotNull( m_Context, "m_Context" );

         EventHub hub = EventHubController.Instance[ m_Context.EventHubKey ];
         Invariant.ObjectNotNull( hub, "hub" );

         ChangeMouseCursor( Cursors.Default, hub );
         // A new delegate for the same method and instance compares equal to the registered one
         // under .NET delegate equality.
         hub.UnRegisterAsListenerForEvent( typeof( ViewportClicked ), new ViewportClicked.Delegate( OnViewportClicked ) );
      }

      /// <summary>
      /// Clicks without the left button return early, so picking stays active and the cursor stays
      /// a crosshair.
      /// </summary>
      private void OnViewportClicked( object sender, ViewportClicked.Arguments args )
      {
         // Only deal with left mouse button
         if( ( args.ValueObject.Buttons & MouseButtons.Left ) == 0 )
         {
            return;
         }

         Invariant.ObjectNotNull( m_Context, "m_Context" );

         // Picking ends on the first left click even if the point is later refused by the boundary
         // check.
         EndMousePick();
         // The hit test uses the client and screen coordinates of the click, so it refers to the
         // viewport that was clicked.
         IPickedObject pp = KnowledgeObjectContext.N3DFactory.WorkspaceFactory.CreatePickedObject( args.ValueObject.Context.Client,
                                                                                                   args.ValueObject.ScreenX,
                                                                                                   args.ValueObject.ScreenY );

         IPoint3D point;
         if( pp.PointsToAVoxel() )
         {
            // A hit on a voxel gives a model-space position, which is converted to world space
            // with the hit object's own transform, size and scale.
            point = CoordinateConverter.ModelToWorld( pp.Position,
                                                      pp.VPC.TransformationMatrixLocal,
                                                      pp.VPC.Size,
                                                      pp.VPC.LocalScale );
         }
         else
         {
            // Centers the pixel coordinates on the viewport middle and flips Y, because screen Y
            // grows downward. In an 800x600 viewport, a click at (500, 100) gives (100, 200, 0).
            IPoint3D screenPoint = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D( args.ValueObject.ScreenX - args.ValueObject.Context.ActiveViewport.Size.Width / 2.0,
                                                                              args.ValueObject.Context.ActiveViewport.Size.Height / 2.0 - args.ValueObject.ScreenY,
                                                                              0 );
            // The camera transform turns the centered screen offset into world space. Subtracting
            // the camera location and adding its target moves the result to the target.
            IPoint3D rotateResult = m_Context.ActiveViewport.ActiveCamera.Transformation.MultiplyPoint( screenPoint );
            rotateResult.Subtract( m_Context.ActiveViewport.ActiveCamera.Location );
            point = rotateResult.Add( m_Context.ActiveViewport.ActiveCamera.Target );
         }

         // Restores the state saved when picking began. This happens only after a left click
         // completes a pick.
         m_Context.CurrentState = m_LastState;

         // Set the point.
         SetNewCenterPoint( point );
      }

      /// <summary>
      /// Refuses a point outside the part, keeping the previous pending pivot and leaving the
      /// marker where it was.
      /// </summary>
      private void SetNewCenterPoint( IPoint3D newPoint )
      {
         Precondition.ArgumentNotNull( newPoint, "newPoint" );
         Invariant.ObjectNotNull( m_Context, "m_Context" );

         // Every route (pick, nudge, reset) passes through here. A point outside the part is
         // refused and the previous pending pivot is kept.
         if( false == m_Part.Part.IsWithinPartBoundary( newPoint ) )
         {
            MessageBox.Show( "The pivot point cannot be set outside of the target part's boundary.",
                             System.Windows.Forms.Application.ProductName,
                             MessageBoxButtons.OK, MessageBoxIcon.Stop );
            return;
         }

         // Save the new center point.
         m_CenterPoint = newPoint;

         // The repaint makes the paint handler draw the marker at the new pending point.
         EventHub hub = EventHubController.Instance[ m_Context.EventHubKey ];
         Invariant.ObjectNotNull( hub, "hub" );
         InvalidateAll( hub );
      }
      #endregion
      #endregion

      #region Windows Form Designer generated code
      /// <summary>
      /// Designer-built layout: all six direction buttons share OnDirectionButtonClicked, the
      /// increment box allows 0 to 10000 with one decimal place and starts at 5, and the pick
      /// button is a local reachable only through the first group box.
      /// </summary>
      private void InitializeComponent()
      {
         System.Windows.Forms.Button pickPositionButton;
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ChangePivotPointDialog ) );
         this.groupBox2 = new System.Windows.Forms.GroupBox();
         this.PositionLabel = new System.Windows.Forms.Label();
         this.groupBox1 = new System.Windows.Forms.GroupBox();
         this.ResetButton = new System.Windows.Forms.Button();
         this.TranslationUpDown = new System.Windows.Forms.NumericUpDown();
         this.TranslationIncrementLabel = new System.Windows.Forms.Label();
         this.MoveDownButton = new System.Windows.Forms.Button();
         this.MoveLeftButton = new System.Windows.Forms.Button();
         this.MoveUpButton = new System.Windows.Forms.Button();
         this.MoveOutButton = new System.Windows.Forms.Button();
         this.MoveRightButton = new System.Windows.Forms.Button();
         this.FineTuneLabel = new System.Windows.Forms.Label();
         this.TranslationPanel = new System.Windows.Forms.Panel();
         this.MoveInButton = new System.Windows.Forms.Button();
         this.OkButton = new System.Windows.Forms.Button();
         this.CancelChangeButton = new System.Windows.Forms.Button();
         pickPositionButton = new System.Windows.Forms.Button();
         this.groupBox2.SuspendLayout();
         this.groupBox1.SuspendLayout();
         ( (System.ComponentModel.ISupportInitialize)( this.TranslationUpDown ) ).BeginInit();
         this.TranslationPanel.SuspendLayout();
         this.SuspendLayout();
         // 
         // pickPositionButton
         // 
         pickPositionButton.BackgroundImage = Properties.Resources.PointPicker;
         pickPositionButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
         pickPositionButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         pickPositionButton.Location = new System.Drawing.Point( 196, 19 );
         pickPositionButton.Name = "PickPositionButton";
         pickPositionButton.Size = new System.Drawing.Size( 35, 26 );
         pickPositionButton.TabIndex = 9;
         pickPositionButton.UseVisualStyleBackColor = true;
         pickPositionButton.Click += new System.EventHandler( this.OnPickPositionButtonClicked );
         // 
         // groupBox2
         // 
         this.groupBox2.Controls.Add( pickPositionButton );
         this.groupBox2.Controls.Add( this.PositionLabel );
         this.groupBox2.Location = new System.Drawing.Point( 7, 7 );
         this.groupBox2.Name = "groupBox2";
         this.groupBox2.Size = new System.Drawing.Size( 237, 72 );
         this.groupBox2.TabIndex = 17;
         this.groupBox2.TabStop = false;
         this.groupBox2.Text = "Select a point";
         // 
         // PositionLabel
         // 
         this.PositionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.PositionLabel.Location = new System.Drawing.Point( 13, 16 );
         this.PositionLabel.Name = "PositionLabel";
         this.PositionLabel.Size = new System.Drawing.Size( 184, 48 );
         this.PositionLabel.TabIndex = 8;
         this.PositionLabel.Text = "You can change the part pivot point by clicking the button and then selecting a point in the workspace.";
         // 
         // groupBox1
         // 
         this.groupBox1.Controls.Add( this.ResetButton );
         this.groupBox1.Controls.Add( this.TranslationUpDown );
         this.groupBox1.Controls.Add( this.TranslationIncrementLabel );
         this.groupBox1.Controls.Add( this.MoveDownButton );
         this.groupBox1.Controls.Add( this.MoveLeftButton );
         this.groupBox1.Controls.Add( this.MoveUpButton );
         this.groupBox1.Controls.Add( this.MoveOutButton );
         this.groupBox1.Controls.Add( this.MoveRightButton );
         this.groupBox1.Controls.Add( this.FineTuneLabel );
         this.groupBox1.Controls.Add( this.TranslationPanel );
         this.groupBox1.Location = new System.Drawing.Point( 7, 85 );
         this.groupBox1.Name = "groupBox1";
         this.groupBox1.Size = new System.Drawing.Size( 237, 198 );
         this.groupBox1.TabIndex = 18;
         this.groupBox1.TabStop = false;
         this.groupBox1.Text = "Incremental adjustment";
         // 
         // ResetButton
         // 
         this.ResetButton.Location = new System.Drawing.Point( 143, 108 );
         this.ResetButton.Name = "ResetButton";
         this.ResetButton.Size = new System.Drawing.Size( 81, 36 );
         this.ResetButton.TabIndex = 20;
         this.ResetButton.Text = "Reset to Part Location";
         this.ResetButton.UseVisualStyleBackColor = true;
         this.ResetButton.Click += new System.EventHandler( this.OnResetButtonClicked );
         // 
         // TranslationUpDown
         // 
         this.TranslationUpDown.DecimalPlaces = 1;
         this.TranslationUpDown.Location = new System.Drawing.Point( 143, 81 );
         this.TranslationUpDown.Maximum = new decimal( new int[] { 10000, 0, 0, 0 } );
         this.TranslationUpDown.Name = "TranslationUpDown";
         this.TranslationUpDown.Size = new System.Drawing.Size( 81, 20 );
         this.TranslationUpDown.TabIndex = 19;
         this.TranslationUpDown.Value = new decimal( new int[] { 5, 0, 0, 0 } );
         // 
         // TranslationIncrementLabel
         // 
         this.TranslationIncrementLabel.AutoSize = true;
         this.TranslationIncrementLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.TranslationIncrementLabel.Location = new System.Drawing.Point( 140, 65 );
         this.TranslationIncrementLabel.Name = "TranslationIncrementLabel";
         this.TranslationIncrementLabel.Size = new System.Drawing.Size( 57, 13 );
         this.TranslationIncrementLabel.TabIndex = 18;
         this.TranslationIncrementLabel.Text = "Increment:";
         // 
         // MoveDownButton
         // 
         this.MoveDownButton.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "MoveDownButton.BackgroundImage" ) ) );
         this.MoveDownButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
         this.MoveDownButton.ForeColor = System.Drawing.Color.Lime;
         this.MoveDownButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.MoveDownButton.Location = new System.Drawing.Point( 60, 157 );
         this.MoveDownButton.Name = "MoveDownButton";
         this.MoveDownButton.Size = new System.Drawing.Size( 23, 23 );
         this.MoveDownButton.TabIndex = 17;
         this.MoveDownButton.UseVisualStyleBackColor = true;
         this.MoveDownButton.Click += new System.EventHandler( this.OnDirectionButtonClicked );
         // 
         // MoveLeftButton
         // 
         this.MoveLeftButton.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "MoveLeftButton.BackgroundImage" ) ) );
         this.MoveLeftButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
         this.MoveLeftButton.ForeColor = System.Drawing.Color.Red;
         this.MoveLeftButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.MoveLeftButton.Location = new System.Drawing.Point( 21, 121 );
         this.MoveLeftButton.Name = "MoveLeftButton";
         this.MoveLeftButton.Size = new System.Drawing.Size( 23, 23 );
         this.MoveLeftButton.TabIndex = 16;
         this.MoveLeftButton.UseVisualStyleBackColor = true;
         this.MoveLeftButton.Click += new System.EventHandler( this.OnDirectionButtonClicked );
         // 
         // MoveUpButton
         // 
         this.MoveUpButton.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "MoveUpButton.BackgroundImage" ) ) );
         this.MoveUpButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
         this.MoveUpButton.ForeColor = System.Drawing.Color.Lime;
         this.MoveUpButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.MoveUpButton.Location = new System.Drawing.Point( 60, 63 );
         this.MoveUpButton.Name = "MoveUpButton";
         this.MoveUpButton.Size = new System.Drawing.Size( 23, 23 );
         this.MoveUpButton.TabIndex = 14;
         this.MoveUpButton.UseVisualStyleBackColor = true;
         this.MoveUpButton.Click += new System.EventHandler( this.OnDirectionButtonClicked );
         // 
         // MoveOutButton
         // 
         this.MoveOutButton.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "MoveOutButton.BackgroundImage" ) ) );
         this.MoveOutButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
         this.MoveOutButton.ForeColor = System.Drawing.Color.Blue;
         this.MoveOutButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.MoveOutButton.Location = new System.Drawing.Point( 14, 165 );
         this.MoveOutButton.Name = "MoveOutButton";
         this.MoveOutButton.Size = new System.Drawing.Size( 23, 23 );
         this.MoveOutButton.TabIndex = 13;
         this.MoveOutButton.UseVisualStyleBackColor = true;
         this.MoveOutButton.Click += new System.EventHandler( this.OnDirectionButtonClicked );
         // 
         // MoveRightButton
         // 
         this.MoveRightButton.BackColor = System.Drawing.SystemColors.Control;
         this.MoveRightButton.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "MoveRightButton.BackgroundImage" ) ) );
         this.MoveRightButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
         this.MoveRightButton.FlatAppearance.BorderColor = System.Drawing.Color.Red;
         this.MoveRightButton.ForeColor = System.Drawing.Color.Red;
         this.MoveRightButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.MoveRightButton.Location = new System.Drawing.Point( 112, 120 );
         this.MoveRightButton.Name = "MoveRightButton";
         this.MoveRightButton.Size = new System.Drawing.Size( 23, 23 );
         this.MoveRightButton.TabIndex = 15;
         this.MoveRightButton.UseVisualStyleBackColor = false;
         this.MoveRightButton.Click += new System.EventHandler( this.OnDirectionButtonClicked );
         // 
         // FineTuneLabel
         // 
         this.FineTuneLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.FineTuneLabel.Location = new System.Drawing.Point( 13, 16 );
         this.FineTuneLabel.Name = "FineTuneLabel";
         this.FineTuneLabel.Size = new System.Drawing.Size( 220, 44 );
         this.FineTuneLabel.TabIndex = 11;
         this.FineTuneLabel.Text = "You can move the part pivot point incrementally by clicking the buttons below:";
         // 
         // TranslationPanel
         // 
         this.TranslationPanel.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "TranslationPanel.BackgroundImage" ) ) );
         this.TranslationPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
         this.TranslationPanel.Controls.Add( this.MoveInButton );
         this.TranslationPanel.Location = new System.Drawing.Point( 33, 86 );
         this.TranslationPanel.Name = "TranslationPanel";
         this.TranslationPanel.Size = new System.Drawing.Size( 80, 80 );
         this.TranslationPanel.TabIndex = 12;
         // 
         // MoveInButton
         // 
         this.MoveInButton.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "MoveInButton.BackgroundImage" ) ) );
         this.MoveInButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
         this.MoveInButton.ForeColor = System.Drawing.Color.Blue;
         this.MoveInButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
         this.MoveInButton.Location = new System.Drawing.Point( 56, 4 );
         this.MoveInButton.Name = "MoveInButton";
         this.MoveInButton.Size = new System.Drawing.Size( 23, 23 );
         this.MoveInButton.TabIndex = 4;
         this.MoveInButton.UseVisualStyleBackColor = true;
         this.MoveInButton.Click += new System.EventHandler( this.OnDirectionButtonClicked );
         // 
         // OkButton
         // 
         this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.OkButton.Location = new System.Drawing.Point( 48, 291 );
         this.OkButton.Name = "OkButton";
         this.OkButton.Size = new System.Drawing.Size( 75, 23 );
         this.OkButton.TabIndex = 19;
         this.OkButton.Text = "OK";
         this.OkButton.UseVisualStyleBackColor = true;
         this.OkButton.Click += new System.EventHandler( this.OnOkButtonClick );
         // 
         // CancelChangeButton
         // 
         this.CancelChangeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.CancelChangeButton.Location = new System.Drawing.Point( 129, 291 );
         this.CancelChangeButton.Name = "CancelChangeButton";
         this.CancelChangeButton.Size = new System.Drawing.Size( 75, 23 );
         this.CancelChangeButton.TabIndex = 20;
         this.CancelChangeButton.Text = "Cancel";
         this.CancelChangeButton.UseVisualStyleBackColor = true;
         this.CancelChangeButton.Click += new System.EventHandler( this.OnCancelClicked );
         // 
         // ChangePivotPointDialog
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.CancelChangeButton;
         this.ClientSize = new System.Drawing.Size( 252, 324 );
         this.Controls.Add( this.CancelChangeButton );
         this.Controls.Add( this.OkButton );
         this.Controls.Add( this.groupBox1 );
         this.Controls.Add( this.groupBox2 );
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "ChangePivotPointDialog";
         this.ShowInTaskbar = false;
         this.Text = "Change Part Pivot Point";
         this.groupBox2.ResumeLayout( false );
         this.groupBox1.ResumeLayout( false );
         this.groupBox1.PerformLayout();
         ( (System.ComponentModel.ISupportInitialize)( this.TranslationUpDown ) ).EndInit();
         this.TranslationPanel.ResumeLayout( false );
         this.ResumeLayout( false );
      }
      #endregion

      #region Private members
      /// <summary>
      /// Set once in the constructor; its Part supplies the world transform, the boundary test and
      /// the pivot that OK writes.
      /// </summary>
      private IHierarchyPartNode m_Part;
      private IKnowledgeObjectContext m_Context;
      /// <summary>
      /// The parts hidden on load, without the target part; they are shown again on a user close.
      /// </summary>
      private IHierarchyNodeCollection m_HiddenNodes;
      /// <summary>
      /// Visibility of the target part before load; it is restored on close because the target is
      /// not in m_HiddenNodes.
      /// </summary>
      private bool m_PartPreviousVisibility;
      /// <summary>
      /// Context state from before picking; it keeps its earlier value until a pick press saves a
      /// state that is more than the picking flags.
      /// </summary>
      private KnowledgeObjectContextState m_LastState;
      /// <summary>
      /// Marker created in DisplayVisualization; its camera, screen size and object transforms are
      /// refreshed on every buffer paint.
      /// </summary>
      private LocalAxisSetGizmo m_Gizmo;
      /// <summary>
      /// Pending pivot in world coordinates. It is applied to the part only on OK.
      /// </summary>
      private IPoint3D m_CenterPoint;

      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.GroupBox groupBox2;
      private System.Windows.Forms.Label PositionLabel;
      private System.Windows.Forms.GroupBox groupBox1;
      private System.Windows.Forms.Label FineTuneLabel;
      private System.Windows.Forms.Button MoveDownButton;
      private System.Windows.Forms.Button MoveLeftButton;
      private System.Windows.Forms.Button MoveUpButton;
      private System.Windows.Forms.Button MoveOutButton;
      private System.Windows.Forms.Panel TranslationPanel;
      private System.Windows.Forms.Button MoveInButton;
      private System.Windows.Forms.Button MoveRightButton;
      private System.Windows.Forms.Button OkButton;
      private System.Windows.Forms.Button CancelChangeButton;
      private System.Windows.Forms.Button ResetButton;
      /// <summary>
      /// Its decimal value is cast to double on each nudge and multiplies the button's unit vector.
      /// </summary>
      private System.Windows.Forms.NumericUpDown TranslationUpDown;
      private System.Windows.Forms.Label TranslationIncrementLabel;
      #endregion
   }
}
