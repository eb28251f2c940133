using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	/// <summary>
	/// Represents an extension component for <see cref="ToolStrip"/> controls.
	/// This class allows an easy and automatic hooking of a <see cref="ToolStripButton"/>'s <see cref="ToolStripButton.Click"/>
	/// event to a keyboard shortcut combination specified by the user.
	/// </summary>
	[ProvideProperty("ButtonShortcut", typeof(ToolStripItem))]
	public class ToolStripButtonShortcut : Component, IExtenderProvider
	{
		#region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolStripButtonShortcut"/> class.
        /// </summary>
        public ToolStripButtonShortcut()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolStripButtonShortcut"/> class.
        /// </summary>
        /// <param name="container">container</param>
		public ToolStripButtonShortcut(IContainer container)
		{
			Precondition.ArgumentNotNull(container, "container");

			// Adding to the container ties this component's disposal to the container's lifetime.
			container.Add(this);

			InitializeComponent();
		}


		#endregion Constructors


        #region Properties

        private ContainerControl m_Owner;
        /// <summary>
        /// The <see cref="ContainerControl"/> that will be the destination for the events.
        /// </summary>
        public ContainerControl Owner
        {
            get { return this.m_Owner; }
            set { this.m_Owner = value; }
        }

		#endregion Properties


        #region Methods

        /// <summary>
        /// Registers for event notifications.
        /// </summary>
        /// <param name="eventManager">The event manager.</param>
        public void RegisterEventNotification(EventRegistrationManager eventManager)
        {
            Precondition.ArgumentNotNull(eventManager, "eventManager");

            // Registering twice subscribes the handler twice; each subscription needs its own
            // unregister call.
            eventManager.KeyDown += OnKeyDown;
        }

        /// <summary>
        /// Unregisters for event notifications.
        /// </summary>
        /// <param name="eventManager">The event manager.</param>
        public void UnregisterEventNotification(EventRegistrationManager eventManager)
        {
            Precondition.ArgumentNotNull(eventManager, "eventManager");

            eventManager.KeyDown -= OnKeyDown;
        }

        /// <summary>
        /// Determines whether this instance can extend the specified extendee.
        /// </summary>
        /// <param name="extendee">The object to extend.</param>
        /// <returns>Returns true if the extender can accept the extendee object, otherwise false.</returns>
        public bool CanExtend(object extendee)
        {
            // Only buttons and split buttons are extended, which matches the check made before a
            // click is performed.
            if (extendee is ToolStripButton || extendee is ToolStripSplitButton)
            {
                return true;
            }

            return false;
        }

		/// <summary>
        /// Gets the shortcut keys for the specified button, if any has been assigned.
		/// </summary>
        /// <param name="button">The button.</param>
        /// <returns>Returns the keys shortcut; otherwise <see cref="Keys.None"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when button is null.
        /// </exception>
		[Description("Assign the shortcut keys combination to this toolbar button.")]
		public Keys GetButtonShortcut(ToolStripItem button)
		{
			// A button with no assignment reports Keys.None. A null button throws from the
			// dictionary lookup.
			if (m_ShortcutMap.ContainsKey(button))
				return m_ShortcutMap[button];
			else
				return Keys.None;
		}

        /// <summary>
        /// Sets the shortcut keys for the specified button. Setting the shortcut to <see cref="Keys.None"/>
        /// removes any assignment previously made on the button.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="shortcut">The shortcut.</param>
		public void SetButtonShortcut(ToolStripItem button, Keys shortcut)
		{
			// Assigning Keys.None to a button with no entry does nothing, so the map never holds
			// Keys.None values.
			if (m_ShortcutMap.ContainsKey(button) && shortcut == Keys.None)
			{
				// Remove the button assignment from the shortcut map.
				m_ShortcutMap.Remove(button);
			}
			else if (shortcut != Keys.None)
			{
				m_ShortcutMap[button] = shortcut;
			}
		}

		private void OnKeyDown(object sender, KeyDown.Arguments arguments)
		{
			// Shortcuts fire only while focus is inside the owner, and only if no earlier handler
			// has consumed the key. With no owner assigned, no shortcut ever fires.
			if (m_Owner == null || !m_Owner.ContainsFocus || arguments.Handled) return;

			foreach (var map in m_ShortcutMap)
			{
				// The pressed keys must equal the stored combination exactly, modifiers included.
				// Disabled buttons are skipped, so the same keys can still reach a later enabled
				// button.
				if (map.Value == arguments.ValueObject.KeysPressed && map.Key.Enabled)
				{
					Invariant.Check(map.Key is ToolStripButton || map.Key is ToolStripSplitButton, "The button is not a supported button.");
					// PerformClick raises the button's Click event as if the user had clicked it.
					map.Key.PerformClick();

					// Marking the key handled and breaking means one key press clicks at most one
					// button, even when several buttons share a combination. Which one wins
					// depends on dictionary enumeration order.
					arguments.Handled = true;
					break;
				}
			}
		}

        #endregion Methods


        #region Overridden Members

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Overridden Members


        #region Disposable/Finalizable Members

        private IContainer components;

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        #endregion Disposable/Finalizable Members


        #region Private Members

        private const string PropertyDescription = "Assign the shortcut keys combination to this toolbar button.";

        private Dictionary<ToolStripItem, Keys> m_ShortcutMap = new Dictionary<ToolStripItem, Keys>();

		#endregion Private Members
	}
}
