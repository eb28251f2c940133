using Microsoft.Office.Core;
using System;
using System.Drawing;
using Microsoft.VisualBasic.CompilerServices;

namespace RallaLia.PKM.InsertExpress
{

    internal abstract partial class AddInBase
    {

        /// <summary>
        /// Once the host has started, adds the insert button to its Insert menu; the button opens the
        /// file selector and inserts the viewer control.
        /// </summary>
        public void OnStartupComplete(ref Array custom)
        {
            object missing = System.Reflection.Missing.Value;
            CommandBars commandBars = (CommandBars)NewLateBinding.LateGet(m_ApplicationObject, null, "CommandBars", new object[0], null, null, null);
            m_InsertMenu = commandBars[m_ResourceManager.GetString(ResourceKeys.INSERT_MENU_TITLE)];

            m_AddMobilizerButton = (CommandBarButton)m_InsertMenu.Controls.Add(MsoControlType.msoControlButton, missing, missing, missing, true);
            m_AddMobilizerButton.Caption = m_ResourceManager.GetString(ResourceKeys.INSERT_3KO);
            m_AddMobilizerButton.Style = MsoButtonStyle.msoButtonIconAndCaption;
            Image icon = (Image)m_ResourceManager.GetObject(ResourceKeys.INSERT_3KO_ICON);
            try
            {
                m_AddMobilizerButton.Picture = PictureHelper.ImageToIPictureDisp(ref icon);
            }
            catch (NotImplementedException)
            {
                // No OLE pictures where ActiveX is not supported: the button shows its caption.
            }
            m_AddMobilizerButton.Click += AddMobilizerClickHandler;
        }
    }
}
