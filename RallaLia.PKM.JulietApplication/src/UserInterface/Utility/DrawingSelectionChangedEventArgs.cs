using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
    /// <summary>
    /// Event arguments for the <see cref="DrawingSelectionChangedEventArgs"/> event.
    /// </summary>
    public sealed class DrawingSelectionChangedEventArgs
    {
        private readonly bool m_CalloutConnectorLineClicked;

        /// <summary>
        /// Creates a new instance of the DrawingSelectionChangedEventArgs
        /// class with the given type, such that the property can be set 
        /// when they are constructed.
        /// </summary>
        /// <param name="calloutConnectorLineClicked">Value whether the callout connect line is clicked or not.</param>
        public DrawingSelectionChangedEventArgs(bool calloutConnectorLineClicked)
        {
            this.m_CalloutConnectorLineClicked = calloutConnectorLineClicked;
        }

        /// <summary>
        /// True to the callout connector line was clicked.
        /// </summary>
        public bool CalloutConnectorLineClicked
        {
            get { return m_CalloutConnectorLineClicked; }
        }
        
    }
}
