/*
 * Drives the licensing dialogs end to end. A container is built from the licensing module's
 * registrations, the event hub and help manager are added, and the controller is resolved from it.
 * Each test raises one hub event inside User.Run, while a scripted User answers the modal dialogs
 * that follow in turn. A step is a function from the topmost visible form to an action; a step
 * that returns null does not match that form and waits for a later tick. Each test then checks
 * that every step was used, that no dialog timed out, and what licence state the controller holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.InversionOfControl;
using RallaLia.PKM.Licensing;
using RallaLia.PKM.Licensing.Dialogs;
using RallaLia.PKM.Licensing.Events;
using RallaLia.PKM.Licensing.InversionOfControl;
using RallaLia.Extensibility;
using Action = System.Action;
using Xunit;

namespace RallaLia.Tests.Licensing
{
    public class LicensingTests
    {
        // Built as the Producer builds it at start-up, over the licence library's refusing stand-in.
        private static ILicensingController StartController(out EventHub hub)
        {
            var configuration = new ContainerConfiguration();
            LicensingContainerConfigurationModule.RegisterInto(configuration);
            var container = new ContainerInstance(configuration);
            // CreateEventHub returns a key that the indexer turns into the hub; the tests later
            // raise events on this same hub to reach the controller.
            hub = EventHubController.Instance[EventHubController.Instance.CreateEventHub()];
            container.Register(hub);
            container.Register<IHelpManager>(HelpManager.Instance);
            return container.Resolve<ILicensingController>();
        }

        [Fact]
        public void StartUpCheckFindsNoLicenceOffersActivationWhichFailsAndDecliningClosesTheProgram()
        {
            EventHub hub;
            ILicensingController controller = StartController(out hub);
            bool closed = false;
            // InvalidLicenseError is the controller's signal that the program should close, so the
            // test only records that it fired.
            controller.InvalidLicenseError += (sender, args) => closed = true;
            string shownStatus = null;
            bool codeLocked = false;

            var user = new User(
                Answer("Yes"),                                        // no valid licence: open the Licence Manager?
                On<LicenseManager>(form => { shownStatus = Find<Label>(form, "m_LicenseTypeLabel").Text; Click(form, "m_ActivateButton"); }),
                On<ActivationCodeEntry>(form => { Find<TextBox>(form, "m_LicenseCodeTextBox").Text = "CODE-1234"; Click(form, "m_OkButton"); }),
                Answer("Yes"),                                        // no connection: activate offline?
                On<OfflineActivationDialog>(form => Click(form, "m_NextButton")),
                On<OfflineActivationImportDialog>(form =>
                {
                    // Reached after entering a code online, this dialog shows the code locked; the
                    // same dialog opened from the manager's import button leaves it editable (see
                    // codeEditable).
                    codeLocked = Find<TextBox>(form, "m_LicenseCodeTextBox").ReadOnly;
                    Find<TextBox>(form, "m_CertificateTextBox").Text = "response certificate";
                    Click(form, "m_OkButton");
                }),
                Answer("OK"),                                         // the activation failed
                On<LicenseManager>(form => Click(form, "m_CloseButton")),
                Answer("No"));                                        // still no licence: close

            // The whole chain of modal dialogs runs inside this call, each one in its own nested
            // message loop, where the timer answers it.
            user.Run(() => hub.Events[typeof(PerformLicenseVerification)].Invoke(this,
                new PerformLicenseVerification.Arguments(new PerformLicenseVerification.Arguments.Values())));

            // StepsLeft of 0 means every scripted dialog appeared; Unexpected of 0 means no dialog
            // had to be closed at the deadline.
            Assert.Equal(0, user.StepsLeft);
            Assert.Equal(0, user.Unexpected);
            Assert.Equal("Returned", shownStatus);
            Assert.True(codeLocked);
            Assert.True(closed);
            Assert.Equal(LicenseStatus.Returned, controller.LicenseType);
            // With no valid licence the controller reports the Returned status and an empty
            // current licence.
            Assert.Equal(string.Empty, controller.CurrentLicense);
        }

        [Fact]
        public void ManagerFromTheMenuFailsToImportACertificateAndACancelledActivationShowsNoError()
        {
            EventHub hub;
            ILicensingController controller = StartController(out hub);
            bool codeEditable = false;
            string placed = null;

            var user = new User(
                On<LicenseManager>(form =>
                {
                    // The shown controls of the licence panel, in tab order, clear of every other one.
                    var shown = Find<Panel>(form, "m_ContentPanel").Controls.Cast<Control>().Where(c => c.Visible).OrderBy(c => c.TabIndex).ToList();
                    // A control counts as placed when it lies wholly inside its parent's client
                    // area and overlaps no other shown control. The names are joined in tab order,
                    // so the expected string checks both the layout and the tab order.
                    placed = string.Join(" ", shown.Where(c => c.Parent.ClientRectangle.Contains(c.Bounds) && shown.All(o => o == c || !o.Bounds.IntersectsWith(c.Bounds))).Select(c => c.Name));
                    Click(form, "m_ImportActivationLicenseButton");
                }),
                On<OfflineActivationImportDialog>(form =>
                {
                    codeEditable = !Find<TextBox>(form, "m_LicenseCodeTextBox").ReadOnly;
                    Find<TextBox>(form, "m_LicenseCodeTextBox").Text = "CODE-1234";
                    Find<TextBox>(form, "m_CertificateTextBox").Text = "response certificate";
                    Click(form, "m_OkButton");
                }),
                Answer("OK"),                                         // the import failed
                On<LicenseManager>(form => Click(form, "m_ActivateButton")),
                On<ActivationCodeEntry>(form => Click(form, "m_CancelButton")),
                On<LicenseManager>(form => Click(form, "m_CloseButton")));

            user.Run(() => hub.Events[typeof(RequestActivationsManager)].Invoke(this,
                new RequestActivationsManager.Arguments(new RequestActivationsManager.Arguments.Values())));

            Assert.Equal(0, user.StepsLeft);
            Assert.Equal(0, user.Unexpected);
            Assert.True(codeEditable);
            Assert.Equal("m_ActivateButton label4 m_ImportActivationLicenseButton LicenseCodeTextbox label3 DeviceIdTextbox " +
                         "m_RemainingDaysLabel label2 m_LicenseTypeLabel label1 m_DescriptionLabel m_ProducerLabel", placed);
            Assert.Equal(LicenseStatus.Returned, controller.LicenseType);
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // The search includes nested children; Single throws when no control, or more than
            // one, has that name.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void Click(Form form, string name)
        {
            Find<Button>(form, name).PerformClick();
        }

        private static Func<Form, Action> On<TForm>(Action<TForm> act) where TForm : Form
        {
            // Any other form type yields null, so the step stays queued until a form of TForm is
            // on top.
            return form => form is TForm ? () => act((TForm)form) : (Action)null;
        }

        // A message box is answered with the button of that text.
        private static Func<Form, Action> Answer(string button)
        {
            return form =>
            {
                // Only buttons placed directly on the form are searched, and the first whose text
                // equals the answer is clicked.
                Button answer = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button);
                return answer == null ? null : (Action)answer.PerformClick;
            };
        }

        /// <summary>
        /// Answers the program's modal dialogs in turn, from a timer running in their message loops.
        /// </summary>
        private class User
        {
            /// <summary>
            /// m_Steps is consumed from the front in script order; m_Last is the form answered
            /// last, skipped so a dialog that is still closing is not answered twice.
            /// </summary>
            private readonly Queue<Func<Form, Action>> m_Steps;
            private Form m_Last;

            public User(params Func<Form, Action>[] steps)
            {
                m_Steps = new Queue<Func<Form, Action>>(steps);
            }

            public int StepsLeft
            {
                get { return m_Steps.Count; }
            }

            public int Unexpected { get; private set; }

            public void Run(Action action)
            {
                // The 20-second deadline starts here and restarts after each answered step; when
                // it has passed and a form is still shown, that form is closed and counted.
                DateTime deadline = DateTime.Now.AddSeconds(20);
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (sender, args) =>
                    {
                        // The last visible open form is taken as the dialog now waiting for input.
                        Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                        if (top != null && DateTime.Now > deadline)
                        {
                            // A dialog no step expects: close it, so that the test fails instead of hanging.
                            Unexpected++;
                            top.Close();
                            return;
                        }
                        // Wait when nothing is shown, when the form on top was already answered,
                        // or when the script is used up.
                        if (top == null || top == m_Last || m_Steps.Count == 0)
                        {
                            return;
                        }
                        // Only the head step is tried; a mismatch leaves it in place for the next
                        // tick.
                        Action answer = m_Steps.Peek()(top);
                        if (answer != null)
                        {
                            m_Last = top;
                            m_Steps.Dequeue();
                            deadline = DateTime.Now.AddSeconds(20);
                            // Answered after this tick returns, so that a dialog the answer opens
                            // has the timer running in its own loop.
                            top.BeginInvoke(answer);
                        }
                    };
                    timer.Start();
                    // Runs on this thread; the Windows Forms timer ticks inside the modal loops
                    // this call opens, and it is disposed when the using block ends.
                    action();
                }
            }
        }
    }
}
