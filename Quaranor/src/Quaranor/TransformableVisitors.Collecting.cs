using System.Collections;

namespace Quaranor
{
	/// <summary>
	/// Gathers every pixel cube of a hierarchy.
	/// </summary>
	public class CollectVpcsVisitor : TransformableVisitor, IVisitorMarker
	{
		private PixelCubeCollection m_Vpcs;

		public override bool Process(VPixelCube vpc)
		{
			m_Vpcs.Add(vpc);
			return true;
		}

		public IList GetVpcsCollection()
		{
			return m_Vpcs.get_IList();
		}
	}

	/// <summary>
	/// Gathers every scene of a hierarchy, the one the walk starts at included.
	/// </summary>
	public class CollectScenesVisitor : TransformableVisitor, SceneVisitor
	{
		private SceneCollection m_Scenes;

		public bool Process(Scene scene)
		{
			m_Scenes.Add(scene);
			return true;
		}

		public IList GetScenesCollection()
		{
			return m_Scenes.get_IList();
		}
	}

	public partial class SaveVSpaceVisitor
	{
		/// <summary>
		/// Writes vspace into the root directory.
		/// </summary>
		private void SaveVSpace(VSpace vspace)
		{
			FileSaver saver = new FileSaver(m_RootDirectory);
			saver.SaveVSpace(vspace, null);
		}
	}
}
