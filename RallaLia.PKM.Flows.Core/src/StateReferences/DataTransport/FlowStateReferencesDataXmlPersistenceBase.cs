/*
 * Element and attribute names shared by the XML writer and parser. The outer element name is
 * public, while the child element and attribute names are visible only to subclasses.
 */
namespace RallaLia.PKM.Flows.Core.StateReferences.DataTransport
{
    public abstract class FlowStateReferencesDataXmlPersistenceBase
    {
        public const string FlowStateReferencesElementName = "FlowStateReferences";

        #region Constants

        protected static readonly string FlowStateReferenceElementName = "FlowStateReference";

        protected static readonly string FlowStateReferenceIDAttributeName = "id";
        protected static readonly string FlowStateReferenceVisibleAttributeName = "visible";

        #endregion
    }
}
