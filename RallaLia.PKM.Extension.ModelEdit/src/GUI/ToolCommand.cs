/*
 * Keeps one command's Visible, Enabled and ShortcutKeys state and mirrors it onto any number of
 * tool strip or menu items through Windows Forms data binding. Each item is wrapped in a private
 * ToolItem, bound through one BindingSource whose data source is the command itself. A setter on
 * the command raises PropertyChanged and then resets that source, so every wrapper, and through it
 * the real item, is rewritten. Clicks on any wrapped item surface as the command's Click event.
 * StatusQueried lets handlers set the state before an item is used.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using RallaLia.Extensibility.Producer.UserInterfaces;

namespace RallaLia.PKM.Extension.ModelEdit.GUI
{
    public class ToolCommand : Component, INotifyPropertyChanged
    {
        /// <summary>
        /// These names serve both as the PropertyChanged names and as the binding property and data
        /// member names, so each must match a property on ToolCommand and on ToolItem exactly or
        /// the binding no longer finds it.
        /// </summary>
        private class Constants
        {
            public readonly static string VisibleProperty = "Visible";
            public readonly static string EnabledProperty = "Enabled"; 
            public readonly static string ShortcutProperty = "ShortcutKeys";
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Click;
        public event EventHandler StatusQueried;

        /// <summary>
        /// Both flags start true, matching the DefaultValue attributes, so a new item is shown and
        /// enabled until a handler changes them.
        /// </summary>
        private bool m_Enabled = true;
        private bool m_Visible = true;

        [DefaultValue(true)]
        [Description("Sets/Gets the visible state of the command button")]
        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                // The change is raised even when the value is unchanged, so every set rewrites all
                // bound items.
                m_Visible = value;
                OnPropertyChanged(new PropertyChangedEventArgs(Constants.VisibleProperty));
            }
        }

        [DefaultValue(true)]
        [Description("Gets/Sets whether the command button is enabled")]
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                OnPropertyChanged(new PropertyChangedEventArgs(Constants.EnabledProperty));
            }
        }

        private Keys m_Shortcut = Keys.None;
        [DefaultValue(Keys.None)]
        [Description("Gets/Sets the short cut keys of the button")]
        public Keys ShortcutKeys
        {
            get { return m_Shortcut; }
            set
            {
                m_Shortcut = value;
                OnPropertyChanged(new PropertyChangedEventArgs(Constants.ShortcutProperty));
            }
        }

        public ToolCommand()
        {
            // Every wrapper made later binds to this one source, so all items share a single view
            // of the command's state.
            m_BindingSource = new BindingSource();
            m_BindingSource.DataSource = this;
        }

        public void RefreshStatus()
        {
            OnStatusQueried();
        }

        /// <summary>
        /// The menu and tool variants build the same wrapper and differ only in the interface
        /// returned; parentName is reported as the parent menu name or the tool strip name.
        /// </summary>
        public IMenuItem CreateMenuItem<TMenuItem>(string parentName) where TMenuItem : ToolStripItem, new()
        {
            return CreateToolItemInternal<TMenuItem>(parentName);
        }

        public IToolItem CreateToolItem<TToolItem>(string parentName) where TToolItem : ToolStripItem, new()
        {
            return CreateToolItemInternal<TToolItem>(parentName);
        }

        private ToolItem CreateToolItemInternal<TToolStripItem>(string parentName) where TToolStripItem : ToolStripItem, new()
        {
            // Order matters: the ToolItem constructor raises StatusQueried before BindProperties
            // runs, so handlers can set the command's state first and the bindings added
            // afterwards carry those values to the new item.
            TToolStripItem buttonMnu = new TToolStripItem();
            buttonMnu.Click += OnClick;
            ToolItem item = new ToolItem(buttonMnu, OnStatusQueried, parentName);
            BindProperties(item);
            return item;
        }

        /// <summary>
        /// Wraps an existing item with no parent name; if the item implements INotifyRefreshStatus,
        /// its refresh requests are turned into StatusQueried.
        /// </summary>
        public void BindToToolItem(ToolStripItem toolButton)
        {
            ToolItem item = new ToolItem(toolButton, OnStatusQueried, null);
            toolButton.Click += OnClick;
            if (toolButton is INotifyRefreshStatus)
            {
                INotifyRefreshStatus notify = (INotifyRefreshStatus)toolButton;
                notify.NotifyRefreshStatus += (sender, args) => OnStatusQueried();
            }
            BindProperties(item);
        }

        /// <summary>
        /// The bound target is the wrapper, not the ToolStripItem, so values reach the real item
        /// only through the wrapper's own property setters.
        /// </summary>
        private void BindProperties(ToolItem toolItem)
        {
            toolItem.DataBindings.Add(Constants.EnabledProperty, m_BindingSource, Constants.EnabledProperty);
            toolItem.DataBindings.Add(Constants.ShortcutProperty, m_BindingSource, Constants.ShortcutProperty);
            toolItem.DataBindings.Add(Constants.VisibleProperty, m_BindingSource, Constants.VisibleProperty);
        }

        /// <summary>
        /// The sender passed on is the command, not the clicked item, so handlers cannot tell which
        /// bound item was used.
        /// </summary>
        protected virtual void OnClick(object sender, EventArgs args)
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        protected virtual void OnStatusQueried()
        {
            if (StatusQueried != null)
                StatusQueried(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, args);
            // Mono's bindings do not follow one changed property of the source; a reset makes every
            // bound item read the command's values again.
            m_BindingSource.ResetBindings(false);
        }

        /// <summary>
        /// Lets a ToolStripItem, which is not a control, take part in data binding by implementing
        /// IBindableComponent and forwarding the bound properties to the wrapped item.
        /// </summary>
        private class ToolItem : IBindableComponent, IMenuItem, IToolItem
        {
            private string m_ParentName;
            private Keys m_Shortcut;
            private System.Windows.Forms.ToolStripItem m_MainItem;
            private System.Windows.Forms.MethodInvoker m_RefreshMethod;
            private System.ComponentModel.ISite m_Site;
            private BindingContext m_BindingContext;
            private ControlBindingsCollection m_DataBindings;
            public bool Visible
            {
                get
                {
                    return m_MainItem.Visible;
                }
                set
                {
                    m_MainItem.Visible = value;
                }
            }

            public bool Enabled 
            {
                get
                {
                    return m_MainItem.Enabled;
                }
                set
                {
                    m_MainItem.Enabled = value;
                }
            }

            /// <summary>
            /// The refresh method is the command's OnStatusQueried, so building a wrapper already
            /// raises StatusQueried once.
            /// </summary>
            public ToolItem(ToolStripItem mainButton, MethodInvoker refreshMethod, string parentName)
            {
                m_MainItem = mainButton;
                m_RefreshMethod = refreshMethod;
                this.m_ParentName = parentName;
                RefreshStatus();
            }

            public BindingContext BindingContext
            {
                get
                {
                    // Created on first use because the wrapper has no parent control to supply a
                    // context, and its bindings need one to reach the data source.
                    if (m_BindingContext == null)
                    {
                        m_BindingContext = new BindingContext();
                    }
                    return m_BindingContext;
                }
                set { m_BindingContext = value; }
            }

            public ControlBindingsCollection DataBindings
            {
                get
                {
                    if (m_DataBindings == null)
                        m_DataBindings = new ControlBindingsCollection(this);
                    return m_DataBindings;
                }
            }

            public event EventHandler Disposed;

            public ISite Site
            {
                get
                {
                    return m_Site;
                }
                set
                {
                    m_Site = value;
                }
            }

            /// <summary>
            /// Clearing the refresh method makes later RefreshStatus calls do nothing; the wrapped
            /// item is disposed too, including one handed to BindToToolItem.
            /// </summary>
            public void Dispose()
            {
                m_BindingContext = null;
                if (m_DataBindings != null)
                {
                    m_DataBindings.Clear();
                    m_DataBindings = null;
                }
                m_Site = null;
                m_RefreshMethod = null;
                m_MainItem.Dispose();
                if (Disposed != null)
                    Disposed(this, EventArgs.Empty);
            }

            // menu item
            string IMenuItem.ParentMenuName
            {
                get { return m_ParentName; }
            }

            public ToolStripItem Button
            {
                get { return m_MainItem; }
            }

            public void RefreshStatus()
            {
                if (m_RefreshMethod != null)
                    m_RefreshMethod();
            }

            // tool item
            Keys IToolItem.Shortcut
            {
                get { return ShortcutKeys; }
            }

            /// <summary>
            /// Only a ToolStripMenuItem receives the keys; for other item types the value is just
            /// stored and reported through IToolItem.Shortcut.
            /// </summary>
            public Keys ShortcutKeys
            {
                get { return m_Shortcut; }
                set
                {
                    m_Shortcut = value;
                    if (m_MainItem is ToolStripMenuItem)
                        ((ToolStripMenuItem)m_MainItem).ShortcutKeys = m_Shortcut;
                }
            }

            string IToolItem.ToolStripName
            {
                get { return m_ParentName; }
            }
        }

        /// <summary>
        /// Shared by all wrappers; calling ResetBindings on it is what pushes a changed value to
        /// every item.
        /// </summary>
        private BindingSource m_BindingSource;
    }
}
