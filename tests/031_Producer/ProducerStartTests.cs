using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RallaLia.Tests.Producer
{
    public class ProducerStartTests
    {
        // The Producer's own Main runs in a domain of its own, as the program (its entry assembly is the exe),
        // with a timer on its thread answering the prompts as a user would.
        [Fact]
        public void StartLoadsThePlugInsThenTheLicenceCheckPromptsAndDecliningClosesTheProgram()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // The window-manager stand-in (stubs/user32) is built into bin/ only; the splash screen calls it.
            File.Copy(Path.Combine(folder, "..", "..", "bin", "libuser32.so"), Path.Combine(folder, "libuser32.so"), true);
            AppDomain domain = AppDomain.CreateDomain("Producer", null, new AppDomainSetup { ApplicationBase = folder });
            try
            {
                domain.DoCallBack(AnswerTheLicencePrompt);
                // Started without a file: with one, the start goes on to open it into the closed window.
                domain.ExecuteAssembly(Path.Combine(folder, "RallaLia.PKM.JulietApplication.exe"), new string[0]);

                Assert.Equal(true, domain.GetData("declined"));     // the program closed only after the prompt was declined
                Assert.Null(domain.GetData("unexpected"));
                var menus = ((string)domain.GetData("menus")).Split('|');
                Assert.Contains("Publish/To Augmented Reality...", menus);
                Assert.Contains("Edit/Adjust Material Settings...", menus);
                Assert.Contains("Panels/Part Types", menus);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        // In the Producer's domain, before its Main: the timer runs in Main's message loop and in the prompt's.
        private static void AnswerTheLicencePrompt()
        {
            DateTime deadline = DateTime.Now.AddSeconds(90);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, args) =>
            {
                List<Form> forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
                Form top = forms.LastOrDefault();
                Button no = top == null ? null : top.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "No");
                if (no != null && forms.Count > 1)
                {
                    timer.Stop();
                    AppDomain.CurrentDomain.SetData("menus", string.Join("|", Strips(forms[0]).SelectMany(strip => MenuPaths(strip.Items, ""))));
                    AppDomain.CurrentDomain.SetData("declined", true);
                    top.BeginInvoke((Action)no.PerformClick);
                }
                else if (DateTime.Now > deadline)
                {
                    timer.Stop();
                    AppDomain.CurrentDomain.SetData("unexpected", top == null ? "no prompt" : top.Text);
                    forms.ForEach(f => f.Close());
                }
            };
            timer.Start();
        }

        private static IEnumerable<MenuStrip> Strips(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(Strips).Concat(control is MenuStrip ? new[] { (MenuStrip)control } : new MenuStrip[0]);
        }

        private static IEnumerable<string> MenuPaths(ToolStripItemCollection items, string parent)
        {
            foreach (ToolStripItem item in items)
            {
                string path = (parent.Length > 0 ? parent.Substring(parent.LastIndexOf('/') + 1) + "/" : "") + (item.Text ?? "").Replace("&", "");
                yield return path;
                if (item is ToolStripDropDownItem)
                {
                    foreach (string child in MenuPaths(((ToolStripDropDownItem)item).DropDownItems, path))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
