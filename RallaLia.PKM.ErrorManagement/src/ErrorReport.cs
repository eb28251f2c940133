using System;
using System.Collections.Generic;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.ErrorManagement
{
    /// <summary>
    /// The result of analysing an error: the exception itself and the possible causes and
    /// potential solutions matched for it.
    /// </summary>
    public class ErrorReport
    {
        /// <summary>
        /// Initializes a new instance of the ErrorReport class.
        /// </summary>
        /// <param name="targetException">The exception that was analysed.</param>
        /// <param name="possibleCauses">The possible causes found, in the order found.</param>
        /// <param name="potentialSolutions">The potential solutions found, in the order found.</param>
        public ErrorReport(Exception targetException, List<string> possibleCauses, List<string> potentialSolutions)
        {
            Precondition.ArgumentNotNull(targetException, "targetException");
            Precondition.ArgumentNotNull(possibleCauses, "possibleCauses");
            Precondition.ArgumentNotNull(potentialSolutions, "potentialSolutions");

            TargetException = targetException;
            PossibleCauses = possibleCauses;
            PotentialSolutions = potentialSolutions;
        }

        public Exception TargetException { get; private set; }

        public List<string> PossibleCauses { get; private set; }

        public List<string> PotentialSolutions { get; private set; }
    }
}
