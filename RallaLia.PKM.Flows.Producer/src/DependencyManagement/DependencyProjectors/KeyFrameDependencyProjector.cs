/*
 * Projects a key frame for dependency traversal. GetName reads the frame's Name, and
 * GetDirectDependencies yields its FlowStateReferences as one object rather than element by
 * element, so the projector for that object's type decides how it is walked further.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Animations;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class KeyFrameDependencyProjector : IDependencyProjector
    {
        #region IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof (IKeyFrame); }
        }

        public string GetName(object value)
        {
            var keyFrame = (IKeyFrame) value;
            return keyFrame.Name;
        }

        public IEnumerable<Object> GetDirectDependencies(object value)
        {
            var keyFrame = (IKeyFrame) value;

            yield return keyFrame.FlowStateReferences;
        }

        #endregion
    }
}
