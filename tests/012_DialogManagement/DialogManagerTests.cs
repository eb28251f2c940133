using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using RallaLia.PKM.DialogManagement;
using Xunit;

namespace RallaLia.Tests.DialogManagement
{
    // Builds WinForms objects, which must not run beside other UI tests.
    [Collection("WinForms")]
    public class DialogManagerTests
    {
        private const string HiddenId = "RallaLia.Tests.HiddenDialog";

        [Fact]
        public void HiddenDialogStaysHiddenAfterReload()
        {
            // DialogManager reads the version folder from the entry assembly, which every program
            // run has and the test domain lacks; so the check runs in a domain started from an
            // empty program.
            string folder = Path.Combine(Path.GetTempPath(), "RallaLiaDialogHost");
            Directory.CreateDirectory(folder);
            AssemblyBuilder program = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("DialogHost"), AssemblyBuilderAccess.Save, folder);
            TypeBuilder type = program.DefineDynamicModule("DialogHost.exe", "DialogHost.exe").DefineType("DialogHost");
            MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            program.SetEntryPoint(main);
            program.Save("DialogHost.exe");

            AppDomain domain = AppDomain.CreateDomain("DialogHost", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.ExecuteAssembly(Path.Combine(folder, "DialogHost.exe"));
                domain.DoCallBack(HideSaveAndReload);
                Assert.Equal(true, domain.GetData("keptAcrossReload"));
                Assert.Equal(DialogResult.Yes, domain.GetData("answerWhileHidden"));
                Assert.Equal(false, domain.GetData("keptAfterRemoval"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void HideSaveAndReload()
        {
            DialogManager manager = new DialogManager();
            if (!manager.Contains(HiddenId))
                manager.Add(new DialogViewPreference(HiddenId));
            manager.SaveDialogPreferences();

            DialogManager reloaded = new DialogManager();
            AppDomain.CurrentDomain.SetData("keptAcrossReload", reloaded.Contains(HiddenId));
            // A hidden dialog is not shown; the caller gets its default answer at once.
            AppDomain.CurrentDomain.SetData("answerWhileHidden", DoNotShowAgainDialog.Show("Message", "Caption",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, HiddenId));

            reloaded.Remove(HiddenId);
            reloaded.SaveDialogPreferences();
            AppDomain.CurrentDomain.SetData("keptAfterRemoval", new DialogManager().Contains(HiddenId));
        }
    }
}
