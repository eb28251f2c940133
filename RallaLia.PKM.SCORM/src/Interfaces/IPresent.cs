using RallaLia.PKM.SCORM.UserInterface.Dialogs;
namespace RallaLia.PKM.SCORM.Interfaces
{
   /// <summary>
   /// Internal interface defining UI construction methods.
   /// </summary>
   internal interface IPresent
   {
      /// <summary>
      /// Supplies the wizard pages for one package version.
      /// </summary>
      BaseSCORMWizardPage[] CreateUIPages();
   }
}
