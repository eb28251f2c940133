using System;
using Quaranor;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.N3DServices
{
	public class ModelData: IModelData, IDisposable
	{
		#region Data Members

		private VPixelCube m_Vpc;
		static readonly string NgnExtension = ".ngn";

		#endregion Data Members

		#region IModelData Members

		public string ID
		{
			get { return m_Vpc.Id; }
		}

		#endregion IModelData Members

		#region ModelData Members

		public VPixelCube Vpc
		{
			get { return m_Vpc; }
		}

		#endregion ModelData Members

		internal ModelData(VPixelCube vpc)
		{
			m_Vpc = vpc;
		}

		#region IDisposable Members

		public void Dispose()
		{
			// The geometry is disposed before the cube that holds it; a second Dispose finds m_Vpc
			// null and does nothing.
			if (m_Vpc != null && m_Vpc.VSpaceGeometry != null)
				m_Vpc.VSpaceGeometry.Dispose();

			if (m_Vpc != null)
			{
				m_Vpc.Dispose();
				m_Vpc.Parent = null;
				m_Vpc = null;
			}
		}

		#endregion IDisposable Members
		
		/// <summary>
		/// Sets the ID of the model.  By design we keep the id and display name of a model 
		/// synchronized.
		/// </summary>
		/// <param name="id">The new ID of the model.</param>
		internal void SetID(string id)
		{
			m_Vpc.Id = id;
			// The geometry ID is the model ID plus ".ngn", e.g. "Pump" gives "Pump.ngn";
			// VSpaceGeometry must be non-null here.
			m_Vpc.VSpaceGeometry.Id = id + NgnExtension;
		}
	}
}
