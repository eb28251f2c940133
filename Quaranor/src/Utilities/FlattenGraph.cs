using System.Collections;
using System.Collections.Generic;
using Quaranor;

namespace Utilities 
{
	/// <summary>
	/// Static helpers that walk a Transformable hierarchy with collector visitors and return what
	/// they gathered.
	/// </summary>
	public struct FlattenGraph
	{
		//! \brief Gets all the VPixelCubes in the hierarchy
		/*!
		\param t the Transformable to flatten
		\return a list of all the VPixelCubes
		*/
		public static IList GetVPixelCubes(Transformable t)
		{
			var collector = new CollectVpcsVisitor();
			t.accept(collector);

			return collector.GetVpcsCollection();
		}
		
		//! \brief gets all the Scene in the hierarchy
		/*!
		\param t the Transformable to flatten
		\return a list with all the Scenes
		*/
		public static IList GetScenes(Transformable t)
		{
			var collector = new CollectScenesVisitor();
			t.accept(collector);

			return collector.GetScenesCollection();
		}

		//! \brief gets all the Scenes in the hierarchy without the parent node
		/*!
		\param t the Transformable to flatten
		\return a list with all the Scenes without the parent
		*/
		public static IList GetScenesWithoutParent(Scene t)
		{
			IList child_scenes;
			var collector = new CollectScenesVisitor();

			t.accept(collector);
			child_scenes = collector.GetScenesCollection();
			// The visitor also collects the root scene itself, so it is removed here; only the
			// first equal entry is removed.
			child_scenes.Remove(t);

			return child_scenes;
		}

		//! \brief gets a Dictionary with the ids and the transformables
		/*!
		\param t the Transformable to flatten
		\return a dictionary with all the Transformables in the hierarchy with their ids
		*/
		public static Dictionary<string, Transformable> GetTransformableMap(Transformable t)
		{
			// Ids must be unique across both VPixelCubes and Scenes: Dictionary.Add throws on a
			// duplicate id.
			var transformables = new Dictionary<string, Transformable>();
			var vcol = new CollectVpcsVisitor();
			t.accept(vcol);

			IList vpcs = vcol.GetVpcsCollection();

			var it = new IteratorAdapter(vpcs);
			// The do-while runs only after a successful first MoveNext, so an empty list adds
			// nothing.
			if (it.MoveNext())
			{
				VPixelCube vpc;
				do
				{
					vpc = (VPixelCube)it.Current;
					transformables.Add(vpc.Id_get(), vpc);
				} while (it.MoveNext());
			}

			// A second traversal is made for the scenes; the hierarchy is walked twice.
			var scols = new CollectScenesVisitor();
			t.accept(scols);

			IList scenes = scols.GetScenesCollection();

			it = new IteratorAdapter(scenes);
			if (it.MoveNext())
			{
				Scene s;
				do
				{
					s = (Scene)it.Current;
					transformables.Add(s.Id_get(), s);
				} while (it.MoveNext());
			}

			return transformables;
		}
	} // class FlattenGraph
}
