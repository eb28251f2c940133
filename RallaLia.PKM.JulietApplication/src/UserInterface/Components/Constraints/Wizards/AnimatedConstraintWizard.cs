/*
 * Holds the wizard's shared state: the delegate fields behind its three custom events, null until
 * a handler subscribes, and the three page instances that InitializePages creates and the Show
 * methods bring forward.
 */
namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards
{
    partial class AnimatedConstraintWizard
    {
        private System.EventHandler m_BackRequestedHandlers;
        private System.EventHandler m_PageFinishedHandlers;
        private System.EventHandler<RallaLia.Extensibility.Events.EventArgs<bool>> m_HideOtherPartsCheckedChangedHandlers;
        private RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages.AnimatedPartsPage m_AnimationPage;
        private RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages.ConstraintNamePage m_NamePage;
        private RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages.KeyFrameBoundaryPage m_BoundaryPage;
    }
}
