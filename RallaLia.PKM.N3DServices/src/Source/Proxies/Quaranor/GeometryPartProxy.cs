/*
 * Gives Quaranor GeometryPart objects a shared IGeometryPart implementation for offset, colour,
 * size and id, unwrapping PointInt3DProxy and ColorProxy values on set. Both classes are abstract,
 * so a concrete part proxy must derive from one of them. The generic form adds a WrappedObject
 * typed as the specific GeometryPart subtype.
 */
using Quaranor;
using RallaLia.Extensibility.Quaranor;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;

namespace RallaLia.PKM.N3DServices.Source.Proxies.Quaranor
{
	#region GeometryPartProxy

	internal abstract class GeometryPartProxy : ProxyBase<global::Quaranor.GeometryPart>, IGeometryPart
	{
		protected GeometryPartProxy(global::Quaranor.GeometryPart geometryPart)
			: base(geometryPart)
		{
		}

		#region IGeometryPart Members

		public RallaLia.Extensibility.N3D.IPointInt3D Offset
		{
			get { return new PointInt3DProxy(this.WrappedObject.Offset); }
			set
			{
				Precondition.Check(value is PointInt3DProxy, UnsupportedTypeMessage);
				// The direct cast throws InvalidCastException for any other IPointInt3D, whereas
				// the as casts in the N3D proxies yield null.
				this.WrappedObject.Offset = ((PointInt3DProxy)value).WrappedObject;
			}
		}

		public RallaLia.Extensibility.N3D.IColor PartColor
		{
			get { return new ColorProxy(this.WrappedObject.PartColor); }
			set
			{
				Precondition.Check(value is ColorProxy, UnsupportedTypeMessage);
				this.WrappedObject.PartColor = ((ColorProxy)value).WrappedObject;
			}
		}

		public RallaLia.Extensibility.Quaranor.IDimensions3D Size
		{
			// Size has no setter here, and each read wraps the part's current Size in a new
			// Dimensions3DProxy.
			get { return new Dimensions3DProxy(this.WrappedObject.Size); }
		}

		public short Id
		{
			get { return this.WrappedObject.Id; }
			set { this.WrappedObject.Id = value; }
		}

		#endregion
	}

	internal abstract class GeometryPartProxy<T> : GeometryPartProxy where T : global::Quaranor.GeometryPart
	{
		protected GeometryPartProxy(T selectionBase)
			: base(selectionBase)
		{
		}

		/// <summary>
		/// new hides the base property rather than overriding it, so code typed as the non-generic
		/// GeometryPartProxy, including the members above, still gets the base GeometryPart. The
		/// constructor only accepts a T, so the cast succeeds unless the base wrapped object is
		/// later replaced with another GeometryPart type.
		/// </summary>
		protected new T WrappedObject
		{
			get { return (T)base.WrappedObject; }
		}
	}

	#endregion
}
