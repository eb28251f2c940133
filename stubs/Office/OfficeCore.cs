// Stand-in for Office's core interop (office.dll): command bars with buttons that record their
// caption and picture and raise Click when executed, and the enumerations RallaLia.PKM.InsertExpress passes.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    public enum MsoTextOrientation
    {
        msoTextOrientationHorizontal = 1
    }

    public enum MsoControlType
    {
        msoControlButton = 1
    }

    public enum MsoButtonStyle
    {
        msoButtonIconAndCaption = 3
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>What Office's Copy put aside for Paste, shared by the Office applications.</summary>
    public static class OfficeClipboard
    {
        public static string Text { get; set; }
    }

    /// <summary>The host's command bars by name; a bar asked for is there.</summary>
    public class CommandBars
    {
        private readonly Dictionary<string, CommandBar> m_Bars = new Dictionary<string, CommandBar>();

        public CommandBar this[object index]
        {
            get
            {
                string name = Convert.ToString(index);
                CommandBar bar;
                if (!m_Bars.TryGetValue(name, out bar))
                {
                    bar = new CommandBar(name);
                    m_Bars.Add(name, bar);
                }
                return bar;
            }
        }
    }

    public class CommandBar
    {
        public CommandBar(string name)
        {
            Name = name;
            Controls = new CommandBarControls();
        }

        public string Name { get; private set; }

        public CommandBarControls Controls { get; private set; }

        /// <summary>Puts the bar back as it was: the controls added to it are gone.</summary>
        public void Reset()
        {
            Controls.Clear();
        }
    }

    public class CommandBarControls : List<CommandBarControl>
    {
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarButton button = new CommandBarButton(this);
            Add(button);
            return button;
        }
    }

    public class CommandBarControl
    {
        private readonly CommandBarControls m_Owner;

        public CommandBarControl(CommandBarControls owner)
        {
            m_Owner = owner;
        }

        public string Caption { get; set; }

        public string Tag { get; set; }

        public void Delete()
        {
            m_Owner.Remove(this);
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        public CommandBarButton(CommandBarControls owner) : base(owner)
        {
        }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public MsoButtonStyle Style { get; set; }

        public stdole.IPictureDisp Picture { get; set; }

        /// <summary>Presses the button, as a user's click does.</summary>
        public void Execute()
        {
            bool cancelDefault = false;
            if (Click != null)
            {
                Click(this, ref cancelDefault);
            }
        }
    }
}
