/*
 * Thin subclass of the Visual Basic Computer class that exposes its machine services, such as the
 * file system and clipboard, unchanged.
 */
#pragma warning disable 1591

namespace RallaLia.PKM.InsertExpress.My
{
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    internal class MyComputer : global::Microsoft.VisualBasic.Devices.Computer
    {
        /// <summary>
        /// Hidden from the debugger and editor browsing; it only calls the base constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerHidden()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public MyComputer() : 
                base()
        {
        }
    }
}
