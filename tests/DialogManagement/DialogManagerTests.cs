/*
 * Checks that DialogManager keeps a hidden-dialog preference in its file across new managers, that
 * DoNotShowAgainDialog.Show answers with the default while the dialog is hidden, and that a file
 * cut short is dropped and then rewritten by the next save. Each check runs in a separate
 * AppDomain started from an emitted empty program, reports back through that domain's data slots,
 * and removes the hidden id again at its end.
 */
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
        /// <summary>
        /// The dialog id both callbacks mark hidden and later remove from the saved preferences.
        /// </summary>
        private const string HiddenId = "RallaLia.Tests.HiddenDialog";

        // DialogManager reads the version folder from the entry assembly, which every program
        // run has and the test domain lacks; so the checks run in a domain started from an
        // empty program.
        private static AppDomain StartProgramDomain()
        {
            string folder = Path.Combine(Path.GetTempPath(), "RallaLiaDialogHost");
            Directory.CreateDirectory(folder);
            // Save access lets the assembly be written to a temp folder as DialogHost.exe and run
            // as a real entry assembly, and its Main only returns.
            AssemblyBuilder program = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("DialogHost"), AssemblyBuilderAccess.Save, folder);
            TypeBuilder type = program.DefineDynamicModule("DialogHost.exe", "DialogHost.exe").DefineType("DialogHost");
            MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            program.SetEntryPoint(main);
            program.Save("DialogHost.exe");

            // ApplicationBase points at the test folder so the new domain resolves the test and
            // program assemblies, and running the exe makes it that domain's entry assembly.
            AppDomain domain = AppDomain.CreateDomain("DialogHost", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            domain.ExecuteAssembly(Path.Combine(folder, "DialogHost.exe"));
            return domain;
        }

        [Fact]
        public void HiddenDialogStaysHiddenAfterReload()
        {
            AppDomain domain = StartProgramDomain();
            try
            {
                // The callback runs inside the new domain, so its results come back only through
                // SetData and GetData as boxed values.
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

        [Fact]
        public void PreferencesFileCutShortIsIgnoredAndRewrittenByTheNextSave()
        {
            AppDomain domain = StartProgramDomain();
            try
            {
                domain.DoCallBack(LoadCutShortFileAndSave);
                Assert.Equal(false, domain.GetData("keptFromCutShortFile"));
                Assert.Equal(true, domain.GetData("keptAfterNextSave"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void LoadCutShortFileAndSave()
        {
            DialogManager manager = new DialogManager();
            // The Contains check avoids adding the id a second time when an earlier run left it in
            // the file.
            if (!manager.Contains(HiddenId))
                manager.Add(new DialogViewPreference(HiddenId));
            manager.SaveDialogPreferences();
            // The private field m_PreferencePath is read by reflection to find the file the save
            // just wrote.
            string path = (string)typeof(DialogManager).GetField("m_PreferencePath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            string saved = File.ReadAllText(path);
            // A save broken off halfway leaves the file cut short.
            File.WriteAllText(path, saved.Substring(0, saved.Length / 2));
            try
            {
                DialogManager reloaded = new DialogManager();
                // A new manager reads the cut file, and the test expects it to construct and
                // report the id as absent.
                AppDomain.CurrentDomain.SetData("keptFromCutShortFile", reloaded.Contains(HiddenId));
                reloaded.Add(new DialogViewPreference(HiddenId));
                reloaded.SaveDialogPreferences();
                AppDomain.CurrentDomain.SetData("keptAfterNextSave", new DialogManager().Contains(HiddenId));
            }
            finally
            {
                // The full text is written back first so the cleanup manager loads the saved
                // state, removes the id and saves again.
                File.WriteAllText(path, saved);
                DialogManager cleaned = new DialogManager();
                cleaned.Remove(HiddenId);
                cleaned.SaveDialogPreferences();
            }
        }

        private static void HideSaveAndReload()
        {
            DialogManager manager = new DialogManager();
            if (!manager.Contains(HiddenId))
                manager.Add(new DialogViewPreference(HiddenId));
            manager.SaveDialogPreferences();

            // A second manager loads from the file, so Contains here reflects what was saved, not
            // the first manager's memory.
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
