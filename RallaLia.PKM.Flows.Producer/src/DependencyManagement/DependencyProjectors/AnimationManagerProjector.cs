/*
 * Projects an animation manager as a node with no name whose dependencies are the values of its
 * KeyFrameDictionaries. The dictionary keys are dropped, so the resulting edges carry no name.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors {

	public sealed class AnimationManagerProjector : IDependencyProjector {

		public System.Type AcceptedType {
			get { return typeof(IAnimationManager); }
		}

		public string GetName(object value) {
			return null;
		}

		public IEnumerable<object> GetDirectDependencies(object value) {
			var animationManager = (IAnimationManager)value;
			foreach (var pair in animationManager.KeyFrameDictionaries) {
				yield return pair.Value;
			}
		}
	}
}
