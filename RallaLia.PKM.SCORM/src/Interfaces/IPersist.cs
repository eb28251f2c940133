using RallaLia.PKM.SCORM.DataClasses;
namespace RallaLia.PKM.SCORM.Interfaces
{
   /// <summary>
   /// Internal interface defining serialization methods.
   /// </summary>
   internal interface IPersist
   {
      /// <summary>
      /// Writes the package to the given output location using the collected package data.
      /// </summary>
      void CreatePackage(string outputLocation, bool PublishAsDKO, PackageData packageData);
   }
}
