using System;

namespace RallaLia.PKM.Framework.DataTransport
{
   /// <summary>
   /// Signals that there are no valid Knowledge Object Configurations
   /// in this Knowledge Object.
   /// </summary>
   public class MissingKnowledgeObjectConfigurationException : ApplicationException
   {
      /// <summary>
      /// Gets an exception encapsulated message.
      /// </summary>
      public override string Message
      {
         // The message is fixed and is the same for every instance, regardless of how the
         // exception was constructed.
         get
         {
            return ("There are no valid Knowledge Object Configurations in this Knowledge Object");
         }
      }
   }
}
