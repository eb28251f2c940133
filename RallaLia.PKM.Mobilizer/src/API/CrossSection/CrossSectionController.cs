using System;
using System.Runtime.InteropServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;

namespace RallaLia.PKM.Mobilizer.API.CrossSection
{
	/// <summary>
	/// Manages the clipping planes of the viewer component. 
	/// </summary>
	[GuidAttribute("251970E3-1EBE-4e5d-B683-579A8319E2E5")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CrossSectionController : ICrossSectionController, IDisposable
	{
		#region Properties

		/// <summary>
		/// Returns the number of clipping planes currently present
		/// in the scene.
		/// </summary>
		public int ClippingPlaneCount
		{
			// Sum of the plane counts of all world clip sets, recomputed on every read.
			get
			{
				int result = 0;
				foreach (ClipPlaneSet set in this.ClippingDataManager.WorldClipsSets)
				{
					result += set.Count;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns all clipping planes present in the scene.
		/// </summary>
		public IClippingPlaneProperties[] ClippingPlanes
		{
			get
			{
				// The array is sized from ClippingPlaneCount before being filled. This relies on
				// each set's Count matching what its ClipPlanes enumerates.
				IClippingPlaneProperties[] result = new IClippingPlaneProperties[this.ClippingPlaneCount];
				int index = 0;
				foreach (ClipPlaneSet set in this.ClippingDataManager.WorldClipsSets)
				{
					foreach (ClipPlane currentPlane in set.ClipPlanes)
					{
						// Fresh snapshots built from the plane values. Editing them does not
						// change the scene; changes go through Add or Clear.
						result[index] = new ClippingPlaneProperties();
						result[index].Vector =
							new HomogenousVector(currentPlane.NormalVector.X,
							currentPlane.NormalVector.Y,
							currentPlane.NormalVector.Z,
							currentPlane.DValue);
						index++;
					}
				}
				return result;
			}
		}

		#endregion

		internal CrossSectionController(Mobilizer parentMobilizer)
		{
			Precondition.Check(parentMobilizer != null, "Mobilizer object must not be null when constructing the Clipping controller");
			m_ParentMobilizer = parentMobilizer;
			Postcondition.Check(parentMobilizer != null, "Mobilizer object must not be null after constructing the Clipping controller");
		}

		#region IDisposable Members

		/// <summary>
		/// Releases the resources of the current instance.
		/// </summary>
		public void Dispose()
		{
			// Only the mobilizer reference is dropped. Any later call that reaches
			// ClippingDataManager dereferences null.
			m_ParentMobilizer = null;
		}

		#endregion

		/// <summary>
		/// Clears all current clipping plane settings, giving you an
		/// accurate representation of the assembly in your hands again.
		/// </summary>
		public void Clear()
		{
			// Clearing goes through the event hub. If no hub is registered, nothing is cleared.
			FireClearClippingEvent();
		}

		/// <summary>
		/// Plainly adds the object given as the parameter <paramref name="clippingPlane"/> to the current scene. 
		/// </summary>
		/// <param name="clippingPlane">The new clipping plane.</param>
		public void Add(IClippingPlaneProperties clippingPlane)
		{
			// fire a KO event here
			FireAddClipPlaneEvent(clippingPlane.Vector);
		}

		/// <summary>
		/// Plainly adds a clipping plane given as the its representation, e.g. normal
		/// vector components and a parameter, to the current scene.
		/// </summary>
		/// <param name="x">Normal vector x component.</param>
		/// <param name="y">Normal vector y component.</param>
		/// <param name="z">Normal vector z component.</param>
		/// <param name="w">Distance to the origin parameter.</param>
		public void AddClippingPlane(double x, double y, double z, double w)
		{
			// fire a KO event here
			ClippingPlaneProperties clippingPlane = new ClippingPlaneProperties();
			// Written into the vector the new instance already owns.
			clippingPlane.Vector.X = x;
			clippingPlane.Vector.Y = y;
			clippingPlane.Vector.Z = z;
			clippingPlane.Vector.W = w;
			Add(clippingPlane);
		}

        /// <summary>
        /// Get a clipping plane's properties for display of it in a gui.
        /// </summary>
        /// <param name="index">index in clipping planes list.</param>
        /// <returns>properties of specified clipping plane</returns>
        public IClippingPlaneProperties GetClippingPlaneProperties(int index)
        {
            // Builds the whole array on each call. Indices follow set order, then plane order
            // within each set. An out-of-range index returns null instead of throwing.
            IClippingPlaneProperties[] clippingPlanes = this.ClippingPlanes;
            if (index >= 0 && index < clippingPlanes.Length)
            {
                return clippingPlanes[index];
            }
            return null;
        }

		private IClippingDataManager ClippingDataManager
		{
			get
			{
				// Requires both a knowledge object context and an active configuration.
				IKnowledgeObjectContext context = m_ParentMobilizer.KnowledgeObjectContext;
				return context.ActiveConfiguration.ClippingDataManager;
			}
		}

		private void FireAddClipPlaneEvent(HomogenousVector plane)
		{
			// W is narrowed to float, so only about seven significant digits survive. For example,
			// 0.1234567891 becomes about 0.1234568. Orientation is always
			// GeometryNormalOrientation.
			ClipPlane clipPlane = new ClipPlane(plane.X, plane.Y, plane.Z, (float)plane.W, ClippingOrientation.GeometryNormalOrientation);
			// Each add sends one new set holding exactly one plane.
			ClipPlaneSet clipPlaneSet = new ClipPlaneSet();
			clipPlaneSet.Add(clipPlane);
			System.Collections.ArrayList clipPlanes = new System.Collections.ArrayList();
			clipPlanes.Add(clipPlaneSet);

			// The event hub is found through the clipping data manager's key, so that manager must
			// implement IEventAware.
			Invariant.Check(ClippingDataManager as IEventAware != null, "Unsupported type");
			EventHub eventHub = EventHubController.Instance[(ClippingDataManager as IEventAware).EventHubKey];
			// Without a registered hub, the plane is dropped without error.
			if (eventHub != null)
			{
				eventHub.Events[typeof(SetWorldSpaceClipping)].Invoke(this,
					new SetWorldSpaceClipping.Arguments(new SetWorldSpaceClipping.Arguments.Values(clipPlanes)));
			}
		}

		private void FireClearClippingEvent()
		{
			Invariant.Check(ClippingDataManager as IEventAware != null, "Unsupported type");
			EventHub eventHub = EventHubController.Instance[(ClippingDataManager as IEventAware).EventHubKey];
			if (eventHub != null)
			{
				eventHub.Events[typeof(ClearClippingValues)].Invoke(this, null);
			}
		}

		private Mobilizer m_ParentMobilizer;
	}
}
