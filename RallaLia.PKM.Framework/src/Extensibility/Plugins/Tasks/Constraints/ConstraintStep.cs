/*
 * Defines a task step that carries a map from each constraint to its action data and shows it with
 * an embedded icon and a resource verb. The constructor copies the caller's dictionary, so the
 * step owns its own map. Clone builds a new step from that map and then copies the base properties
 * onto it. Dispose empties and drops the map before handing off to the base class. After that,
 * reading the getters when m_IsDisposed is set throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Resources.Strings;
using Image=System.Drawing.Image;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints
{
    public class ConstraintStep : TaskStepBase
    {
        #region Fields
        public static readonly string ConstraintStepType = "ConstraintStep";
        /// <summary>
        /// Manifest resource name of the step icon. Icon passes it to GetEmbeddedImage on every
        /// read, and nothing here caches the image.
        /// </summary>
        private static readonly string ConstraintIconResourcePath = "RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints.Constrained_Movement_Step.png";

        /// <summary>
        /// The step's own dictionary. It is created in the constructor and set to null only by
        /// Dispose.
        /// </summary>
        private Dictionary<IConstraint, IConstraintActionData> m_ConstraintDataMap;        
        #endregion
        #region Public Properties ...
        public IDictionary<IConstraint, IConstraintActionData> ConstraintData
        {
            get
            {
                if (this.m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }

                Invariant.ObjectNotNull(this.m_ConstraintDataMap, "m_ConstraintDataMap");
                return this.m_ConstraintDataMap;
            }
        }
        #endregion
        #region Protected Overrided Properties ...
        public override Image Icon
        {
            get
            {
                if (this.m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }

                return GetEmbeddedImage(ConstraintStep.ConstraintIconResourcePath);
            }
        }
        public override string Verb
        {
            get
            {
                if (this.m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }

                return StringsResources.ConstraintStepVerb;
            }
        }
        #endregion

        #region Constructors and Destructors ...

        public ConstraintStep(Dictionary<IConstraint, IConstraintActionData> constraintDataMap, IKnowledgeObjectContext context)
            :base(context)
        {
            Precondition.ArgumentNotNull(constraintDataMap, "constraintDataMap");

            this.m_StepType = ConstraintStepType;
            // The Dictionary copy constructor copies the entries. Adding or removing entries in
            // the caller's dictionary later does not change this step, but the
            // IConstraintActionData values are still the same objects.
            this.m_ConstraintDataMap = new Dictionary<IConstraint, IConstraintActionData>(constraintDataMap);
        }
        #endregion
        #region Overridden methods
        public override ITaskStep Clone()
        {
            if (this.m_IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }

            Invariant.ObjectNotNull(this.m_Context, "m_Context");
            Invariant.ObjectNotNull(this.m_ConstraintDataMap, "m_ConstraintDataMap");

            // The constructor copies the map again, so the clone gets its own dictionary. The
            // clone and the original still share every action data object, so editing a tolerance
            // through one shows in the other.
            ITaskStep clone = new ConstraintStep(this.m_ConstraintDataMap, this.m_Context);
            this.CloneProperties(clone);
            return clone;
        }

        public override void Dispose()
        {
            if (this.m_ConstraintDataMap != null)
            {
                // Clearing only empties this step's dictionary. Clones built earlier keep their
                // entries because each one holds a separate copy.
                this.m_ConstraintDataMap.Clear();
                this.m_ConstraintDataMap = null;
            }

            base.Dispose();
        }
        #endregion
    }
}
