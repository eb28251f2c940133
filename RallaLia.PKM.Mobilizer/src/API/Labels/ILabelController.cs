using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;

namespace RallaLia.PKM.Mobilizer.API.Labels
{
    /// <summary>
    /// The automation interface of LabelController: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ILabelController
    {
        XmlDocument LoadedLabels { get; }
        int LabelCount { get; }
        ArrayList GetLabelNames();
        string GetLabelValue(String labelName, string nodeID);
        void SetLabelValue(string nodeID, string labelName, string labelValue);
        void CreateLabel(string labelName);
    }
}
