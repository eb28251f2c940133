using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace RallaLia.Tests.Producer
{
    public class ProducerStartTests
    {
        private const string Report = "producer-start: ";

        // The Producer's own Main runs in a mono process of its own, as the program (in a domain whose entry
        // assembly is the exe), with a timer on its thread answering the prompts as a user would. Its splash
        // screen runs a second UI thread, and Mono's X11 driver and libgdiplus are not safe with two UI
        // threads in one process: now and then they crash natively, which must not take the test run down.
        // The input-method crash is switched off below; rarer races remain (an Expose read by the splash
        // thread for a main-thread window: Hwnd.AddInvalidArea; KillTimer) and fail this test alone.
        [Fact]
        public void StartLoadsThePlugInsThenTheLicenceCheckPromptsAndDecliningClosesTheProgram()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // The window-manager stand-in (stubs/user32) is built into bin/ only; the splash screen calls it.
            File.Copy(Path.Combine(folder, "..", "..", "bin", "libuser32.so"), Path.Combine(folder, "libuser32.so"), true);
            string driver = WriteDriver(folder);
            var start = new ProcessStartInfo("mono", "\"" + driver + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = folder,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Mono creates X input contexts (XCreateIC) outside its Xlib lock: with the splash screen's thread
            // doing the same, libX11's filter list is corrupted (SIGSEGV in _XUnregisterFilter). Xvfb has no
            // input method to lose.
            start.EnvironmentVariables["MONO_WINFORMS_XIM_STYLE"] = "disabled";
            try
            {
                using (Process process = Process.Start(start))
                {
                    Task<string> output = process.StandardOutput.ReadToEndAsync();
                    Task<string> error = process.StandardError.ReadToEndAsync();
                    if (!process.WaitForExit(180000))
                    {
                        process.Kill();
                    }
                    process.WaitForExit();
                    string all = output.Result + error.Result;
                    Assert.True(process.ExitCode == 0, "exit " + process.ExitCode + ":\n" + all);

                    List<string> lines = output.Result.Split('\n').Where(l => l.StartsWith(Report)).Select(l => l.Substring(Report.Length).TrimEnd('\r')).ToList();
                    Assert.True(lines.Contains("declined"), all);     // the program closed only after the prompt was declined
                    Assert.DoesNotContain(lines, l => l.StartsWith("unexpected"));
                    var menus = lines.Where(l => l.StartsWith("menu ")).Select(l => l.Substring(5)).ToList();
                    Assert.Contains("Publish/To Augmented Reality...", menus);
                    Assert.Contains("Edit/Adjust Material Settings...", menus);
                    Assert.Contains("Panels/Part Types", menus);
                }
            }
            finally
            {
                File.Delete(driver);
            }
        }

        // The child process's entry: a one-call exe (Main calls Drive) beside Tests.dll.
        private static string WriteDriver(string folder)
        {
            var name = new AssemblyName("ProducerStartDriver");
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, folder);
            ModuleBuilder module = assembly.DefineDynamicModule(name.Name, name.Name + ".exe");
            TypeBuilder type = module.DefineType("Driver", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
            MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), new[] { typeof(string[]) });
            ILGenerator il = main.GetILGenerator();
            il.Emit(OpCodes.Call, typeof(ProducerStartTests).GetMethod("Drive"));
            il.Emit(OpCodes.Ret);
            type.CreateType();
            assembly.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
            assembly.Save(name.Name + ".exe");
            return Path.Combine(folder, name.Name + ".exe");
        }

        // In the child process: the Producer's Main in a domain of its own, started without a file (with one,
        // the start goes on to open it into the closed window); what the timer saw is reported on stdout.
        public static void Drive()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain domain = AppDomain.CreateDomain("Producer", null, new AppDomainSetup { ApplicationBase = folder });
            domain.DoCallBack(AnswerTheLicencePrompt);
            domain.ExecuteAssembly(Path.Combine(folder, "RallaLia.PKM.JulietApplication.exe"), new string[0]);
            if (true.Equals(domain.GetData("declined")))
            {
                Console.WriteLine(Report + "declined");
            }
            if (domain.GetData("unexpected") != null)
            {
                Console.WriteLine(Report + "unexpected " + domain.GetData("unexpected"));
            }
            foreach (string menu in ((string)domain.GetData("menus") ?? "").Split('|'))
            {
                Console.WriteLine(Report + "menu " + menu);
            }
            Console.Out.Flush();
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
