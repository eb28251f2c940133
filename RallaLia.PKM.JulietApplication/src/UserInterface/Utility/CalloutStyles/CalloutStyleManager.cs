using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.JulietApplication.Properties;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles
{
    /// <summary>
    /// Handles updates to callout styles
    /// </summary>
    public class CalloutStyleManager : SimpleEventAwareBase
    {
        #region Members
        #region Private
        private IKnowledgeObjectContext m_Context;
        private CalloutStyleCollection m_CalloutStyles;
        private string m_DefaultStyleID = CalloutStyle.FactorySettingID;
        #endregion
        #region Public
        CalloutCollection m_SelectedCallouts;
        /// <summary>
        /// The callouts that are currently selected
        /// </summary>
        public CalloutCollection SelectedCallouts
        {
            get { return m_SelectedCallouts; }
        }

        /// <summary>
        /// The style objects that have been created
        /// </summary>
        public CalloutStyleCollection AvailableStyles
        {
            get { return m_CalloutStyles; }
        }

        /// <summary>
        /// The current default style id
        /// </summary>
        public string DefaultStyleID
        {
            get { return m_DefaultStyleID; }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                m_DefaultStyleID = value;

                try
                {
                    // The new default is stored and saved at once, so it is in effect on the next
                    // load.
                    CalloutStyleSettings.Default.DefaultStyleID = m_DefaultStyleID;
                    SaveStyles();
                }
                catch (Exception ex)
                {
                    ShowConfigurationError(JulietApplicationStrings.UserConfigSaveError, ex.InnerException.Message);
                }
            }
        }
        #endregion
        #endregion

        #region Methods
        #region Private
        /// <summary>
        /// Handles when the callout has been added.  It 
        /// applies the style from the default style setting into
        /// the callout.
        /// </summary>
        /// <param name="sender">Caller of the event handler</param>
        /// <param name="createdArguments">arguments from the callout created event</param>
        private void OnCalloutCreated(
            Object sender,
            CalloutCreated.Arguments createdArguments)
        {
            Precondition.ArgumentNotNull(createdArguments, "createdArguments");
            Precondition.ObjectNotNull(DefaultStyleID, "DefaultStyleID");

            // An empty default ID means no style is applied to new callouts. Callouts created
            // while the configuration loads keep their stored look.
            if (DefaultStyleID != String.Empty && !m_Context.ConfigurationLoading)
            {
                ICallout callout = createdArguments.ValueObject.Callout;
                ApplyStyleToCallout(callout, DefaultStyleID);
            }
        }

        /// <summary>
        /// Handles updates to the selected callout collection, adding newly
        /// selected callouts into that collection.
        /// </summary>
        /// <param name="sender">Caller of the event handler</param>
        /// <param name="selectedArguments">selected callouts to add</param>
        private void OnCalloutSelected(
            Object sender,
            CalloutSelected.Arguments selectedArguments)
        {
            Precondition.ArgumentNotNull(selectedArguments, "selectedArguments");
            Precondition.ObjectNotNull(DefaultStyleID, "DefaultStyleID");
            Invariant.ObjectNotNull(m_SelectedCallouts, "m_SelectedCallouts");

            // Clear out what has been selected here before so this does not get
            // out of sync with what is actually on screen.
            m_SelectedCallouts.Clear();

            foreach (ICallout calloutItem in selectedArguments.ValueObject.NewSelection)
            {
                // The cast requires every selected item to be the concrete Callout type, or it
                // throws.
                m_SelectedCallouts.Add((Callout)calloutItem);
            }
        }

        /// <summary>
        /// Show an error message that the configuration is corrupt
        /// Then ask the developer if they wish to see the error, and 
        /// if they say yes a support message appears with more details.
        /// </summary>
        /// <param name="message">What went wrong</param>
        /// <param name="details">Details of the error</param>
        private void ShowConfigurationError(string message, string details)
        {
            DialogResult result = MessageBox.Show(
                                    message,
                                    Application.ProductName,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Hand
                                    );

            if (result == DialogResult.Yes)
            {
                MessageBox.Show(
                            details,
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk
                            );
            }
        }
        #endregion
        #region Protected
        /// <summary>
        /// Registers protected events.  Juliet will listen to various
        /// callout events, and handle those events.
        /// </summary>
        /// <param name="eventHub">Event hub to register with</param>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            eventHub.RegisterAsListenerForEvent(
                typeof(CalloutCreated),
                new CalloutCreated.Delegate(OnCalloutCreated));
            eventHub.RegisterAsListenerForEvent(
                typeof(CalloutSelected),
               new CalloutSelected.Delegate(OnCalloutSelected));

            base.OnRegisterEvents(eventHub);
        }

        /// <summary>
        /// Handles when the callout manager trys to update the 
        /// style associated with a callout, either due to deletion
        /// or changing the style from another place then the style
        /// manager.
        /// </summary>
        /// <param name="sender">Caller of the event handler</param>
        /// <param name="args">Which callout and what style it's going to be transferred to</param>
        void OnCalloutStylesChanged(
            object sender,
            CalloutManager.CalloutStylesChangedEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            foreach (ICallout calloutItem in args.Callouts)
            {
                Invariant.ObjectNotNull(calloutItem, "callout");
                ApplyStyleToCallout(calloutItem, args.StyleID);
            }
        }

        /// <summary>
        /// Unregisters protected events.  This is normally handled
        /// automatically by the event hub that is passed in.
        /// </summary>
        /// <param name="eventHub">event hub to unregister with</param>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            eventHub.UnRegisterAsListenerForEvent(
                typeof(CalloutCreated),
                new CalloutCreated.Delegate(OnCalloutCreated));
            eventHub.UnRegisterAsListenerForEvent(
                typeof(CalloutSelected),
                new CalloutSelected.Delegate(OnCalloutSelected));

            base.OnUnregisterEvents(eventHub);
        }
        #endregion
        #region Public
        /// <summary>
        /// Constructor of callout style manager
        /// </summary>
        /// <param name="eventHubKey">Event hub to communicate with</param>
        /// <param name="context">KO to contain this</param>
        public CalloutStyleManager(
            Object eventHubKey,
            IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            Precondition.ArgumentNotNull(context, "context");

            m_Context = context;
            m_CalloutStyles = new CalloutStyleCollection();
            m_SelectedCallouts = new CalloutCollection();

            RegisterForEventNotification(eventHubKey);

            CalloutManager calloutManager = m_Context.CalloutManager as CalloutManager;
            Invariant.ObjectNotNull(calloutManager, "calloutManager");

            // The manager listens directly to the callout manager, so callouts whose style is
            // changed or deleted elsewhere are re-styled here.
            calloutManager.CalloutStylesChanging += OnCalloutStylesChanged;

            // Loading runs last in the constructor, after event registration, so the collection
            // and default ID are set before the constructor returns.
            LoadStyles();
        }

        /// <summary>
        /// Loads the styles that are saved in the application settings.
        /// This updates the settings collection with anything necessary
        /// </summary>
        public void LoadStyles()
        {
            Precondition.ObjectNotNull(m_CalloutStyles, "m_CalloutStyles");

            // Try and retrieve the callout styles from the saved settings.
            // If there are none, add a default, otherwise, add what the developer
            // last set up.
            try
            {
                if (CalloutStyleSettings.Default.CalloutStyles != null)
                {
                    // A null setting means nothing has been saved yet, so the empty collection
                    // from the constructor is kept. Otherwise the settings object itself becomes
                    // the live collection.
                    m_CalloutStyles = CalloutStyleSettings.Default.CalloutStyles;
                }

                string defaultStyleID = CalloutStyleSettings.Default.DefaultStyleID;

                if (defaultStyleID != null && defaultStyleID != string.Empty)
                {
                    m_DefaultStyleID = defaultStyleID;
                }

                // When the stored ID names no loaded style, the default falls back to the factory
                // style, which is added in the finally block below.
                if (!m_CalloutStyles.ContainsKey(defaultStyleID))
                {
                    m_DefaultStyleID = CalloutStyle.FactorySettingID;
                }
            }
            catch (Exception ex)
            {
                ConfigurationErrorsException configException =
                    ex.InnerException as ConfigurationErrorsException;

                if (configException != null)
                {
                    ShowConfigurationError(
                        JulietApplicationStrings.UserConfigCorrupt,
                        ex.InnerException.Message);

                    // When the user configuration file cannot be parsed, the process is ended
                    // after the message, so the application does not run on corrupt settings.
                    // Other load failures are ignored and the built-in collection and default are
                    // kept.
                    Process.GetCurrentProcess().Kill();
                }
            }
            finally
            {
                // Always make a factory default style
                CalloutStyle factoryStyle = CalloutStyle.MakeFactoryDefaultStyle();
                // Settings written by SaveStyles never contain the factory entry, so this Add
                // gives the collection exactly one factory style. The finally block also runs when
                // loading throws, leaving at least this style available.
                m_CalloutStyles.Add(CalloutStyle.FactorySettingID, factoryStyle);
            }
        }

        /// <summary>
        /// Saving what is currently in the collection.  This will write
        /// the current collection to the user settings, which should be serialized
        /// to xml.
        /// </summary>
        public void SaveStyles()
        {
            Precondition.ObjectNotNull(m_CalloutStyles, "m_CalloutStyles");

            if (m_CalloutStyles != null)
            {
                // Save Copy of Factory Setting
                CalloutStyle factorySetting = m_CalloutStyles[CalloutStyle.FactorySettingID];

                // Remove factory setting before the save
                m_CalloutStyles.Remove(CalloutStyle.FactorySettingID);

                try
                {
                    CalloutStyleSettings.Default.CalloutStyles = m_CalloutStyles;
                    CalloutStyleSettings.Default.Save();
                }
                catch (Exception ex)
                {
                    ConfigurationErrorsException configException =
                            ex.InnerException as ConfigurationErrorsException;

                    if (configException != null)
                    {
                        ShowConfigurationError(
                            JulietApplicationStrings.UserConfigSaveError,
                            ex.InnerException.Message);
                    }
                }

                // restore the factory setting
                m_CalloutStyles.Add(CalloutStyle.FactorySettingID, factorySetting);
            }
        }

        /// <summary>
        /// Creates the style from the callout, adds it to the collection
        /// </summary>
        /// <param name="callout">Callout to create style from</param>
        /// <param name="name">what to name this style</param>
        /// <param name="useText">Whether or not to add the default text into the style</param>
        /// <returns>ID of the new style</returns>
        public string CreateStyleFromCallout(ICallout callout, string name, bool useText)
        {
            Precondition.ArgumentNotNull(callout, "callout");
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            Precondition.ObjectNotNull(m_CalloutStyles, "m_CalloutStyles");

            CalloutStyle newStyle = new CalloutStyle(callout, name, useText);
            Postcondition.ObjectNotNull(newStyle, "newStyle");

            m_CalloutStyles.Add(newStyle.ID, newStyle);
            // When the style name equals the callout's ID, the style is added only in memory and
            // is not written to the settings.
            if (name != callout.ID)
            {
                SaveStyles();
            }

            return newStyle.ID;
        }

        /// <summary>
        /// This is updating a style and all of the callouts that are relative to
        /// the style to match the callout currently selected.
        /// </summary>
        /// <param name="callout">callout to update style with</param>
        /// <param name="useText">whether or not to update default text with style</param>
        /// <param name="styleID">style to update</param>
        public void UpdateStyleFromCallout(ICallout callout, string styleID, bool useText)
        {
            Precondition.ArgumentNotNull(callout, "callout");
            Precondition.ArgumentNotNull(styleID, "styleID");
            Precondition.ArgumentNotEmpty(styleID, "styleID");
            Precondition.ObjectNotNull(m_CalloutStyles, "m_CalloutStyles");

            if (m_CalloutStyles.ContainsKey(styleID))
            {
                // The old default text is captured before the style changes, so it can be trimmed
                // from the other callouts before the new text is inserted. Otherwise both texts
                // would end up stacked in each box.
                string oldDefaultText = m_CalloutStyles[styleID].DefaultText;

                m_CalloutStyles[styleID].SetStyleFromCallout(callout, useText);
                SaveStyles();

                // We need to update the style id of the callout.  If
                // you save the callout after updating the style, we do not
                // want to reapply a callout that has been changed
                callout.CalloutStyleID = styleID;

                // Update all other callouts that are relative
                foreach (ICallout calloutItem
                    in m_Context.CalloutManager.Callouts)
                {
                    // The source callout is skipped because it already matches the updated style.
                    if (calloutItem.CalloutStyleID == styleID &&
                        calloutItem.ID != callout.ID)
                    {
                        ICalloutBox calloutBox = calloutItem.CalloutBox;
                        Invariant.ObjectNotNull(calloutBox, "calloutBox");

                        // clear out the old default text before applying new style
                        if (useText)
                        {
                            ClearDefaultText(oldDefaultText, calloutBox);
                        }

                        ApplyStyleToCallout(calloutItem, styleID);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the current style into a new style, basically a duplicate.
        /// This will save prior to returning.
        /// </summary>
        /// <param name="styleID">Style to copy</param>
        /// <returns>ID of new copied style</returns>
        public string CopyStyle(string styleID)
        {
            Precondition.ArgumentNotNull(styleID, "styleID");
            Precondition.ArgumentNotEmpty(styleID, "styleID");
            Precondition.ObjectNotNull(m_CalloutStyles, "m_CalloutStyles");

            // The clone is stored under its own ID, so the original and the copy are edited
            // independently from here on.
            CalloutStyle currStyle = (CalloutStyle)m_CalloutStyles[styleID].Clone();
            Postcondition.ObjectNotNull(currStyle, "copy");

            m_CalloutStyles.Add(currStyle.ID, currStyle);
            SaveStyles();
            return currStyle.ID;
        }

        /// <summary>
        /// Renames a style that resides inside of the collection
        /// </summary>
        /// <param name="styleID">Style to rename</param>
        /// <param name="newName">New style name to set style to</param>
        public void RenameStyle(string styleID, string newName)
        {
            Precondition.ArgumentNotNull(styleID, "styleID");
            Precondition.ArgumentNotEmpty(styleID, "styleID");
            Precondition.ArgumentNotNull(newName, "newName");
            Precondition.ArgumentNotEmpty(newName, "newName");

            // Renaming assumes the ID exists; the indexer is used with no lookup check.
            m_CalloutStyles[styleID].Name = newName;
            SaveStyles();
        }

        /// <summary>
        /// Deletes a style from the list.
        /// </summary>
        /// <param name="styleID">style to delete</param>
        public void DeleteStyle(string styleID)
        {
            Precondition.ArgumentNotNull(styleID, "styleID");
            Precondition.ArgumentNotEmpty(styleID, "styleID");

            if (m_CalloutStyles.ContainsKey(styleID))
            {
                // Callouts that still carry this ID are detached from it the next time
                // ApplyStyleToCallout sees it, because the ID is then unknown.
                m_CalloutStyles.Remove(styleID);
                SaveStyles();
            }
        }

        /// <summary>
        /// Applies the style to the callout selected.  This will update all callout values
        /// relative to the style that was applied to the callout.
        /// </summary>
        /// <param name="callout">Callout to apply style to</param>
        /// <param name="styleID">Style to apply to callout</param>
        public void ApplyStyleToCallout(ICallout callout, string styleID)
        {
            Precondition.ArgumentNotNull(callout, "callout");
            Precondition.ArgumentNotNull(styleID, "styleID");

            //
            // Save off the old style so the default text is cleared correctly
            //
            string oldStyle = callout.CalloutStyleID;


            // If style isn't in the current list, the id is not valid,
            // or it is empty, default the callout back to the factory
            if (!m_CalloutStyles.ContainsKey(styleID) || styleID == string.Empty)
            {
                callout.CalloutStyleID = string.Empty;
                return;
            }

            CalloutStyle currentStyle = m_CalloutStyles[styleID];
            Invariant.ObjectNotNull(currentStyle, "style");

            ICalloutBox calloutBox = callout.CalloutBox;
            Invariant.ObjectNotNull(calloutBox, "calloutBox");

            callout.BorderColor = currentStyle.BorderColor;
            callout.BorderWidth = currentStyle.BorderWidth;
            callout.BackgroundColor = currentStyle.FillColor;
            callout.TextMargin = currentStyle.TextMargin;

            // Only text that the previous style inserted at the start of the box is trimmed. An
            // old ID that is no longer in the collection leaves the text untouched.
            if (AvailableStyles.ContainsKey(oldStyle))
            {
                CalloutStyle oldCalloutStyle = AvailableStyles[oldStyle];
                ClearDefaultText(oldCalloutStyle.DefaultText, calloutBox);
            }

            // set up the box before we use the toolbar buttons
            if (!string.IsNullOrEmpty(currentStyle.DefaultText))
            {
                calloutBox.InsertText(currentStyle.DefaultText);
            }
            // Alignment applies to the selection, so the whole text is selected, aligned and then
            // deselected.
            calloutBox.SelectAll();
            calloutBox.SelectionAlignment = currentStyle.TextAlignment;
            calloutBox.DeselectAll();

            // These need to be applied prior to the font so the style
            // border carries.
            calloutBox.ApplyChanges(false);

            // Text colour is set only together with a font. A style without a default font leaves
            // the box's current colour and font unchanged.
            if (currentStyle.DefaultFont != null)
            {
                //
                // We apply the font, and color here because if the developer
                // decides not to use default text inside the callout, we still want
                // the font and color to get updated if they have a default font and
                // color.
                //
                calloutBox.SelectAll();
                calloutBox.SelectionColor = currentStyle.TextColor;
                calloutBox.SelectionFont = currentStyle.DefaultFont;
                calloutBox.DeselectAll();
                calloutBox.ApplyChanges(false);
            }

            // A copy of the style's image is handed to the box, so the style and the callout do
            // not share one Image instance.
            if (currentStyle.Image != null && currentStyle.ImageName != null)
            {
                calloutBox.SetImage(
                    (Image)currentStyle.Image.Clone(),
                    currentStyle.ImageName,
                    currentStyle.ImageGuid);
            }
            else if (calloutBox.Image != null)
            {
                // callout has an image, but the style does not, kill it
                calloutBox.SetImage(null, string.Empty);
            }

            calloutBox.ImageAlignment = currentStyle.ImageAlignment;

            // A line width of -1 means the style does not define the connector line, so the
            // callout's existing connector settings are kept.
            if (callout.Connector != null && currentStyle.LineWidth != -1)
            {
                // this means that the line was changed from the master
                callout.Connector.OutlineColor = currentStyle.LineColor;
                callout.Connector.OutlineWidth = currentStyle.LineWidth;
                callout.LineDashStyle = currentStyle.LineDashStyle;
                callout.UpdateCalloutConnectorPosition();
            }

            // Update the state of whether or not this callout is acknowledgeable
            m_Context.CalloutManager.UpdateCalloutIsAcknowlegeableStates(new List<ICallout>() { callout }, currentStyle.IsAcknowledgeable);

            callout.SetIsFixed(currentStyle.IsFixed, true);
            callout.AcknowledgeText = currentStyle.AcknowledgeText;

            // The style ID is recorded only after every property has been applied.
            callout.CalloutStyleID = styleID;

            FireUpdatePropertiesExplorer(callout);
        }

        /// <summary>
        /// This creates a callout properties object and updates
        /// the property grid for display
        /// </summary>
        /// <param name="callout">callout to build from</param>
        void FireUpdatePropertiesExplorer(ICallout callout)
        {
            Precondition.ArgumentNotNull(callout, "callout");

            PropertiesObject.Callout calloutProperties = new PropertiesObject.Callout(
                new List<ICallout> { callout },
                m_Context.CalloutManager, this);

            // The property panel is refreshed through the event hub and opened on its properties
            // tab.
            EventHubController.Instance[EventHubKey].Events[typeof(UpdatePropertyExplorer)].Invoke(
                this,
                new UpdatePropertyExplorer.Arguments(
                       new UpdatePropertyExplorer.Arguments.Values(
                              calloutProperties, typeof(System.Windows.Forms.PropertyGridInternal.PropertiesTab))));
        }

        /// <summary>
        /// Clears out the default text from the box so we
        /// can move onto the new style we're applying
        /// </summary>
        /// <param name="defaultText">text to clear</param>
        /// <param name="box">box to clear text from</param>
        void ClearDefaultText(string defaultText, ICalloutBox box)
        {
            Precondition.ArgumentNotNull(box, "box");

            if (!string.IsNullOrEmpty(defaultText))
            {
                // Only a leading occurrence of the text is removed, and nothing is done when the
                // text is null or empty.
                box.TrimTextStart(defaultText);
            }
        }

        /// <summary>
        /// Implementing IDisposable
        /// </summary>
        public override void Dispose()
        {
            if (m_SelectedCallouts != null)
            {
                m_SelectedCallouts.Clear();
                m_SelectedCallouts = null;
            }

            // The factory entry is removed only when it is present, and only in that case is the
            // reference cleared.
            if (m_CalloutStyles != null &&
                m_CalloutStyles.ContainsKey(CalloutStyle.FactorySettingID))
            {
                m_CalloutStyles.Remove(CalloutStyle.FactorySettingID);
                m_CalloutStyles = null;
            }

            if (m_Context != null)
            {
                CalloutManager calloutManager = m_Context.CalloutManager as CalloutManager;
                if (calloutManager != null)
                {
                    calloutManager.CalloutStylesChanging -= OnCalloutStylesChanged;
                }
            }

            // Client is owned elsewhere, just clear the memory ref
            m_Context = null;

            base.Dispose();
        }
        #endregion
        #endregion
    }
}
