namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.N3D;
	using RallaLia.PKM.Framework.Events;
	using RallaLia.PKM.Framework.ObjectManagement;
	using RallaLia.PKM.Framework.Utility;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.JulietApplication.Properties;

	using Utility = RallaLia.PKM.JulietApplication.UserInterface.Utility;
	using UtilityConstraints = RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
	using UtilityCursors = RallaLia.PKM.JulietApplication.UserInterface.Utility.ProducerCursors;

	internal class FineTunePalette : Form
	{
        protected RallaLia.PKM.JulietApplication.UserInterface.Utility.EventRegistrationManager m_EventRegistrationManager;
        #region Data Members
        // The state of the context when the fine tune dialog is invoked.
        private RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState m_LastState;

        //Utility instance to manipulate constraints
        private RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints.ConstraintUtility m_ConstraintUtility;

        //Utility instance to fire the event
        private RallaLia.PKM.JulietApplication.UserInterface.Utility.EventFiringManager m_EventFiringManager;

        //Old orientation
        private IPoint3D m_OldOrientation;

        //Old position
        private IPoint3D m_OldPosition;

        //the parent form for this form being modal to
        private Form m_ModalParent;


		#endregion

		#region Class Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of the FineTunePalette class.
		/// </summary>
		public FineTunePalette(RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints.ConstraintUtility constraintUtility, RallaLia.PKM.JulietApplication.UserInterface.Utility.EventFiringManager eventFiringManager, RallaLia.PKM.JulietApplication.UserInterface.Utility.EventRegistrationManager eventRegistrationManager)
        {
            Precondition.ObjectNotNull(constraintUtility, "constraint utility");
            Precondition.ObjectNotNull(eventFiringManager, "event firing manager");
            Precondition.ObjectNotNull(eventRegistrationManager, "event registering manager");

            InitializeComponent();

            m_ConstraintUtility = constraintUtility;
            m_EventFiringManager = eventFiringManager;
            m_EventRegistrationManager = eventRegistrationManager;

            m_OldOrientation = constraintUtility.Constraint.Orientation;
            m_OldPosition = constraintUtility.Constraint.Position;
		}

		#endregion

        #region Additional Interface
        public void ShowModalForParent(Form parent)
        {
            Precondition.ArgumentNotNull( parent, "parent" );
            Precondition.Check(m_ModalParent == null, "The window is currently modal to another parent. Close the current window first.");
            m_ModalParent = parent;
            Show(parent);
            EnableWindow(new HandleRef(parent, parent.Handle).Handle, false);
        }
        #endregion

        #region Helper Method

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (m_EventRegistrationManager.IsRegistered(typeof(ViewportClicked), new ViewportClicked.Delegate(OnViewportClicked)))
            {
                m_ConstraintUtility.Context.CurrentState = m_LastState;
                StopListenForViewportClick();
            }
            if (m_ModalParent != null)
            {
                EnableWindow(new HandleRef(m_ModalParent, m_ModalParent.Handle).Handle, true);
                m_ModalParent = null;
            }
        }

        #region buttion events handlers
        private void OnXMovementLeftButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.TranslateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(-Convert.ToDouble(TranslationUpDown.Value), 0.0, 0.0));
        }

        private void OnXMovementRightButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.TranslateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(Convert.ToDouble(TranslationUpDown.Value), 0.0, 0.0));
        }

        private void OnYMovementTopButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.TranslateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, Convert.ToDouble(TranslationUpDown.Value), 0.0));
        }

        private void OnYMovementDownButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.TranslateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, -Convert.ToDouble(TranslationUpDown.Value), 0.0));
        }

        private void OnZMovementNearButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.TranslateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 0.0, Convert.ToDouble(TranslationUpDown.Value)));
        }

        private void OnZMovementFarButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.TranslateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 0.0, -Convert.ToDouble(TranslationUpDown.Value)));
        }

        private void OnZRotationCWButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.RotateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 0.0, 1.0), Convert.ToDouble(RotationUpDown.Value));
        }

        private void OnZRotationCCWButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.RotateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 0.0, 1.0), -Convert.ToDouble(RotationUpDown.Value));
        }

        private void OnXRotationCCWButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.RotateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 1.0, 0.0), -Convert.ToDouble(RotationUpDown.Value));
        }

        private void OnXRotationCWButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.RotateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 1.0, 0.0), Convert.ToDouble(RotationUpDown.Value));
        }

        private void OnYRotationCCWButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.RotateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(1.0, 0.0, 0.0), Convert.ToDouble(RotationUpDown.Value));
        }

        private void OnYRotationCWButtonClick(object sender, EventArgs unused)
        {
            m_ConstraintUtility.RotateConstraint(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(1.0, 0.0, 0.0), -Convert.ToDouble(RotationUpDown.Value));
        }

        private void OnPickPositionButtonClick(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_EventFiringManager, "m_EventFiringManager");
            Invariant.ObjectNotNull(m_ConstraintUtility.Context, "m_Context");

            KnowledgeObjectContextState state = m_ConstraintUtility.Context.CurrentState
                & ~(KnowledgeObjectContextState.KOC_CURRENT_SIZE_SELECT |
                    KnowledgeObjectContextState.KOC_CURRENT_VOXEL_SELECT);

            if ( ! state.Equals(KnowledgeObjectContextState.None) )
            {
                m_LastState = m_ConstraintUtility.Context.CurrentState;
            }

            m_ConstraintUtility.Context.CurrentState = m_ConstraintUtility.Context.CurrentState
                & (KnowledgeObjectContextState.KOC_CURRENT_SIZE_SELECT |
                    KnowledgeObjectContextState.KOC_CURRENT_VOXEL_SELECT);

            m_EventFiringManager.ChangeMouseCursor(UtilityCursors.Crosshair);

            ListenForViewportClick();
        }

        private void ListenForViewportClick()
        {
            if (!m_EventRegistrationManager.IsRegistered(typeof(ViewportClicked), new ViewportClicked.Delegate(OnViewportClicked)))
            {
                m_EventRegistrationManager.ViewportClicked += new ViewportClicked.Delegate(OnViewportClicked);
            }
        }

        private void StopListenForViewportClick()
        {
            m_EventFiringManager.ChangeMouseCursor(System.Windows.Forms.Cursors.Default);

            if (m_EventRegistrationManager.IsRegistered(typeof(ViewportClicked), new ViewportClicked.Delegate(OnViewportClicked)))
            {
                m_EventRegistrationManager.ViewportClicked -= new ViewportClicked.Delegate(OnViewportClicked);
            }
        }

        private void OnViewportClicked(object sender, ViewportClicked.Arguments args)
        {
            Invariant.ObjectNotNull(m_ConstraintUtility.Context, "m_Context");

            StopListenForViewportClick();

            IPickedObject pickedObject = KnowledgeObjectContext.N3DFactory.WorkspaceFactory.CreatePickedObject(args.ValueObject.Context.Client, args.ValueObject.ScreenX, args.ValueObject.ScreenY);

            IPoint3D point;
            if (pickedObject.PointsToAVoxel())
            {
                point = CoordinateConverter.ModelToWorld(pickedObject.Position, pickedObject.VPC.TransformationMatrixLocal, pickedObject.VPC.Size, pickedObject.VPC.LocalScale);
            }
            else
            {

                // This is the screen position converted to the model coordinate of the camera
                IPoint3D cameraCoordinate = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(
                    args.ValueObject.ScreenX - args.ValueObject.Context.ActiveViewport.Size.Width / 2.0,
                    args.ValueObject.Context.ActiveViewport.Size.Height / 2.0 - args.ValueObject.ScreenY,
                    0.0);

                // Convert that to the world coordinates
                IPoint3D modelCoordinate = m_ConstraintUtility.Context.ActiveViewport.ActiveCamera.Transformation.MultiplyPoint(cameraCoordinate);
                modelCoordinate.Subtract(m_ConstraintUtility.Context.ActiveViewport.ActiveCamera.Location);
                point = modelCoordinate.Add(m_ConstraintUtility.Context.ActiveViewport.ActiveCamera.Target);
            }

            // Restore the prior state...
            m_ConstraintUtility.Context.CurrentState = m_LastState;

            m_EventFiringManager.LockDisplay();

            m_ConstraintUtility.Constraint.Position = point;

            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
            m_EventFiringManager.UnlockDisplay();
        }
        #endregion

        #region buttions dialog results handlers
        private void OnCancelButtonClick(object sender, System.EventArgs e)
        {
            m_ConstraintUtility.Constraint.Position = m_OldPosition;
            m_ConstraintUtility.Constraint.Orientation = m_OldOrientation;
            Close();
        }

        private void OnOKButtonClick(object sender, System.EventArgs e)
        {
            // Just close
            Close();
        }
        #endregion

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private IContainer components;
        private GroupBox TranslationGroupBox;
        private Button MoveUpButton;
        private NumericUpDown TranslationUpDown;
        private Label TranslationIncrementLabel;
        private Button MoveOutButton;
        private Button MoveInButton;
        private Panel TranslationPanel;
        private Button MoveLeftButton;
        private Button MoveDownButton;
        private Button MoveRightButton;
        private GroupBox RotationGroupBox;
        private NumericUpDown RotationUpDown;
        private Panel RotationPanel;
        private Button RotateCounterClockwiseButton;
        private Button RotateLeftButton;
        private Button RotateRightButton;
        private Button RotateDownButton;
        private Button RotateUpButton;
        private Button RotateClockwiseButton;
        private Label RotationIncrementLabel;
        private Label FineTuneLabel;
        private Label PositionLabel;
        private Button OKButton;
        private Button CancelFineTuneButton;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private ToolTip ButtonTooltip;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( FineTunePalette ) );
            this.TranslationGroupBox = new System.Windows.Forms.GroupBox();
            this.TranslationUpDown = new System.Windows.Forms.NumericUpDown();
            this.TranslationIncrementLabel = new System.Windows.Forms.Label();
            this.RotationGroupBox = new System.Windows.Forms.GroupBox();
            this.RotationUpDown = new System.Windows.Forms.NumericUpDown();
            this.RotationIncrementLabel = new System.Windows.Forms.Label();
            this.FineTuneLabel = new System.Windows.Forms.Label();
            this.PositionLabel = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelFineTuneButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ButtonTooltip = new System.Windows.Forms.ToolTip( this.components );
            this.MoveDownButton = new System.Windows.Forms.Button();
            this.MoveLeftButton = new System.Windows.Forms.Button();
            this.MoveUpButton = new System.Windows.Forms.Button();
            this.MoveOutButton = new System.Windows.Forms.Button();
            this.MoveRightButton = new System.Windows.Forms.Button();
            this.TranslationPanel = new System.Windows.Forms.Panel();
            this.MoveInButton = new System.Windows.Forms.Button();
            this.RotationPanel = new System.Windows.Forms.Panel();
            this.RotateCounterClockwiseButton = new System.Windows.Forms.Button();
            this.RotateLeftButton = new System.Windows.Forms.Button();
            this.RotateRightButton = new System.Windows.Forms.Button();
            this.RotateDownButton = new System.Windows.Forms.Button();
            this.RotateUpButton = new System.Windows.Forms.Button();
            this.RotateClockwiseButton = new System.Windows.Forms.Button();
            System.Windows.Forms.Button PickPositionButton = new System.Windows.Forms.Button();
            this.TranslationGroupBox.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.TranslationUpDown ) ).BeginInit();
            this.RotationGroupBox.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.RotationUpDown ) ).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.TranslationPanel.SuspendLayout();
            this.RotationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TranslationGroupBox
            // 
            resources.ApplyResources( this.TranslationGroupBox, "TranslationGroupBox" );
            this.TranslationGroupBox.Controls.Add( this.MoveDownButton );
            this.TranslationGroupBox.Controls.Add( this.MoveLeftButton );
            this.TranslationGroupBox.Controls.Add( this.MoveUpButton );
            this.TranslationGroupBox.Controls.Add( this.TranslationUpDown );
            this.TranslationGroupBox.Controls.Add( this.TranslationIncrementLabel );
            this.TranslationGroupBox.Controls.Add( this.MoveOutButton );
            this.TranslationGroupBox.Controls.Add( this.MoveRightButton );
            this.TranslationGroupBox.Controls.Add( this.TranslationPanel );
            this.TranslationGroupBox.Name = "TranslationGroupBox";
            this.TranslationGroupBox.TabStop = false;
            // 
            // TranslationUpDown
            // 
            this.TranslationUpDown.DecimalPlaces = 1;
            resources.ApplyResources( this.TranslationUpDown, "TranslationUpDown" );
            this.TranslationUpDown.Name = "TranslationUpDown";
            this.TranslationUpDown.Value = new decimal( new int[] {
            5,
            0,
            0,
            0} );
            // 
            // TranslationIncrementLabel
            // 
            resources.ApplyResources( this.TranslationIncrementLabel, "TranslationIncrementLabel" );
            this.TranslationIncrementLabel.Name = "TranslationIncrementLabel";
            // 
            // RotationGroupBox
            // 
            this.RotationGroupBox.Controls.Add( this.RotationUpDown );
            this.RotationGroupBox.Controls.Add( this.RotationIncrementLabel );
            this.RotationGroupBox.Controls.Add( this.RotationPanel );
            resources.ApplyResources( this.RotationGroupBox, "RotationGroupBox" );
            this.RotationGroupBox.Name = "RotationGroupBox";
            this.RotationGroupBox.TabStop = false;
            // 
            // RotationUpDown
            // 
            this.RotationUpDown.DecimalPlaces = 1;
            resources.ApplyResources( this.RotationUpDown, "RotationUpDown" );
            this.RotationUpDown.Name = "RotationUpDown";
            this.RotationUpDown.Value = new decimal( new int[] {
            5,
            0,
            0,
            0} );
            // 
            // RotationIncrementLabel
            // 
            resources.ApplyResources( this.RotationIncrementLabel, "RotationIncrementLabel" );
            this.RotationIncrementLabel.Name = "RotationIncrementLabel";
            // 
            // FineTuneLabel
            // 
            resources.ApplyResources( this.FineTuneLabel, "FineTuneLabel" );
            this.FineTuneLabel.Name = "FineTuneLabel";
            // 
            // PositionLabel
            // 
            resources.ApplyResources( this.PositionLabel, "PositionLabel" );
            this.PositionLabel.Name = "PositionLabel";
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources( this.OKButton, "OKButton" );
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler( this.OnOKButtonClick );
            // 
            // CancelFineTuneButton
            // 
            this.CancelFineTuneButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources( this.CancelFineTuneButton, "CancelFineTuneButton" );
            this.CancelFineTuneButton.Name = "CancelFineTuneButton";
            this.CancelFineTuneButton.UseVisualStyleBackColor = true;
            this.CancelFineTuneButton.Click += new System.EventHandler( this.OnCancelButtonClick );
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add( this.TranslationGroupBox );
            this.groupBox1.Controls.Add( this.RotationGroupBox );
            this.groupBox1.Controls.Add( this.FineTuneLabel );
            resources.ApplyResources( this.groupBox1, "groupBox1" );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add( PickPositionButton );
            this.groupBox2.Controls.Add( this.PositionLabel );
            resources.ApplyResources( this.groupBox2, "groupBox2" );
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // PickPositionButton
            // 
            PickPositionButton.BackgroundImage = Resources.PointPicker;
            resources.ApplyResources( PickPositionButton, "PickPositionButton" );
            PickPositionButton.Name = "PickPositionButton";
            this.ButtonTooltip.SetToolTip( PickPositionButton, resources.GetString( "PickPositionButton.ToolTip" ) );
            PickPositionButton.UseVisualStyleBackColor = true;
            PickPositionButton.Click += new System.EventHandler( this.OnPickPositionButtonClick );
            // 
            // MoveDownButton
            // 
            resources.ApplyResources( this.MoveDownButton, "MoveDownButton" );
            this.MoveDownButton.ForeColor = System.Drawing.Color.Lime;
            this.MoveDownButton.Name = "MoveDownButton";
            this.MoveDownButton.UseVisualStyleBackColor = true;
            this.MoveDownButton.Click += new System.EventHandler( this.OnYMovementDownButtonClick );
            // 
            // MoveLeftButton
            // 
            resources.ApplyResources( this.MoveLeftButton, "MoveLeftButton" );
            this.MoveLeftButton.ForeColor = System.Drawing.Color.Red;
            this.MoveLeftButton.Name = "MoveLeftButton";
            this.MoveLeftButton.UseVisualStyleBackColor = true;
            this.MoveLeftButton.Click += new System.EventHandler( this.OnXMovementLeftButtonClick );
            // 
            // MoveUpButton
            // 
            resources.ApplyResources( this.MoveUpButton, "MoveUpButton" );
            this.MoveUpButton.ForeColor = System.Drawing.Color.Lime;
            this.MoveUpButton.Name = "MoveUpButton";
            this.MoveUpButton.UseVisualStyleBackColor = true;
            this.MoveUpButton.Click += new System.EventHandler( this.OnYMovementTopButtonClick );
            // 
            // MoveOutButton
            // 
            resources.ApplyResources( this.MoveOutButton, "MoveOutButton" );
            this.MoveOutButton.ForeColor = System.Drawing.Color.Blue;
            this.MoveOutButton.Name = "MoveOutButton";
            this.MoveOutButton.UseVisualStyleBackColor = true;
            this.MoveOutButton.Click += new System.EventHandler( this.OnZMovementFarButtonClick );
            // 
            // MoveRightButton
            // 
            this.MoveRightButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources( this.MoveRightButton, "MoveRightButton" );
            this.MoveRightButton.FlatAppearance.BorderColor = System.Drawing.Color.Red;
            this.MoveRightButton.ForeColor = System.Drawing.Color.Red;
            this.MoveRightButton.Name = "MoveRightButton";
            this.MoveRightButton.UseVisualStyleBackColor = false;
            this.MoveRightButton.Click += new System.EventHandler( this.OnXMovementRightButtonClick );
            // 
            // TranslationPanel
            // 
            resources.ApplyResources( this.TranslationPanel, "TranslationPanel" );
            this.TranslationPanel.Controls.Add( this.MoveInButton );
            this.TranslationPanel.Name = "TranslationPanel";
            // 
            // MoveInButton
            // 
            resources.ApplyResources( this.MoveInButton, "MoveInButton" );
            this.MoveInButton.ForeColor = System.Drawing.Color.Blue;
            this.MoveInButton.Name = "MoveInButton";
            this.MoveInButton.UseVisualStyleBackColor = true;
            this.MoveInButton.Click += new System.EventHandler( this.OnZMovementNearButtonClick );
            // 
            // RotationPanel
            // 
            resources.ApplyResources( this.RotationPanel, "RotationPanel" );
            this.RotationPanel.Controls.Add( this.RotateCounterClockwiseButton );
            this.RotationPanel.Controls.Add( this.RotateLeftButton );
            this.RotationPanel.Controls.Add( this.RotateRightButton );
            this.RotationPanel.Controls.Add( this.RotateDownButton );
            this.RotationPanel.Controls.Add( this.RotateUpButton );
            this.RotationPanel.Controls.Add( this.RotateClockwiseButton );
            this.RotationPanel.Name = "RotationPanel";
            // 
            // RotateCounterClockwiseButton
            // 
            resources.ApplyResources( this.RotateCounterClockwiseButton, "RotateCounterClockwiseButton" );
            this.RotateCounterClockwiseButton.Name = "RotateCounterClockwiseButton";
            this.RotateCounterClockwiseButton.UseVisualStyleBackColor = true;
            this.RotateCounterClockwiseButton.Click += new System.EventHandler( this.OnZRotationCCWButtonClick );
            // 
            // RotateLeftButton
            // 
            resources.ApplyResources( this.RotateLeftButton, "RotateLeftButton" );
            this.RotateLeftButton.ForeColor = System.Drawing.Color.Red;
            this.RotateLeftButton.Name = "RotateLeftButton";
            this.RotateLeftButton.UseVisualStyleBackColor = true;
            this.RotateLeftButton.Click += new System.EventHandler( this.OnYRotationCCWButtonClick );
            // 
            // RotateRightButton
            // 
            resources.ApplyResources( this.RotateRightButton, "RotateRightButton" );
            this.RotateRightButton.ForeColor = System.Drawing.Color.Red;
            this.RotateRightButton.Name = "RotateRightButton";
            this.RotateRightButton.UseVisualStyleBackColor = true;
            this.RotateRightButton.Click += new System.EventHandler( this.OnYRotationCWButtonClick );
            // 
            // RotateDownButton
            // 
            resources.ApplyResources( this.RotateDownButton, "RotateDownButton" );
            this.RotateDownButton.ForeColor = System.Drawing.Color.Lime;
            this.RotateDownButton.Name = "RotateDownButton";
            this.RotateDownButton.UseVisualStyleBackColor = true;
            this.RotateDownButton.Click += new System.EventHandler( this.OnXRotationCWButtonClick );
            // 
            // RotateUpButton
            // 
            resources.ApplyResources( this.RotateUpButton, "RotateUpButton" );
            this.RotateUpButton.ForeColor = System.Drawing.Color.Lime;
            this.RotateUpButton.Name = "RotateUpButton";
            this.RotateUpButton.UseVisualStyleBackColor = true;
            this.RotateUpButton.Click += new System.EventHandler( this.OnXRotationCCWButtonClick );
            // 
            // RotateClockwiseButton
            // 
            resources.ApplyResources( this.RotateClockwiseButton, "RotateClockwiseButton" );
            this.RotateClockwiseButton.Name = "RotateClockwiseButton";
            this.RotateClockwiseButton.UseVisualStyleBackColor = true;
            this.RotateClockwiseButton.Click += new System.EventHandler( this.OnZRotationCWButtonClick );
            // 
            // $this
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelFineTuneButton;
            this.Controls.Add( this.groupBox2 );
            this.Controls.Add( this.groupBox1 );
            this.Controls.Add( this.CancelFineTuneButton );
            this.Controls.Add( this.OKButton );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FineTunePalette";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TranslationGroupBox.ResumeLayout( false );
            this.TranslationGroupBox.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.TranslationUpDown ) ).EndInit();
            this.RotationGroupBox.ResumeLayout( false );
            this.RotationGroupBox.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.RotationUpDown ) ).EndInit();
            this.groupBox1.ResumeLayout( false );
            this.groupBox2.ResumeLayout( false );
            this.TranslationPanel.ResumeLayout( false );
            this.RotationPanel.ResumeLayout( false );
            this.ResumeLayout( false );

		}

        #endregion
        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        private static extern bool EnableWindow(
            IntPtr hWnd,        // handle to window
            bool bEnable        // flag
            );
		#endregion
	}
}
