/*
 * Attaches loaded VSpace geometry to each visited VPixelCube. It keeps a per-visitor cache keyed
 * by link, so cubes that share a link cause a single load and receive the same VSpace instance;
 * every cube is accepted by returning true.
 */
using System.Collections.Generic;

namespace Quaranor
{
	public class LoadVSpaceVisitor : TransformableVisitor, IVisitorContract
	{
		private VSpaceLoaderBase m_VSpaceLoader;
		private ProgressMonitor m_Monitor;
		private Dictionary<string, VSpace> m_VSpaceIds;

		public LoadVSpaceVisitor(VSpaceLoaderBase loader, ProgressMonitor monitor)
		{
			this.m_VSpaceLoader = loader;
			this.m_Monitor = monitor;
			m_VSpaceIds = new Dictionary<string, VSpace>();
		}

		public virtual bool Process(VPixelCube vpc)
		{
			string vsLink = vpc.VSpaceLink_get();

			VSpace vs;

			if (!m_VSpaceIds.ContainsKey(vsLink))
			{
				vs = m_VSpaceLoader.LoadVSpace(vsLink, m_Monitor, 0, true);

				m_VSpaceIds.Add(vsLink, vs);
			}
			else
			{
				vs = m_VSpaceIds[vsLink];
			}

			vpc.VSpaceGeometry_set(vs);

			return true;
		}
	}
}
