/*
 * Exposes a Quaranor Dimensions3D as IDimensions3D. Width, height and depth are read through the
 * wrapped properties and written through Width_set, Height_set and Depth_set, or all three at once
 * through Set.
 */
using Quaranor;
using RallaLia.Extensibility.Quaranor;
using RallaLia.PKM.N3DServices.N3DProxies;

namespace RallaLia.PKM.N3DServices.Source.Proxies.Quaranor
{
	#region Dimensions3DProxy

	internal class Dimensions3DProxy : ProxyBase<global::Quaranor.Dimensions3D>, IDimensions3D
	{
		public static explicit operator Dimensions3DProxy(global::Quaranor.Dimensions3D dimensions3D)
		{
			return new Dimensions3DProxy(dimensions3D);
		}

		public Dimensions3DProxy(global::Quaranor.Dimensions3D dimensions3D)
			: base(dimensions3D)
		{
		}

		#region IDimensions3D Members

		/// <summary>
		/// Sets all three sizes in one wrapped call rather than three separate setter calls.
		/// </summary>
		public void Set(int width, int height, int depth)
		{
			this.WrappedObject.Set(width, height, depth);
		}

		public int Depth
		{
			get { return this.WrappedObject.Depth; }
			set { this.WrappedObject.Depth_set(value); }
		}

		public int Height
		{
			get { return this.WrappedObject.Height; }
			set { this.WrappedObject.Height_set(value); }
		}

		public int Width
		{
			get { return this.WrappedObject.Width; }
			set { this.WrappedObject.Width_set(value); }
		}

		#endregion
	}

	#endregion
}
