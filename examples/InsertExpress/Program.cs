// Plays Office's part for the InsertExpress add-in: Word (the stand-in in stubs/Office) loads the
// add-in, the add-in puts its button into the Insert menu, a user presses it, picks a knowledge object
// and a configuration in the add-in's dialog, and the viewer control is inserted into the document.
//   mono bin/InsertExpressExample.exe /absolute/path/file.3ko [configuration]
using System;
using System.Linq;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using RallaLia.PKM.InsertExpress;
using Word = Microsoft.Office.Interop.Word;

namespace RallaLia.Examples.InsertExpress
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string file = args[0];
            string configuration = args.Length > 1 ? args[1] : null;

            Word.ApplicationClass word = new Word.ApplicationClass();
            word.Documents.Add();
            Array custom = new object[0];
            Connect addIn = new Connect();
            addIn.OnConnection(word, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            addIn.OnStartupComplete(ref custom);

            CommandBarButton button = (CommandBarButton)word.CommandBars["Insert"].Controls.Single();
            Console.WriteLine("Insert menu: " + button.Caption);

            // The user: picks the file and the configuration in the add-in's dialog, then OK.
            Timer user = new Timer { Interval = 100 };
            user.Tick += delegate
            {
                Form selector = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "KOSelector");
                if (selector == null) return;
                user.Stop();
                selector.Controls.Find("m_FileNameBox", false)[0].Text = file;
                ListBox configurations = (ListBox)selector.Controls.Find("m_ConfigurationListBox", false)[0];
                if (configuration != null) configurations.SelectedItem = configuration;
                ((Button)selector.Controls.Find("m_OKButton", false)[0]).PerformClick();
            };
            user.Start();
            button.Execute();

            foreach (Word.InlineShape shape in word.ActiveDocument.InlineShapes)
            {
                object control = shape.OLEFormat.Object;
                Console.WriteLine("Inserted: " + shape.OLEFormat.ProgID + " (" + control.GetType().FullName + ")");
                Console.WriteLine("  file: " + control.GetType().GetProperty("Filename").GetValue(control, null));
                Console.WriteLine("  configuration: " + control.GetType().GetProperty("CurrentConfiguration").GetValue(control, null));
                ((IDisposable)control).Dispose(); // not left to the finalizer, which runs after Mono's X11 connection is closed
            }
            Console.WriteLine("Design mode: " + word.ActiveDocument.FormsDesign);
            addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }
    }
}
