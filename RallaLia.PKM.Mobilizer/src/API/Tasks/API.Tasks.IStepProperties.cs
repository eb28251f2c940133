using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    /// <summary>
    /// Dual interface: new members go at the end so that existing vtable clients keep their slots.
    /// </summary>
    [Guid("46F3D238-30C4-4fa4-A12C-F854157BFB40")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IStepProperties
    {
        /// <summary>
        /// Browsable(false) only hides the member from a PropertyGrid; COM and code callers still
        /// see it.
        /// </summary>
        [Browsable(false)]
        string Title { get; }

        [Browsable(false)]
        string FailureMessage { get; }
        
        [Browsable(false)]
        string SuccessMessage { get; }

        [Browsable(false)]
        string Instructions { get; }

        /// <summary>
        /// StepTypes includes Invalid (-1), so this can be neither Detach nor Attach.
        /// </summary>
        [Browsable(false)]
        StepTypes Type { get; }

        /// <summary>
        /// Number of parts to move
        /// </summary>
        int PartCount { get; }

        /// <summary>
        /// IDs of selectable parts for this step
        /// </summary>
        ArrayList PartIDs { get; }

		Bitmap StepSnapshot { get; }

        string Category { get; }
		
		/// <summary>
		/// Gets the response made by the learner when completing this task.
		/// </summary>
		string LearnerResponse { get; }

		/// <summary>
		/// The action to perform when the step is started.
		/// </summary>
		IStepActionProperties StartAction { get; }

		/// <summary>
		/// The actions to perform if the step is solved successfully.
		/// </summary>
		IStepActionProperties SuccessAction { get; }

		/// <summary>
		/// The actions to perform if the step is solved unsuccessfully.
		/// </summary>
		ArrayList FailureActions { get; }
    }
}
