using System;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.PKM.Framework.ObjectManagement;
using Xunit;

namespace RallaLia.Tests.Producer
{
    // The bins a new task replaces leave nothing on the 3D view (a disposed bin's handler threw on the next click).
    public partial class SessionTests
    {
        [Fact]
        public void AClickInTheViewAfterCreateTaskRaisesNothing()
        {
            Run(ClickAfterCreateTask);
        }

        private static void ClickAfterCreateTask()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            Call(Get(s_Producer, "m_ConfigurationForm"), "OnCreateTaskItemClick", null, EventArgs.Empty);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(context.PrimaryCanvas, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0) });
        }
    }
}
