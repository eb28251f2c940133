/*
 * Turns selected callouts into a property object and sends it to the property explorer as an
 * UpdatePropertyExplorer event on the workspace's event hub. Both UpdateCalloutProperties
 * overloads end in UpdatePropertyExplorer. GetCalloutsFromDrawings maps a drawing selection to the
 * distinct callouts that those overloads take.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles
{
    /// <summary>
    /// Shows the format of the selected callouts in the property explorer, through the event
    /// hub of the workspace.
    /// </summary>
    internal static class CalloutGrid
    {
        public static void UpdateCalloutProperties(ICallout callout, ICalloutManager calloutManager, CalloutStyleManager styleManager, object eventHubKey)
        {
            Precondition.ArgumentNotNull(callout, "callout");
            // The single callout is wrapped in a list so that both overloads build the same
            // property object.
            UpdateCalloutProperties(new List<ICallout> { callout }, calloutManager, styleManager, eventHubKey);
        }

        /// <summary>
        /// Shows the callouts' properties; with no callout the property explorer is cleared.
        /// </summary>
        public static void UpdateCalloutProperties(IEnumerable<ICallout> callouts, ICalloutManager calloutManager, CalloutStyleManager styleManager, object eventHubKey)
        {
            Precondition.ArgumentNotNull(callouts, "callouts");

            // The callouts are enumerated once into a list; when the list is empty, properties
            // stays null and the explorer is cleared.
            List<ICallout> list = new List<ICallout>(callouts);
            object properties = null;
            if (list.Count > 0)
            {
                properties = new PropertiesObject.Callout(list, calloutManager, styleManager);
            }
            UpdatePropertyExplorer(properties, eventHubKey);
        }

        public static void UpdatePropertyExplorer(object properties, object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            // The hub is looked up by key on each call; when no hub is registered for the key,
            // nothing is sent and the explorer keeps its content.
            EventHub hub = EventHubController.Instance[eventHubKey];
            if (hub != null)
            {
                // Raised with a null sender, asking the explorer to show the object on its
                // standard properties tab.
                hub.Events[typeof(UpdatePropertyExplorer)].Invoke(null, new UpdatePropertyExplorer.Arguments(
                    new UpdatePropertyExplorer.Arguments.Values(properties, typeof(System.Windows.Forms.PropertyGridInternal.PropertiesTab))));
            }
        }

        /// <summary>The callouts whose boxes are among the drawings.</summary>
        public static List<ICallout> GetCalloutsFromDrawings(IEnumerable<IGraphicDrawing> drawings)
        {
            List<ICallout> callouts = new List<ICallout>();
            if (drawings != null)
            {
                foreach (IGraphicDrawing drawing in drawings)
                {
                    ICalloutBox box = drawing as ICalloutBox;
                    // Only callout boxes with a parent callout count. A callout with several
                    // selected boxes is added once, at the position of its first box, and a null
                    // drawings argument gives an empty list.
                    if (box != null && box.ParentCallout != null && !callouts.Contains(box.ParentCallout))
                    {
                        callouts.Add(box.ParentCallout);
                    }
                }
            }
            return callouts;
        }
    }
}
