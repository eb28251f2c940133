/*
 * Lets the user edit the viewer template of the active configuration in a dialog. The template
 * holds the panels, toolbar buttons, auto scale, part exclusion, visual quality, zoom limits and
 * right column width. LoadConfiguration reads the template through a FileFinder, or builds a
 * default one, and LoadTemplate copies it into the check-box tree, combos and up-downs, binding
 * tree node Tags to the template's Panel and ToolbarButton objects. Each user edit writes straight
 * into m_MobilizerTemplate and then calls FireContextModified. RegisterForEventNotification must
 * therefore run before any edit, and a ContextActivated event must have set m_Context before
 * LoadConfiguration or SaveConfiguration. ContextClosed clears the tree, disables the controls and
 * drops the context.
 */
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.MobilizerTemplate;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using Panel = RallaLia.PKM.MobilizerTemplate.Panel;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// Display dialog box that allows user to set viewport settings.
    /// </summary>
    public class MobilizerSettings : Form, IEventAware
    {
        #region Private Data
        /// <summary>
        /// Tree node Names used as lookup keys: the root of the panels and toolbar groups, the
        /// panels group and the toolbar group.
        /// </summary>
        private const string UserInterfaceElement = "User Interface Elements";
        private const string PanelGroup = "Panels";
        private const string Toolbar = "Toolbar";
        private const string InteractiveSettingLow = "Interactive Setting: Low";
        private const string InteractiveSettingMedium = "Interactive Setting: Medium";
        private const string InteractiveSettingHigh = "Interactive Setting: High";
        private const string NonInteractiveSettingLow = "Non-interactive Setting: Low";
        private const string NonInteractiveSettingMedium = "Non-interactive Setting: Medium";
        private const string NonInteractiveSettingHigh = "Non-interactive Setting: High";
        /// <summary>
        /// Matches the Name of the auto-scale tree node, not its displayed Text "Auto-scale";
        /// OnNewTreeAfterCheck and UpdateChildrenNodeCheckedState compare node Names against it.
        /// </summary>
        private static readonly string AutoScaleString = "Auto Scale";
        /// <summary>
        /// Matches the Name of the top-level node whose check state is copied into the template's
        /// ExcludedNodes.Enabled.
        /// </summary>
        private static readonly string ExcludeNodesString = "Optimize by excluding unused parts";
        /// <summary>
        /// Mode buttons named "Reload" are renamed to "Reset" in LoadModeButtonsIntoToolbar, so
        /// they line up with the toolbar tree node named "Reset".
        /// </summary>
        private static readonly string OldReloadButtonName = "Reload";
        private static readonly string NewReloadButtonName = "Reset";
        /// <summary>
        /// Upper bound the maximum-zoom up-down is reset to before LoadMinMaxZooms narrows it to
        /// the active camera's limit.
        /// </summary>
        private static readonly decimal DefaultMaximumZoom = new decimal( 1000 );
        /// <summary>
        /// Help topic anchor passed to HelpManager when the user asks for help on this dialog.
        /// </summary>
        private static readonly string HelpAnchor = "specifying-user-interface-elements";

        /// <summary>
        /// Used with BeginInvoke so the zoom warning box opens after the ValueChanged handler has
        /// returned and the control value has been reverted.
        /// </summary>
        private delegate void DisplayErrorDelegate( string message );

        // relate to event firing
        private object m_EventHubKey;
        /// <summary>
        /// Template being edited; tree node Tags and the toolbar array in the Toolbar node's Tag
        /// refer to its objects, so tree edits change it directly.
        /// </summary>
        private Template m_MobilizerTemplate;
        /// <summary>
        /// Set by OnContextActivated and cleared by OnContextClosed; LoadMinMaxZooms,
        /// SaveConfiguration, OnUpdateMetadataSchemas and FireContextModified all read it.
        /// </summary>
        private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// True only while LoadConfiguration populates the controls; OnNewTreeAfterCheck and
        /// OnMaxZoomValueChanged then leave the template alone.
        /// </summary>
        private bool m_LoadingTemplate;
        /// <summary>
        /// Created anew on each RegisterForEventNotification and set to null on unregister;
        /// FireContextModified needs it to be set.
        /// </summary>
        private EventFiringManager m_EventFiringManager;
        /// <summary>
        /// Stored by LoadConfiguration; OnUpdateMetadataSchemas later points it at other
        /// configurations and resets it to the active one.
        /// </summary>
        private FileFinder m_FileFinder;

        // Controls
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Filled by LoadImages; image 0 is the empty picture, which is the tree's default
        /// ImageIndex.
        /// </summary>
        private System.Windows.Forms.ImageList m_TreeNodeImageList;
        private System.Windows.Forms.GroupBox m_ZoomBox;
        private System.Windows.Forms.Label m_PercentageSign2;
        private System.Windows.Forms.Label m_PercentageSign;
        private System.Windows.Forms.NumericUpDown m_MaxZoomUpDown;
        private System.Windows.Forms.NumericUpDown m_MinZoomUpDown;
        private System.Windows.Forms.Label m_MaxZoomLabel;
        private System.Windows.Forms.Label m_MinZoomLabel;
        private System.Windows.Forms.GroupBox m_VisualQualityGroup;
        private System.Windows.Forms.ComboBox m_NonInteractiveCombo;
        private System.Windows.Forms.Label m_NonInteractiveLabel;
        private System.Windows.Forms.ComboBox m_InteractiveCombo;
        private System.Windows.Forms.Label m_InteractiveLabel;
        private System.Windows.Forms.Panel m_BackgroundPanel;
        /// <summary>
        /// Check-box tree; code finds nodes by Name (Nodes.Find), while Text is only what the user
        /// sees.
        /// </summary>
        private System.Windows.Forms.TreeView m_NewTree;
        private System.Windows.Forms.Button m_ClosePanel;
        private System.Windows.Forms.GroupBox m_DimensionsBox;
        private System.Windows.Forms.Label m_SidePanelWidthUnitLabel;
        private System.Windows.Forms.NumericUpDown m_SidePanelWidthUpDown;
        private System.Windows.Forms.Label m_SidePanelWidthLabel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MobilizerSettings"/> class.
        /// </summary>
        public MobilizerSettings() : base()
        {
            // Must run first: LoadImages and DisableUI look up tree nodes and controls that this
            // call creates.
            InitializeComponent();

            // Load Images For Tree
            this.LoadImages();

            // The tree stays hidden and the groups disabled until LoadConfiguration enables them.
            this.DisableUI();
        }

        #endregion

        #region IEventAware Members

        /// <summary>
        /// Unregisters for event notification.
        /// </summary>
        /// <param name="eventHubKey">The event hub key.</param>
        public void UnregisterForEventNotification( object eventHubKey )
        {
            // remove all event on context
            EventHubController.Instance[ m_EventHubKey ].UnRegisterAsListenerForEvent( typeof( ContextActivated ), new ContextActivated.Delegate( this.OnContextActivated ) );
            // ContextActivated and ContextClosed are removed from the hub of the stored key and
            // the other three events from the hub of the passed key; the two keys are the same
            // when RegisterForEventNotification makes this call.
            EventHubController.Instance[ m_EventHubKey ].UnRegisterAsListenerForEvent( typeof( ContextClosed ), new ContextClosed.Delegate( this.OnContextClosed ) );
            EventHubController.Instance[ eventHubKey ].UnRegisterAsListenerForEvent( typeof( BackgroundColorChanged ), new BackgroundColorChanged.Delegate( this.OnBackgroundColorChanged ) );
            EventHubController.Instance[ eventHubKey ].UnRegisterAsListenerForEvent( typeof( ToggleAllControls ), new ToggleAllControls.Delegate( this.OnToggleAllControls ) );
            EventHubController.Instance[ eventHubKey ].UnRegisterAsListenerForEvent( typeof( UpdateMetadataSchemas ), new UpdateMetadataSchemas.Delegate( this.OnUpdateMetadataSchemas ) );
            // release all eventfiringmanager
            m_EventFiringManager = null;
        }

        /// <summary>
        /// Registers for event notification.
        /// </summary>
        /// <param name="eventHubKey">The event hub key.</param>
        public void RegisterForEventNotification( object eventHubKey )
        {
            // A different, non-null earlier key is unregistered first so the handlers are not left
            // on the old hub; re-registering with the same key skips this step.
            if ( eventHubKey != m_EventHubKey && m_EventHubKey != null )
            {
                UnregisterForEventNotification( m_EventHubKey );
            }
            // The key is stored before the firing manager and listeners are set up, so EventHubKey
            // and later unregistration refer to this hub.
            m_EventHubKey = eventHubKey;

            // new a event firing manager for registering all events
            m_EventFiringManager = new EventFiringManager( this, eventHubKey );

            // register event
            EventHubController.Instance[ m_EventHubKey ].RegisterAsListenerForEvent( typeof( ContextActivated ), new ContextActivated.Delegate( this.OnContextActivated ) );
            // Each handler is wrapped in a new delegate; the unregister method builds matching
            // delegates for the same methods and event types.
            EventHubController.Instance[ m_EventHubKey ].RegisterAsListenerForEvent( typeof( ContextClosed ), new ContextClosed.Delegate( this.OnContextClosed ) );
            EventHubController.Instance[ eventHubKey ].RegisterAsListenerForEvent( typeof( BackgroundColorChanged ), new BackgroundColorChanged.Delegate( this.OnBackgroundColorChanged ) );
            EventHubController.Instance[ eventHubKey ].RegisterAsListenerForEvent( typeof( ToggleAllControls ), new ToggleAllControls.Delegate( this.OnToggleAllControls ) );
            EventHubController.Instance[ eventHubKey ].RegisterAsListenerForEvent( typeof( UpdateMetadataSchemas ), new UpdateMetadataSchemas.Delegate( this.OnUpdateMetadataSchemas ) );
        }

        /// <summary>
        /// Exposes the form's own IsDisposed through the IEventAware interface.
        /// </summary>
        bool IEventAware.IsDisposed
        {
            get
            {
                return this.IsDisposed;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the last key passed to RegisterForEventNotification, or null before any
        /// registration.
        /// </summary>
        public object EventHubKey 
        {
            get {
                return m_EventHubKey;
            }
        }

        /// <summary>
        /// Determines if this mobilizer should exclude unused parts.
        /// </summary>
        /// <value>
        /// <c>true</c> if unused parts are excluded; otherwise, <c>false</c>.
        /// </value>
        public bool ShouldExcludeParts
        {
            get
            {
                // m_MobilizerTemplate is null until LoadConfiguration runs, so reading this
                // earlier dereferences null.
                return m_MobilizerTemplate.ExcludedNodes.Enabled;
            }
        }

        /// <summary>
        /// Needs an active context: LoadTemplate calls LoadMinMaxZooms, which checks m_Context. The
        /// FileFinder is kept for later metadata schema updates.
        /// </summary>
        public void LoadConfiguration( ConfigurationProperties configProperties, FileFinder fileFinder )
        {
            Precondition.ArgumentNotNull( configProperties, "configProperties" );
            Precondition.ArgumentNotNull( fileFinder, "fileFinder" );

            // Set before any control is touched, so tree checks and maximum-zoom changes made
            // while populating are not written back or reported as edits.
            m_LoadingTemplate = true;

            m_FileFinder = fileFinder;

            Template mobilizerTemplate = null;
            // GetStream may return null when the configuration has no template file; the using
            // block handles that and the stream is closed once loading ends.
            using ( Stream fileInfo = m_FileFinder.GetStream( KOFiles.MobilizerTemplate ) )
            {
                if ( fileInfo != null )
                {
                    // Template.Load may also return null, which the next check treats the same as
                    // a missing file.
                    mobilizerTemplate = Template.Load( configProperties, fileInfo );
                }
            }
            if ( mobilizerTemplate != null )
            {
                m_MobilizerTemplate = mobilizerTemplate;
                // LoadTemplate reads m_MobilizerTemplate rather than its argument, so the field is
                // assigned first.
                this.LoadTemplate( m_MobilizerTemplate );
            }
            else
            {
                // The generated default is shown but not written to disk here; it is only saved
                // when SaveConfiguration is called.
                m_MobilizerTemplate = TemplateFactory.GenerateDefaultTemplate();
                this.LoadTemplate( m_MobilizerTemplate );
                // We should not save this new mobilizer settings file here any more.
                // Here, we do not store this new mobilizer settings.
            }
            // The flag is cleared only after LoadTemplate, including its default-template
            // fallback, has finished.
            m_LoadingTemplate = false;
            // Publishes the edited template through the static Template.CurrentTemplate so other
            // code sees the same object this dialog edits.
            Template.CurrentTemplate = m_MobilizerTemplate;

            // enable the UI
            m_NewTree.Visible =
            m_ZoomBox.Enabled =
            m_DimensionsBox.Enabled =
            m_VisualQualityGroup.Enabled= true;
            // Expanded so every panel and toolbar node is visible once the tree is shown.
            m_NewTree.ExpandAll();
        }

        public void SaveConfiguration( FileFinder fileFinder )
        {
            // Saves under the active configuration's ID parsed as a Guid, using the given
            // FileFinder, not m_FileFinder; needs both m_Context and a loaded template.
            m_MobilizerTemplate.Save( new Guid( m_Context.ActiveConfiguration.ID ), fileFinder );
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when [toggle all controls].
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arguments">The arguments.</param>
        private void OnToggleAllControls( object sender, ToggleAllControls.Arguments arguments )
        {
            // Enables or disables the whole form at once, together with all its child controls.
            this.Enabled = arguments.ValueObject.AllControlsEnabled;
        }

        /// <summary>
        /// Called when [background color changed].
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="backgroundColorChangedArguments">The background color changed arguments.</param>
        private void OnBackgroundColorChanged( object sender, BackgroundColorChanged.Arguments backgroundColorChangedArguments )
        {
            // Background colour changes that arrive before a template is loaded are ignored.
            if ( m_MobilizerTemplate != null )
            {
                m_MobilizerTemplate.ViewportBackgroundColor = backgroundColorChangedArguments.ValueObject.BackgroundColor;
            }
        }

        /// <summary>
        /// For every configuration except the active one, loads its template, rebuilds its toolbar
        /// buttons from its modes and saves it again. m_FileFinder is switched per configuration
        /// and restored to the active one at the end.
        /// </summary>
        private void OnUpdateMetadataSchemas( object sender, UpdateMetadataSchemas.Arguments arguments )
        {
            Precondition.ArgumentNotNull( arguments, "arguments" );
            // Needs LoadConfiguration to have run, since only that sets m_FileFinder.
            Precondition.ObjectNotNull( m_FileFinder, "m_FileFinder" );

            // All configurations, including all of the sub-loops, need to have their upgraded metadata schemas saved.  This has already happened for the active configuration.
            Hashtable configurations = Framework.DataTransport.ConfigurationsListDataLoader.GetConfigurationsProperties( m_FileFinder );
            foreach ( string guidString in configurations.Keys )
            {
                // The active configuration is skipped because it is handled elsewhere.
                if ( guidString != m_Context.ActiveConfiguration.ID )
                {
                    Guid guid = new Guid( guidString );
                    ConfigurationProperties configProperties = (ConfigurationProperties)configurations[ guidString ];
                    Invariant.ObjectNotNull( configProperties, "properties" );
                    // Points the file finder at this configuration so GetStream and Save below use
                    // its files.
                    m_FileFinder.SetConfiguration( configProperties );
                    Template mobilizerTemplate = Template.Load( configProperties, m_FileFinder.GetStream( KOFiles.MobilizerTemplate ) );
                    // Should never happen, mobilizer template will always exist for a loop.
                    if ( mobilizerTemplate == null )
                    {
                        // A missing template is replaced by a default one, which is then saved for
                        // that configuration.
                        mobilizerTemplate = TemplateFactory.GenerateDefaultTemplate();
                    }
                    if ( mobilizerTemplate.Modes != null && mobilizerTemplate.Modes.Length > 0)
                    {
                        // Only replaces this template's ToolbarButtons from its modes; the
                        // dialog's tree and m_MobilizerTemplate are not touched.
                        this.LoadModeButtonsIntoToolbar(mobilizerTemplate);
                    }
                    // Written under the configuration's own Guid key from the list, not the active
                    // one.
                    mobilizerTemplate.Save( guid, m_FileFinder );
                }
            }
            // Reset the file finder to the active configuration.
            m_FileFinder.SetConfiguration( (ConfigurationProperties)configurations[ m_Context.ActiveConfiguration.ID ] );
        }

        /// <summary>
        /// Called when [context closed].
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="contextClosedArguments">The context closed arguments.</param>
        private void OnContextClosed( object sender, ContextClosed.Arguments contextClosedArguments )
        {
            // clear the tag and check state
            ClearTreeTagAndCheckedState( m_NewTree.Nodes[ 0 ] );

            //reset the ui set
            DisableUI();
            // Setting the field to null before the maximum reset means OnMaxZoomValueChanged and
            // OnSidePanelWidthValueChanged skip any ValueChanged raised meanwhile.
            m_MobilizerTemplate = null;

            // Restores the designer bound, which LoadMinMaxZooms had lowered to the closed
            // context's camera limit.
            m_MaxZoomUpDown.Maximum = DefaultMaximumZoom;

            // An empty template replaces null so later handlers have an object to read.
            m_MobilizerTemplate= new Template();

            // Until the next ContextActivated, saving, loading and firing modifications cannot use
            // a context.
            m_Context = null;
        }

        private void OnContextActivated ( object sender, ContextActivated.Arguments contextActivatedArguments)
        {
            // Only the context is stored; loading the template is left to a later
            // LoadConfiguration call.
            m_Context = contextActivatedArguments.ValueObject.NewContext;
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the InteractiveCombo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnInteractiveComboSelectedIndexChanged( object sender, EventArgs e )
        {
            // SelectedIndex is -1 after DisableUI clears the combo; that change is ignored.
            if ( m_InteractiveCombo.SelectedIndex != -1 )
            {
                // When the selection equals the template value, as after LoadVisualQuality sets
                // it, nothing is written or fired.
                int value = this.GetVisualQualitySettingIndex( m_MobilizerTemplate.Effect.InteractiveSetting );
                if ( value != m_InteractiveCombo.SelectedIndex )
                {
                    // Index order 0 Low, 1 Medium, 2 High follows the combo's item order and
                    // GetVisualQualitySettingIndex.
                    switch ( m_InteractiveCombo.SelectedIndex )
                    {
                        case 0:
                            m_MobilizerTemplate.Effect.InteractiveSetting = VisualEffect.VisualSetting.Low;
                            break;
                        case 1:
                            m_MobilizerTemplate.Effect.InteractiveSetting = VisualEffect.VisualSetting.Medium;
                            break;
                        case 2:
                            m_MobilizerTemplate.Effect.InteractiveSetting = VisualEffect.VisualSetting.High;
                            break;
                    }
                    FireContextModified();
                }
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the NonInteractiveCombo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnNonInteractiveComboSelectedIndexChanged( object sender, EventArgs e )
        {
            // Same flow as the interactive combo, applied to NonInteractiveSetting.
            if ( m_NonInteractiveCombo.SelectedIndex != -1 )
            {
                int value = this.GetVisualQualitySettingIndex( m_MobilizerTemplate.Effect.NonInteractiveSetting );
                if ( value != m_NonInteractiveCombo.SelectedIndex )
                {
                    switch ( m_NonInteractiveCombo.SelectedIndex )
                    {
                        case 0:
                            m_MobilizerTemplate.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Low;
                            break;
                        case 1:
                            m_MobilizerTemplate.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Medium;
                            break;
                        case 2:
                            m_MobilizerTemplate.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.High;
                            break;
                    }
                    FireContextModified();
                }
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the MinZoom control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnMinZoomValueChanged( object sender, EventArgs e )
        {
            // No null check here, unlike the maximum handler; the template must exist whenever
            // this control changes.
            int currentValue = m_MobilizerTemplate.Zooms.MinimumZoom;
            // Equal values, as when LoadMinMaxZooms copies the template minimum into the control,
            // make this a no-op.
            if( m_MinZoomUpDown.Value != currentValue )
            {
                // The minimum may equal but not exceed the maximum: with a maximum of 400,
                // entering 400 is stored, while 425 is rejected.
                if ( m_MinZoomUpDown.Value <= m_MaxZoomUpDown.Value )
                {
                    m_MobilizerTemplate.Zooms.MinimumZoom = (int)m_MinZoomUpDown.Value;
                    FireContextModified();
                }
                else
                {
                    // The warning is queued rather than shown at once, so the revert below runs
                    // before the box appears.
                    this.BeginInvoke( new DisplayErrorDelegate( DisplayError ),
                        JulietApplicationStrings.MinZoomWarning );
                    // Reverting raises ValueChanged again, but the value then equals the template
                    // minimum, so nothing further happens.
                    m_MinZoomUpDown.Value = m_MobilizerTemplate.Zooms.MinimumZoom;
                }
            }
            
        }
        private void DisplayError( string message )
        {
            // Modal OK box titled with the application's product name.
            MessageBox.Show( message, Application.ProductName, 
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
        }

        /// <summary>
        /// Handles the ValueChanged event of the MaxZoom control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnMaxZoomValueChanged( object sender, EventArgs e )
        {
            // Lowering the up-down Maximum while loading clamps its Value and raises ValueChanged;
            // the loading flag keeps such clamps out of the template.
            if ( !this.m_LoadingTemplate && m_MobilizerTemplate != null && m_MobilizerTemplate.Zooms != null)
            {
                int currentValue = m_MobilizerTemplate.Zooms.MaximumZoom;
                if ( m_MaxZoomUpDown.Value != currentValue )
                {
                    // Mirrors the minimum rule: with a minimum of 50, a maximum of 50 is accepted
                    // and 25 is rejected and reverted.
                    if( m_MaxZoomUpDown.Value >= m_MinZoomUpDown.Value )
                    {
                        m_MobilizerTemplate.Zooms.MaximumZoom = (int)m_MaxZoomUpDown.Value;
                        FireContextModified();
                    }
                    else
                    {
                        this.BeginInvoke( new DisplayErrorDelegate( DisplayError ),
                            JulietApplicationStrings.MaxZoomWarning );
                        m_MaxZoomUpDown.Value = m_MobilizerTemplate.Zooms.MaximumZoom;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the SidePanelWidth control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnSidePanelWidthValueChanged( object sender, EventArgs e )
        {
            // The template is null only briefly, inside OnContextClosed, and changes during that
            // window are ignored.
            if ( m_MobilizerTemplate != null )
            {
                int currentValue = m_MobilizerTemplate.DisplaySettings.RightColumnWidth;
                if ( m_SidePanelWidthUpDown.Value != currentValue )
                {
                    // The decimal is cast to int; Increment 5 and the 30–2000 range keep typed
                    // entries whole unless the user types a fraction, which the cast truncates.
                    m_MobilizerTemplate.DisplaySettings.RightColumnWidth = (int)m_SidePanelWidthUpDown.Value;
                    FireContextModified();
                }
            }
        }

        /// <summary>
        /// Handles the Validating event of the NumericUpDown controls. Reverts invalid entries back on the control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        void OnNumericUpDownValidating( object sender, CancelEventArgs e )
        {
            // The same handler serves all three up-downs; any other sender fails the precondition.
            Precondition.Check( sender is NumericUpDown, "sender is not a NumericUpDown" );
            NumericUpDown numericUpDown = sender as NumericUpDown;
            // An emptied text box has no number to commit, so focus is kept (Cancel) and the text
            // restored from the last valid Value.
            if( numericUpDown.Text.Equals( string.Empty ) )
            {
                e.Cancel = true;
                numericUpDown.Text = numericUpDown.Value.ToString();
            }
        }

        /// <summary>
        /// Handles the Click event of the Close button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnCloseButtonClicked( object sender, EventArgs e )
        {
            // Only closes the form; edits were already written into the template and reported as
            // they happened.
            this.Close();
        }

        /// <summary>
        /// Reacts only to user clicks. Programmatic Checked changes arrive with
        /// TreeViewAction.Unknown and return at once, so the loaders and cascades must update the
        /// template themselves.
        /// </summary>
        private void OnNewTreeAfterCheck( object sender, TreeViewEventArgs argument )
        {
            // when imagelist changed.
            if ( argument.Action == TreeViewAction.Unknown )
                return;
            // Ignores clicks while a template is being loaded.
            if ( !m_LoadingTemplate )
            {
                // A node with children cascades its state to all descendants; that cascade updates
                // the template and fires per child, so this path returns before the parent update
                // and final fire below.
                if ( argument.Node.Nodes.Count > 0 && argument.Action != TreeViewAction.Unknown)
                {
                    bool isChecked = argument.Node.Checked;
                    this.UpdateChildrenNodeCheckedState( argument.Node, isChecked );
                    return;
                }
                // update panels
                else if ( argument.Node.Tag is Panel )
                {
                    ( argument.Node.Tag as Panel ).Visible = argument.Node.Checked;
                }
                // update auto scale
                else if ( argument.Node.Name.Equals( AutoScaleString ) )
                {
                    // Matched by node Name, because the auto-scale node's Tag holds no template
                    // object.
                    m_MobilizerTemplate.AutoScale.Enabled = argument.Node.Checked;
                }
                else if ( argument.Node.Name.Equals( ExcludeNodesString ) )
                {
                    // This node is top-level with no parent, so only this direct-click path ever
                    // copies its state.
                    m_MobilizerTemplate.ExcludedNodes.Enabled = argument.Node.Checked;
                }
                // update toolbarButtons
                else if ( argument.Node.Tag is ToolbarButton )
                {
                    // An unchecked button is stored as null in the toolbar array slot matching the
                    // node's position, so only checked buttons keep an entry.
                    ToolbarButton button = argument.Node.Checked ? (ToolbarButton)argument.Node.Tag : null;
                    ( m_NewTree.Nodes[ UserInterfaceElement ].Nodes[ Toolbar ].Tag as Array ).SetValue( button, argument.Node.Index );
                }
                // Recomputes every ancestor: a parent is checked only when all its children are.
                this.UpdateParentNodeCheckedState( argument.Node );
                // One notification is sent per user click on a leaf node.
                this.FireContextModified();
            }

        }
        #endregion

        #region Private methods

        /// <summary>
        /// Fallback used by LoadTemplate after an ArgumentException; load errors from the default
        /// template are passed to ErrorManager rather than thrown.
        /// </summary>
        private void ApplyDefaultTemplate()
        {
            try
            {
                Template template = TemplateFactory.GenerateDefaultTemplate();
                m_MobilizerTemplate = template;
                // Reenters LoadTemplate, which reads the m_MobilizerTemplate set on the previous
                // line.
                LoadTemplate( template );
            }
            catch ( ApplicationException exception )
            {
                ErrorManager.HandleError( ErrorMessages.UnexpectedError, exception );
            }
            catch ( ArgumentException exception )
            {
                ErrorManager.HandleError( ErrorMessages.UnexpectedError, exception );
            }
        }

        /// <summary>
        /// The argument is only null-checked; the loaders below read m_MobilizerTemplate, so
        /// callers assign that field first. Any ArgumentException, including a NumericUpDown value
        /// out of range, falls back to the default template.
        /// </summary>
        private void LoadTemplate( Template template )
        {
            Precondition.Check( !( template == null ), "Interface Explorer: Template cannot be null." );
            // update all components first
            try
            {
                // Reset before LoadMinMaxZooms so the camera limit is applied to a known bound.
                this.m_MaxZoomUpDown.Maximum = DefaultMaximumZoom;
                // Every root subtree is cleared so no Tag or check state from an earlier template
                // survives.
                foreach( TreeNode node in m_NewTree.Nodes )
                {
                    this.ClearTreeTagAndCheckedState( node );
                }

                this.LoadPanelInformation();
                // update the quality
                this.LoadVisualQuality();
                // Needs m_Context: the maximum zoom comes from the active camera.
                this.LoadMinMaxZooms();
                this.LoadDisplaySettings();
                this.LoadAutoScale();
                this.LoadExcludedNodes();

                // This starting table is replaced by GetToolbarButtons below.
                Hashtable result = new Hashtable();

                // When the template has modes, its ToolbarButtons is rebuilt from the buttons of
                // all modes before the tree is filled from it.
                if ( m_MobilizerTemplate.Modes != null && m_MobilizerTemplate.Modes.Length > 0 )
                {
                    this.LoadModeButtonsIntoToolbar(m_MobilizerTemplate);
                }
                result = m_MobilizerTemplate.GetToolbarButtons();
                this.LoadToolbarButtons( result );
                // Nodes[0].Nodes[0] is the Panels node; passing it recomputes the checked state of
                // the root above the Panels and Toolbar groups.
                this.UpdateParentNodeCheckedState( m_NewTree.Nodes[ 0 ].Nodes[ 0 ] );

            }
            // if any error happens, start ui with default template
            catch ( ArgumentException )
            {
                // Partly loaded Tags and checks are cleared before the default template is
                // applied.
                foreach ( TreeNode node in m_NewTree.Nodes )
                {
                    this.ClearTreeTagAndCheckedState( node );
                }
                // using default
                ApplyDefaultTemplate();
            }
        }

        /// <summary>
        /// Disables the UI (in the in the event a invalid template
        /// </summary>
        private void DisableUI()
        {
            // -1 clears both combos; their SelectedIndexChanged handlers ignore -1.
            m_InteractiveCombo.SelectedIndex = m_NonInteractiveCombo.SelectedIndex = -1;
            m_NewTree.Visible =
            m_ZoomBox.Enabled =
            m_DimensionsBox.Enabled =
            m_VisualQualityGroup.Enabled = false;
        }
        /// <summary>
        /// Sets the index
        /// </summary>
        /// <param NodeName="NodeName">Name of the node.</param>
        /// <param Index="Index">Index of the image.</param>
        private void SetIndex( string NodeName, int Index )
        {
            // Looks the node up by Name across all levels and takes the first match, so an unknown
            // name throws IndexOutOfRangeException.
            m_NewTree.Nodes.Find( NodeName, true )[ 0 ].ImageIndex = m_NewTree.Nodes.Find( NodeName, true )[ 0 ].SelectedImageIndex = Index;
        }

        /// <summary>
        /// Loads the images.
        /// </summary>
        private void LoadImages()
        {
            // Clearing makes the Add order below set the indexes: each Add appends, so the nth
            // image after Empty is index n.
            m_TreeNodeImageList.Images.Clear();
            // Index 0 is the tree's default ImageIndex, so nodes given no icon show this empty
            // image.
            m_TreeNodeImageList.Images.Add( Properties.Resources.Empty16x16 );
            //0

            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Mouse_Move_All );
            // Names here are node Names, not Texts: "Move World" is the node shown as "Move All"
            // and now uses image 1.
            SetIndex( "Move World", 1 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Mouse_Rotate_All );
            SetIndex( "Rotate World", 2 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Mouse_Move_Part );
            SetIndex( "Move Parts", 3 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Mouse_Rotate_Part );
            SetIndex( "Rotate Parts", 4 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Zoom_In );
            SetIndex( "Zoom In", 5 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Zoom_Out );
            SetIndex( "Zoom Out", 6 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.select_all );
            SetIndex( "Select All", 7 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.invert_selection );
            SetIndex( "Invert Selection", 8 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.attached_parts );
            SetIndex( "Select Attached and Constrained Parts", 9 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.attach );
            SetIndex( "Attach", 10 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.attach_all );
            SetIndex( "Attach All", 11 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.NormalView );
            SetIndex( "Normal View", 12 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.context_view );
            SetIndex( "Context View", 13 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.line_drawing );
            SetIndex( "Line Drawing View", 14 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.xray_view );
            SetIndex( "X-ray View", 15 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Play );
            SetIndex( "Play", 16 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Pause );
            SetIndex( "Pause", 17 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Stop );
            SetIndex( "Stop", 18 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.cross_section );
            SetIndex( "Cross-section", 19 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Refresh );
            SetIndex( "Reset", 20 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.ScreenTips );
            SetIndex( "ScreenTips", 21 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Select_Background_Color );
            SetIndex( "Background Color", 22 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.RALLALIA_Help );
            SetIndex( "Help", 23 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.About );
            SetIndex( "About", 24 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.Center );
            SetIndex( "Center", 25 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.rotation_tool );
            SetIndex( "Rotation Tool", 26 );
            m_TreeNodeImageList.Images.Add( RallaLia.PKM.JulietApplication.Properties.Resources.parts_explosion );
            // Last image, index 27; any new icon must be appended with the matching index.
            SetIndex( "Explode Parts", 27 );
        }

        /// <summary>
        /// Builds one ToolbarButton per distinct button name across all modes' flat view buttons
        /// and stores them as template.ToolbarButtons; array order follows Hashtable enumeration,
        /// which is not defined.
        /// </summary>
        private void LoadModeButtonsIntoToolbar( Template template )
        {
            Precondition.ArgumentNotNull( template, "template" );
            Hashtable buttons = new Hashtable();

            foreach ( Mode mode in template.Modes )
            {
                foreach ( ToolButton button in mode.GetFlatViewButtons().Values )
                {
                    // First check uses the name as found, before any rename.
                    if ( !buttons.Contains( button.Name ) )
                    {
                        if ( button.Name.Equals( OldReloadButtonName ) )
                        {
                            // Renames the mode's own ToolButton object, so the change is saved
                            // with the template.
                            button.Name = NewReloadButtonName;
                        }
                        // Checked again after the rename: if one mode has "Reload" and another
                        // "Reset", both map to "Reset" and only one entry is added.
                        if ( !buttons.ContainsKey( button.Name ) )
                        {
                            buttons.Add( button.Name, new ToolbarButton(button.Name) );
                        }
                    }
                }
            }

            // The array holds exactly the distinct names found; it is empty when the modes have no
            // buttons.
            ToolbarButton[] toolButtons = new ToolbarButton[ buttons.Count ];
            int j = 0;
            foreach ( ToolbarButton button in buttons.Values )
            {
                toolButtons.SetValue( button, j++ );
            }

            template.ToolbarButtons = toolButtons;
        }

        /// <summary>
        /// Searches the whole tree by Name and requires exactly one match, guarding against
        /// duplicate or missing node names.
        /// </summary>
        private TreeNode GetTreeNodeFromKey( string key )
        {
            TreeNode[] matchingNodes = m_NewTree.Nodes.Find( key, true );
            Invariant.Check( matchingNodes.Length == 1, "wrong number of tree nodes." );
            return matchingNodes[ 0 ];
        }

        /// <summary>
        /// Rebuilds template.Panels as an array in tree order, one entry per panel node (six here);
        /// template panels whose names match no node are left out.
        /// </summary>
        private void LoadPanelInformation()
        {
            TreeNode panelNodes = this.GetTreeNodeFromKey( PanelGroup );

            Panel[] panels = new Panel[panelNodes.Nodes.Count];
            foreach ( TreeNode node in panelNodes.Nodes )
            {
                // Binds the node's Tag to a Panel and sets its check state before the Tag is read
                // below.
                this.RetrievePanelData( m_MobilizerTemplate, node );
                // Stored at the node's index, so array order always follows the tree.
                panels.SetValue( node.Tag as Panel, node.Index );
            }

            // Uses the first panel node only to reach the Panels node and update its checked state
            // and its ancestors'.
            this.UpdateParentNodeCheckedState( panelNodes.Nodes[ 0 ] );
            m_MobilizerTemplate.Panels = panels;
            // The Panels node's Tag keeps the panel array for later use.
            panelNodes.Tag = m_MobilizerTemplate.Panels;
        }

        /// <summary>
        /// Linear search by name: a match binds the template's Panel and copies its Visible into
        /// Checked. With no match a new Panel named after the node is used, and the node stays
        /// unchecked from the earlier clearing.
        /// </summary>
        private void RetrievePanelData( Template template, TreeNode panelNode )
        {
            int index;
            if ( template.Panels.Length > 0 )
            {
                for ( index = 0; index < template.Panels.Length; index++ )
                {
                    if ( template.Panels[ index ].Name.Equals( panelNode.Name ) )
                    {
                        panelNode.Tag = template.Panels[ index ];
                        panelNode.Checked = template.Panels[ index ].Visible;
                        return;
                    }
                }
            }
            // the cases when the panel is not in the template
            Panel panel = new Panel( panelNode.Name, panelNode.Name );
            panelNode.Tag = panel;
        }

        private void LoadVisualQuality()
        {
            // Setting SelectedIndex raises SelectedIndexChanged, but the value equals the
            // template, so nothing is fired.
            m_InteractiveCombo.SelectedIndex = this.GetVisualQualitySettingIndex( m_MobilizerTemplate.Effect.InteractiveSetting );
            m_NonInteractiveCombo.SelectedIndex = this.GetVisualQualitySettingIndex( m_MobilizerTemplate.Effect.NonInteractiveSetting );
        }


        /// <summary>
        /// Loads the min and max zooms.
        /// </summary>
        private void LoadMinMaxZooms()
        {
            // The context must be activated before a template is loaded.
            Invariant.ObjectNotNull( m_Context, "m_Context" );
            // Caps the maximum-zoom control at the active camera's largest scaling.
            m_MaxZoomUpDown.Maximum = Convert.ToDecimal( m_Context.ActiveViewport.ActiveCamera.GetMaxScaling( m_Context ) );

            // A template without zoom settings gets new ones.
            if ( m_MobilizerTemplate.Zooms == null )
            {
                m_MobilizerTemplate.Zooms = new ZoomSettings();
            }
            decimal maxValue;

            // Takes the smaller of the camera limit and the template maximum: camera 800 and
            // template 1000 give 800, camera 800 and template 400 give 400. While loading, a
            // clamped value is not written back to the template.
            if ( m_MaxZoomUpDown.Maximum <= (decimal)m_MobilizerTemplate.Zooms.MaximumZoom )
                maxValue = m_MaxZoomUpDown.Maximum;
            else
                maxValue = (decimal)m_MobilizerTemplate.Zooms.MaximumZoom;

            // A template minimum outside 1–1000 or above the maximum throws
            // ArgumentOutOfRangeException, an ArgumentException, and LoadTemplate then switches to
            // the default template.
            m_MinZoomUpDown.Value = m_MobilizerTemplate.Zooms.MinimumZoom;
            m_MaxZoomUpDown.Value = maxValue;
        }

        private void LoadDisplaySettings()
        {
            Invariant.ObjectNotNull( m_MobilizerTemplate, "m_MobilizerTemplate" );
            // A width outside 30–2000 throws ArgumentOutOfRangeException and sends LoadTemplate to
            // the default template.
            m_SidePanelWidthUpDown.Value = m_MobilizerTemplate.DisplaySettings.RightColumnWidth;
        }

        /// <summary>
        /// Re-loads the auto scale.
        /// </summary>
        private void LoadAutoScale()
        {
            // Found by the node's Name "Auto Scale", not its Text.
            TreeNode autoScaleBox = this.GetTreeNodeFromKey( AutoScaleString );
            autoScaleBox.Checked = m_MobilizerTemplate.AutoScale.Enabled;
        }

        /// <summary>
        /// Loads the excluded nodes.
        /// </summary>
        private void LoadExcludedNodes()
        {
            TreeNode excludeNodesBox = this.GetTreeNodeFromKey( ExcludeNodesString );
            excludeNodesBox.Checked = m_MobilizerTemplate.ExcludedNodes.Enabled;
        }

        /// <summary>
        /// Gets the combo box index from a QualitySettingType.
        /// </summary>
        /// <param quality="quality">Quality to lookup for index.</param>
        /// <returns>This value is between 0 and 2, otherwise it will throw.</returns>
        private int GetVisualQualitySettingIndex( VisualEffect.VisualSetting quality )
        {
            // Inverse of the combo handlers' index mapping; an unknown value fails the invariant
            // and returns -1, which clears a combo's selection.
            switch ( quality )
            {
                case VisualEffect.VisualSetting.Low:
                    return 0;
                case VisualEffect.VisualSetting.Medium:
                    return 1;
                case VisualEffect.VisualSetting.High:
                    return 2;
                default:
                    Invariant.Check( false, "Wrong visual quality type" );
                    return -1;
            }
        }

        /// <summary>
        /// Loads the toolbar buttons.
        /// </summary>
        /// <param name="buttonTable">The button table.</param>
        private void LoadToolbarButtons( Hashtable buttonTable )
        {
            // buttonTable is looked up by node Name. The resulting array has one slot per toolbar
            // node (29): matched buttons fill their node's slot and are checked, others stay null.
            Precondition.ArgumentNotNull( buttonTable, "buttonTable" );

            TreeNode toolbarNodes = this.GetTreeNodeFromKey( Toolbar );

            ToolbarButton[] buttons = new ToolbarButton[ toolbarNodes.Nodes.Count ];
            foreach ( TreeNode node in toolbarNodes.Nodes )
            {
                if ( buttonTable.Contains( node.Name ) )
                {
                    node.Tag = buttonTable[ node.Name ];
                    node.Checked = true;
                    buttons.SetValue( node.Tag as ToolbarButton, node.Index );
                }
                else
                {
                    // An unmatched node gets a fresh button in its Tag, so checking it later has
                    // an object to put in the array.
                    node.Tag = new ToolbarButton( node.Name );
                }
            }

            // Uses the first toolbar node only to reach the Toolbar node and update it and its
            // ancestors.
            this.UpdateParentNodeCheckedState( toolbarNodes.Nodes[ 0 ] );
            m_MobilizerTemplate.ToolbarButtons = buttons;
            // The Toolbar node's Tag holds the toolbar array that click handlers later write into.
            toolbarNodes.Tag = m_MobilizerTemplate.ToolbarButtons;
        }

        /// <summary>
        /// Updates the parent node checked state.
        /// </summary>
        /// <param name="node">The node.</param>
        private void UpdateParentNodeCheckedState( TreeNode node )
        {
            // A parent is checked only if every child is checked; the check repeats for each
            // ancestor up to the root.
            if ( node.Parent != null )
            {
                bool isChecked = true;
                foreach ( TreeNode n in node.Parent.Nodes )
                {
                    if ( !n.Checked )
                    {
                        isChecked = false;
                        break;
                    }
                }

                // Only assigns when the state differs, avoiding extra AfterCheck events for
                // unchanged nodes.
                if ( node.Parent.Checked != isChecked )
                {
                    node.Parent.Checked = isChecked;
                }

                this.UpdateParentNodeCheckedState( node.Parent );
            }
        }

        /// <summary>
        /// Updates the children node checked state.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="isOriginallyChecked">if set to <c>true</c> [is checked].</param>
        private void UpdateChildrenNodeCheckedState( TreeNode node, bool isOriginallyChecked )
        {
            // Only called for nodes that have children; a leaf fails the precondition.
            Precondition.Check( ( node.Nodes.Count > 0 ), "this node has no children" );

            foreach ( TreeNode n in node.Nodes )
            {
                // Each descendant takes the clicked node's state; template updates match the leaf
                // path in OnNewTreeAfterCheck except for the exclusion node, which has no parent.
                n.Checked = isOriginallyChecked;
                if ( n.Tag is Panel )
                {
                    ( n.Tag as Panel ).Visible = n.Checked;
                }
                else if ( n.Name.Equals( AutoScaleString ) )
                {
                    m_MobilizerTemplate.AutoScale.Enabled = n.Checked;
                }
                else if ( n.Tag is ToolbarButton )
                {
                    ToolbarButton button = (n.Checked ? (ToolbarButton)n.Tag : null);
                    ( m_NewTree.Nodes[ UserInterfaceElement ].Nodes[ Toolbar ].Tag as Array ).SetValue( button, n.Index );
                }

                if ( n.Nodes.Count > 0 )
                {
                    // Recursion reaches grandchildren, as for the root above Panels and Toolbar.
                    this.UpdateChildrenNodeCheckedState( n, isOriginallyChecked );
                }
                // Fires once per child after its subtree: checking the root above Panels and
                // Toolbar fires 6+1 for Panels and 29+1 for Toolbar, 37 in all.
                this.FireContextModified();
            }
        }

        /// <summary>
        /// Clears the tree tag and check state.
        /// </summary>
        /// <param name="node">The node.</param>
        private void ClearTreeTagAndCheckedState( TreeNode node )
        {
            // Children are cleared before the node itself, so the whole subtree ends with null
            // Tags and unchecked boxes.
            foreach ( TreeNode n in node.Nodes )
            {
                this.ClearTreeTagAndCheckedState( n );
            }
            node.Tag = null;
            node.Checked = false;
        }

        private void FireContextModified()
        {
            // Needs RegisterForEventNotification to have created m_EventFiringManager, and reports
            // the change against m_Context.
            m_EventFiringManager.ContextModified(m_Context, true);
            m_EventFiringManager.RefreshUserInterface();
        }

        private void OnHelpRequsted( object sender, HelpEventArgs hlpevent )
        {
            // Marking the event handled stops it going further up the control chain.
            HelpManager.Instance.ProcessHelpRequest( HelpAnchor );
            hlpevent.Handled = true;
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer container, which owns the image list.
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds a tree with a root holding Panels (six nodes) and Toolbar (29 nodes), plus the
        /// Auto Scale and exclusion nodes at top level; several Names differ from their Texts. Zoom
        /// up-downs span 1–1000 in steps of 25, width 30–2000 in steps of 5.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode( "Parts", -2, -2 );
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode( "Properties", -2, -2 );
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode( "Animations", -2, -2 );
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode( "Tasks", -2, -2 );
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode( "Animation Slider", -2, -2 );
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode( "Tasks Bottom Bar", -2, -2 );
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode( PanelGroup, -2, -2, new System.Windows.Forms.TreeNode[] {
                treeNode1, treeNode2, treeNode3, treeNode4, treeNode5, treeNode6 } );
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode( "Move All" );
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode( "Rotate All" );
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode( "Move Part" );
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode( "Rotate Part" );
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode( "Zoom In" );
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode( "Zoom Out" );
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode( "Select All" );
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode( "Invert Selection" );
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode( "Attached Parts Selection" );
            System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode( "Attach" );
            System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode( "Attach All" );
            System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode( "Explode Parts" );
            System.Windows.Forms.TreeNode treeNode20 = new System.Windows.Forms.TreeNode( "Context View" );
            System.Windows.Forms.TreeNode treeNode21 = new System.Windows.Forms.TreeNode( "Normal View" );
            System.Windows.Forms.TreeNode treeNode22 = new System.Windows.Forms.TreeNode( "Line Drawing View" );
            System.Windows.Forms.TreeNode treeNode23 = new System.Windows.Forms.TreeNode( "X-ray View" );
            System.Windows.Forms.TreeNode treeNode24 = new System.Windows.Forms.TreeNode( "Animation Selector", -2, -2 );
            System.Windows.Forms.TreeNode treeNode25 = new System.Windows.Forms.TreeNode( "Play" );
            System.Windows.Forms.TreeNode treeNode26 = new System.Windows.Forms.TreeNode( "Pause" );
            System.Windows.Forms.TreeNode treeNode27 = new System.Windows.Forms.TreeNode( "Stop" );
            System.Windows.Forms.TreeNode treeNode28 = new System.Windows.Forms.TreeNode( "Animation Timer", -2, -2 );
            System.Windows.Forms.TreeNode treeNode29 = new System.Windows.Forms.TreeNode( "Center" );
            System.Windows.Forms.TreeNode treeNode30 = new System.Windows.Forms.TreeNode( "Rotation Tool" );
            System.Windows.Forms.TreeNode treeNode31 = new System.Windows.Forms.TreeNode( "Cross-section" );
            System.Windows.Forms.TreeNode treeNode32 = new System.Windows.Forms.TreeNode( "Reset" );
            System.Windows.Forms.TreeNode treeNode33 = new System.Windows.Forms.TreeNode( "Show/Hide ScreenTips" );
            System.Windows.Forms.TreeNode treeNode34 = new System.Windows.Forms.TreeNode( "Set Background Color" );
            System.Windows.Forms.TreeNode treeNode35 = new System.Windows.Forms.TreeNode( "Help" );
            System.Windows.Forms.TreeNode treeNode36 = new System.Windows.Forms.TreeNode( "About" );
            System.Windows.Forms.TreeNode treeNode37 = new System.Windows.Forms.TreeNode( Toolbar, -2, -2, new System.Windows.Forms.TreeNode[] {
                treeNode8, treeNode9, treeNode10, treeNode11, treeNode12, treeNode13, treeNode14, treeNode15,
                treeNode16, treeNode17, treeNode18, treeNode19, treeNode20, treeNode21, treeNode22, treeNode23,
                treeNode24, treeNode25, treeNode26, treeNode27, treeNode28, treeNode29, treeNode30, treeNode31,
                treeNode32, treeNode33, treeNode34, treeNode35, treeNode36 } );
            System.Windows.Forms.TreeNode treeNode38 = new System.Windows.Forms.TreeNode( UserInterfaceElement, -2, -2, new System.Windows.Forms.TreeNode[] {
                treeNode7, treeNode37 } );
            System.Windows.Forms.TreeNode treeNode39 = new System.Windows.Forms.TreeNode( "Auto-scale" );
            System.Windows.Forms.TreeNode treeNode40 = new System.Windows.Forms.TreeNode( "Optimize by excluding unused parts" );
            this.m_TreeNodeImageList = new System.Windows.Forms.ImageList( this.components );
            this.m_BackgroundPanel = new System.Windows.Forms.Panel();
            this.m_NewTree = new System.Windows.Forms.TreeView();
            this.m_VisualQualityGroup = new System.Windows.Forms.GroupBox();
            this.m_NonInteractiveCombo = new System.Windows.Forms.ComboBox();
            this.m_NonInteractiveLabel = new System.Windows.Forms.Label();
            this.m_InteractiveCombo = new System.Windows.Forms.ComboBox();
            this.m_InteractiveLabel = new System.Windows.Forms.Label();
            this.m_ZoomBox = new System.Windows.Forms.GroupBox();
            this.m_PercentageSign2 = new System.Windows.Forms.Label();
            this.m_PercentageSign = new System.Windows.Forms.Label();
            this.m_MaxZoomUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_MinZoomUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_MaxZoomLabel = new System.Windows.Forms.Label();
            this.m_MinZoomLabel = new System.Windows.Forms.Label();
            this.m_ClosePanel = new System.Windows.Forms.Button();
            this.m_DimensionsBox = new System.Windows.Forms.GroupBox();
            this.m_SidePanelWidthUnitLabel = new System.Windows.Forms.Label();
            this.m_SidePanelWidthUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_SidePanelWidthLabel = new System.Windows.Forms.Label();
            this.m_BackgroundPanel.SuspendLayout();
            this.m_VisualQualityGroup.SuspendLayout();
            this.m_ZoomBox.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.m_MaxZoomUpDown ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.m_MinZoomUpDown ) ).BeginInit();
            this.m_DimensionsBox.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.m_SidePanelWidthUpDown ) ).BeginInit();
            this.SuspendLayout();
            // 
            // m_TreeNodeImageList
            // 
            this.m_TreeNodeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_TreeNodeImageList.ImageSize = new System.Drawing.Size( 16, 16 );
            this.m_TreeNodeImageList.TransparentColor = System.Drawing.Color.White;
            // 
            // m_BackgroundPanel
            // 
            this.m_BackgroundPanel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_BackgroundPanel.BackColor = System.Drawing.Color.White;
            this.m_BackgroundPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_BackgroundPanel.Controls.Add( this.m_NewTree );
            this.m_BackgroundPanel.Location = new System.Drawing.Point( 8, 7 );
            this.m_BackgroundPanel.Name = "m_BackgroundPanel";
            this.m_BackgroundPanel.Size = new System.Drawing.Size( 255, 253 );
            this.m_BackgroundPanel.TabIndex = 10;
            // 
            // m_NewTree
            // 
            this.m_NewTree.CheckBoxes = true;
            this.m_NewTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_NewTree.ImageIndex = 0;
            this.m_NewTree.ImageList = this.m_TreeNodeImageList;
            this.m_NewTree.Location = new System.Drawing.Point( 0, 0 );
            this.m_NewTree.Name = "m_NewTree";
            treeNode1.ImageIndex = -2;
            treeNode1.Name = "Parts Explorer";
            treeNode1.SelectedImageIndex = -2;
            treeNode1.Text = "Parts";
            treeNode2.ImageIndex = -2;
            treeNode2.Name = "Properties";
            treeNode2.SelectedImageIndex = -2;
            treeNode2.Text = "Properties";
            treeNode3.ImageIndex = -2;
            treeNode3.Name = "Animation Player";
            treeNode3.SelectedImageIndex = -2;
            treeNode3.Text = "Animations";
            treeNode4.ImageIndex = -2;
            treeNode4.Name = "Tasks Explorer";
            treeNode4.SelectedImageIndex = -2;
            treeNode4.Text = "Tasks";
            treeNode5.ImageIndex = -2;
            treeNode5.Name = "Animation Slider";
            treeNode5.SelectedImageIndex = -2;
            treeNode5.Text = "Animation Slider";
            treeNode6.ImageIndex = -2;
            treeNode6.Name = "Tasks Bottom Bar";
            treeNode6.SelectedImageIndex = -2;
            treeNode6.Text = "Tasks Bottom Bar";
            treeNode7.ImageIndex = -2;
            treeNode7.Name = PanelGroup;
            treeNode7.SelectedImageIndex = -2;
            treeNode7.Text = PanelGroup;
            treeNode8.Name = "Move World";
            treeNode8.Text = "Move All";
            treeNode9.ImageKey = "Rotate_All.png";
            treeNode9.Name = "Rotate World";
            treeNode9.Text = "Rotate All";
            treeNode10.ImageKey = "Move_Part.png";
            treeNode10.Name = "Move Parts";
            treeNode10.Text = "Move Part";
            treeNode11.ImageKey = "Rotate_Part.png";
            treeNode11.Name = "Rotate Parts";
            treeNode11.Text = "Rotate Part";
            treeNode12.ImageKey = "Zoom_In.png";
            treeNode12.Name = "Zoom In";
            treeNode12.Text = "Zoom In";
            treeNode13.Name = "Zoom Out";
            treeNode13.Text = "Zoom Out";
            treeNode14.Name = "Select All";
            treeNode14.Text = "Select All";
            treeNode15.Name = "Invert Selection";
            treeNode15.Text = "Invert Selection";
            treeNode16.Name = "Select Attached and Constrained Parts";
            treeNode16.Text = "Attached Parts Selection";
            treeNode17.Name = "Attach";
            treeNode17.Text = "Attach";
            treeNode18.Name = "Attach All";
            treeNode18.Text = "Attach All";
            treeNode19.Name = "Explode Parts";
            treeNode19.Text = "Explode Parts";
            treeNode20.Name = "Context View";
            treeNode20.Text = "Context View";
            treeNode21.Name = "Normal View";
            treeNode21.Text = "Normal View";
            treeNode22.Name = "Line Drawing View";
            treeNode22.Text = "Line Drawing View";
            treeNode23.Name = "X-ray View";
            treeNode23.Text = "X-ray View";
            treeNode24.ImageIndex = -2;
            treeNode24.Name = "Animation Selector";
            treeNode24.SelectedImageIndex = -2;
            treeNode24.Text = "Animation Selector";
            treeNode25.Name = "Play";
            treeNode25.Text = "Play";
            treeNode26.Name = "Pause";
            treeNode26.Text = "Pause";
            treeNode27.Name = "Stop";
            treeNode27.Text = "Stop";
            treeNode28.ImageIndex = -2;
            treeNode28.Name = "Animation Progress Indicator";
            treeNode28.SelectedImageIndex = -2;
            treeNode28.Text = "Animation Timer";
            treeNode29.Name = "Center";
            treeNode29.Text = "Center";
            treeNode30.Name = "Rotation Tool";
            treeNode30.Text = "Rotation Tool";
            treeNode31.Name = "Cross-section";
            treeNode31.Text = "Cross-section";
            treeNode32.Name = "Reset";
            treeNode32.Text = "Reset";
            treeNode33.Name = "ScreenTips";
            treeNode33.Text = "Show/Hide ScreenTips";
            treeNode34.Name = "Background Color";
            treeNode34.Text = "Set Background Color";
            treeNode35.Name = "Help";
            treeNode35.Text = "Help";
            treeNode36.Name = "About";
            treeNode36.Text = "About";
            treeNode37.ImageIndex = -2;
            treeNode37.Name = Toolbar;
            treeNode37.SelectedImageIndex = -2;
            treeNode37.Text = Toolbar;
            treeNode38.ImageIndex = -2;
            treeNode38.Name = UserInterfaceElement;
            treeNode38.SelectedImageIndex = -2;
            treeNode38.Tag = "";
            treeNode38.Text = UserInterfaceElement;
            treeNode39.Name = "Auto Scale";
            treeNode39.Text = "Auto-scale";
            treeNode40.Name = "Optimize by excluding unused parts";
            treeNode40.Text = "Optimize by excluding unused parts";
            treeNode40.ToolTipText = "Optimize Viewer performance by not loading parts hidden in any animations, tasks, snapshots, or the startup snapshot.";
            this.m_NewTree.Nodes.AddRange( new System.Windows.Forms.TreeNode[] {
                treeNode38, treeNode39, treeNode40 } );
            this.m_NewTree.ShowNodeToolTips = true;
            this.m_NewTree.Size = new System.Drawing.Size( 251, 249 );
            this.m_NewTree.TabIndex = 6;
            this.m_NewTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler( this.OnNewTreeAfterCheck );
            // 
            // m_VisualQualityGroup
            // 
            this.m_VisualQualityGroup.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_VisualQualityGroup.Controls.Add( this.m_NonInteractiveCombo );
            this.m_VisualQualityGroup.Controls.Add( this.m_NonInteractiveLabel );
            this.m_VisualQualityGroup.Controls.Add( this.m_InteractiveCombo );
            this.m_VisualQualityGroup.Controls.Add( this.m_InteractiveLabel );
            this.m_VisualQualityGroup.Location = new System.Drawing.Point( 8, 266 );
            this.m_VisualQualityGroup.Name = "m_VisualQualityGroup";
            this.m_VisualQualityGroup.Size = new System.Drawing.Size( 255, 70 );
            this.m_VisualQualityGroup.TabIndex = 9;
            this.m_VisualQualityGroup.TabStop = false;
            this.m_VisualQualityGroup.Text = "Visual quality";
            // 
            // m_NonInteractiveCombo
            // 
            this.m_NonInteractiveCombo.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_NonInteractiveCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_NonInteractiveCombo.FormattingEnabled = true;
            this.m_NonInteractiveCombo.Items.AddRange( new object[] {
                "Low",
                "Medium",
                "High" } );
            this.m_NonInteractiveCombo.Location = new System.Drawing.Point( 171, 42 );
            this.m_NonInteractiveCombo.Name = "m_NonInteractiveCombo";
            this.m_NonInteractiveCombo.Size = new System.Drawing.Size( 78, 21 );
            this.m_NonInteractiveCombo.TabIndex = 5;
            this.m_NonInteractiveCombo.SelectedIndexChanged += new System.EventHandler( this.OnNonInteractiveComboSelectedIndexChanged );
            // 
            // m_NonInteractiveLabel
            // 
            this.m_NonInteractiveLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.m_NonInteractiveLabel.Location = new System.Drawing.Point( 6, 45 );
            this.m_NonInteractiveLabel.Name = "m_NonInteractiveLabel";
            this.m_NonInteractiveLabel.Size = new System.Drawing.Size( 127, 20 );
            this.m_NonInteractiveLabel.TabIndex = 3;
            this.m_NonInteractiveLabel.Text = "Non-interactive:";
            // 
            // m_InteractiveCombo
            // 
            this.m_InteractiveCombo.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_InteractiveCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_InteractiveCombo.FormattingEnabled = true;
            this.m_InteractiveCombo.Items.AddRange( new object[] {
                "Low",
                "Medium",
                "High" } );
            this.m_InteractiveCombo.Location = new System.Drawing.Point( 171, 19 );
            this.m_InteractiveCombo.Name = "m_InteractiveCombo";
            this.m_InteractiveCombo.Size = new System.Drawing.Size( 78, 21 );
            this.m_InteractiveCombo.TabIndex = 4;
            this.m_InteractiveCombo.SelectedIndexChanged += new System.EventHandler( this.OnInteractiveComboSelectedIndexChanged );
            // 
            // m_InteractiveLabel
            // 
            this.m_InteractiveLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.m_InteractiveLabel.Location = new System.Drawing.Point( 6, 22 );
            this.m_InteractiveLabel.Name = "m_InteractiveLabel";
            this.m_InteractiveLabel.Size = new System.Drawing.Size( 102, 19 );
            this.m_InteractiveLabel.TabIndex = 2;
            this.m_InteractiveLabel.Text = "Interactive:";
            // 
            // m_ZoomBox
            // 
            this.m_ZoomBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_ZoomBox.Controls.Add( this.m_PercentageSign2 );
            this.m_ZoomBox.Controls.Add( this.m_PercentageSign );
            this.m_ZoomBox.Controls.Add( this.m_MaxZoomUpDown );
            this.m_ZoomBox.Controls.Add( this.m_MinZoomUpDown );
            this.m_ZoomBox.Controls.Add( this.m_MaxZoomLabel );
            this.m_ZoomBox.Controls.Add( this.m_MinZoomLabel );
            this.m_ZoomBox.Location = new System.Drawing.Point( 8, 342 );
            this.m_ZoomBox.Name = "m_ZoomBox";
            this.m_ZoomBox.Size = new System.Drawing.Size( 255, 70 );
            this.m_ZoomBox.TabIndex = 10;
            this.m_ZoomBox.TabStop = false;
            this.m_ZoomBox.Text = "Zoom";
            // 
            // m_PercentageSign2
            // 
            this.m_PercentageSign2.AutoSize = true;
            this.m_PercentageSign2.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.m_PercentageSign2.Location = new System.Drawing.Point( 231, 43 );
            this.m_PercentageSign2.Name = "m_PercentageSign2";
            this.m_PercentageSign2.Size = new System.Drawing.Size( 18, 15 );
            this.m_PercentageSign2.TabIndex = 7;
            this.m_PercentageSign2.Text = "%";
            // 
            // m_PercentageSign
            // 
            this.m_PercentageSign.AutoSize = true;
            this.m_PercentageSign.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.m_PercentageSign.Location = new System.Drawing.Point( 231, 21 );
            this.m_PercentageSign.Name = "m_PercentageSign";
            this.m_PercentageSign.Size = new System.Drawing.Size( 18, 15 );
            this.m_PercentageSign.TabIndex = 6;
            this.m_PercentageSign.Text = "%";
            // 
            // m_MaxZoomUpDown
            // 
            this.m_MaxZoomUpDown.Increment = new decimal( new int[] { 25, 0, 0, 0 } );
            this.m_MaxZoomUpDown.Location = new System.Drawing.Point( 171, 43 );
            this.m_MaxZoomUpDown.Maximum = new decimal( new int[] { 1000, 0, 0, 0 } );
            this.m_MaxZoomUpDown.Minimum = new decimal( new int[] { 1, 0, 0, 0 } );
            this.m_MaxZoomUpDown.Name = "m_MaxZoomUpDown";
            this.m_MaxZoomUpDown.Size = new System.Drawing.Size( 60, 20 );
            this.m_MaxZoomUpDown.TabIndex = 5;
            this.m_MaxZoomUpDown.Value = new decimal( new int[] { 1000, 0, 0, 0 } );
            this.m_MaxZoomUpDown.ValueChanged += new System.EventHandler( this.OnMaxZoomValueChanged );
            this.m_MaxZoomUpDown.Validating += new System.ComponentModel.CancelEventHandler( this.OnNumericUpDownValidating );
            // 
            // m_MinZoomUpDown
            // 
            this.m_MinZoomUpDown.Increment = new decimal( new int[] { 25, 0, 0, 0 } );
            this.m_MinZoomUpDown.Location = new System.Drawing.Point( 171, 21 );
            this.m_MinZoomUpDown.Maximum = new decimal( new int[] { 1000, 0, 0, 0 } );
            this.m_MinZoomUpDown.Minimum = new decimal( new int[] { 1, 0, 0, 0 } );
            this.m_MinZoomUpDown.Name = "m_MinZoomUpDown";
            this.m_MinZoomUpDown.Size = new System.Drawing.Size( 60, 20 );
            this.m_MinZoomUpDown.TabIndex = 4;
            this.m_MinZoomUpDown.Value = new decimal( new int[] { 10, 0, 0, 0 } );
            this.m_MinZoomUpDown.ValueChanged += new System.EventHandler( this.OnMinZoomValueChanged );
            this.m_MinZoomUpDown.Validating += new System.ComponentModel.CancelEventHandler( this.OnNumericUpDownValidating );
            // 
            // m_MaxZoomLabel
            // 
            this.m_MaxZoomLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.m_MaxZoomLabel.Location = new System.Drawing.Point( 6, 43 );
            this.m_MaxZoomLabel.Name = "m_MaxZoomLabel";
            this.m_MaxZoomLabel.Size = new System.Drawing.Size( 127, 20 );
            this.m_MaxZoomLabel.TabIndex = 3;
            this.m_MaxZoomLabel.Text = "Maximum zoom:";
            // 
            // m_MinZoomLabel
            // 
            this.m_MinZoomLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.m_MinZoomLabel.Location = new System.Drawing.Point( 6, 23 );
            this.m_MinZoomLabel.Name = "m_MinZoomLabel";
            this.m_MinZoomLabel.Size = new System.Drawing.Size( 102, 19 );
            this.m_MinZoomLabel.TabIndex = 2;
            this.m_MinZoomLabel.Text = "Minimum zoom:";
            // 
            // m_ClosePanel
            // 
            this.m_ClosePanel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_ClosePanel.Location = new System.Drawing.Point( 188, 474 );
            this.m_ClosePanel.Name = "m_ClosePanel";
            this.m_ClosePanel.Size = new System.Drawing.Size( 75, 23 );
            this.m_ClosePanel.TabIndex = 11;
            this.m_ClosePanel.Text = "Close";
            this.m_ClosePanel.UseVisualStyleBackColor = true;
            this.m_ClosePanel.Click += new System.EventHandler( this.OnCloseButtonClicked );
            // 
            // m_DimensionsBox
            // 
            this.m_DimensionsBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.m_DimensionsBox.Controls.Add( this.m_SidePanelWidthUnitLabel );
            this.m_DimensionsBox.Controls.Add( this.m_SidePanelWidthUpDown );
            this.m_DimensionsBox.Controls.Add( this.m_SidePanelWidthLabel );
            this.m_DimensionsBox.Location = new System.Drawing.Point( 8, 419 );
            this.m_DimensionsBox.Name = "m_DimensionsBox";
            this.m_DimensionsBox.Size = new System.Drawing.Size( 255, 49 );
            this.m_DimensionsBox.TabIndex = 12;
            this.m_DimensionsBox.TabStop = false;
            this.m_DimensionsBox.Text = "Panel Display";
            // 
            // m_SidePanelWidthUnitLabel
            // 
            this.m_SidePanelWidthUnitLabel.AutoSize = true;
            this.m_SidePanelWidthUnitLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.m_SidePanelWidthUnitLabel.Location = new System.Drawing.Point( 231, 21 );
            this.m_SidePanelWidthUnitLabel.Name = "m_SidePanelWidthUnitLabel";
            this.m_SidePanelWidthUnitLabel.Size = new System.Drawing.Size( 20, 15 );
            this.m_SidePanelWidthUnitLabel.TabIndex = 6;
            this.m_SidePanelWidthUnitLabel.Text = "px";
            // 
            // m_SidePanelWidthUpDown
            // 
            this.m_SidePanelWidthUpDown.Increment = new decimal( new int[] { 5, 0, 0, 0 } );
            this.m_SidePanelWidthUpDown.Location = new System.Drawing.Point( 171, 21 );
            this.m_SidePanelWidthUpDown.Maximum = new decimal( new int[] { 2000, 0, 0, 0 } );
            this.m_SidePanelWidthUpDown.Minimum = new decimal( new int[] { 30, 0, 0, 0 } );
            this.m_SidePanelWidthUpDown.Name = "m_SidePanelWidthUpDown";
            this.m_SidePanelWidthUpDown.Size = new System.Drawing.Size( 60, 20 );
            this.m_SidePanelWidthUpDown.TabIndex = 6;
            this.m_SidePanelWidthUpDown.Value = new decimal( new int[] { 230, 0, 0, 0 } );
            this.m_SidePanelWidthUpDown.ValueChanged += new System.EventHandler( this.OnSidePanelWidthValueChanged );
            this.m_SidePanelWidthUpDown.Validating += new System.ComponentModel.CancelEventHandler( this.OnNumericUpDownValidating );
            // 
            // m_SidePanelWidthLabel
            // 
            this.m_SidePanelWidthLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_SidePanelWidthLabel.Location = new System.Drawing.Point( 6, 23 );
            this.m_SidePanelWidthLabel.Name = "m_SidePanelWidthLabel";
            this.m_SidePanelWidthLabel.Size = new System.Drawing.Size( 159, 19 );
            this.m_SidePanelWidthLabel.TabIndex = 2;
            this.m_SidePanelWidthLabel.Text = "Right column width:";
            // 
            // MobilizerSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 275, 508 );
            this.Controls.Add( this.m_DimensionsBox );
            this.Controls.Add( this.m_ClosePanel );
            this.Controls.Add( this.m_ZoomBox );
            this.Controls.Add( this.m_VisualQualityGroup );
            this.Controls.Add( this.m_BackgroundPanel );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MobilizerSettings";
            this.ShowInTaskbar = false;
            this.Text = "Viewer Settings";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler( this.OnHelpRequsted );
            this.m_BackgroundPanel.ResumeLayout( false );
            this.m_VisualQualityGroup.ResumeLayout( false );
            this.m_ZoomBox.ResumeLayout( false );
            this.m_ZoomBox.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.m_MaxZoomUpDown ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.m_MinZoomUpDown ) ).EndInit();
            this.m_DimensionsBox.ResumeLayout( false );
            this.m_DimensionsBox.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.m_SidePanelWidthUpDown ) ).EndInit();
            this.ResumeLayout( false );
        }

        #endregion
    }
}
