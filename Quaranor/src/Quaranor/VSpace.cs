/*
 * Wraps a native object reached through m_vsp, together with a lazily created managed
 * PolylineGeometry that holds its parts. Most native calls read the first 64-bit word at m_vsp and
 * pass it to NativeMethods, while part lookup, counting and erasure go through Polylines_get so
 * they never meet a null geometry. Attribute values are addressed per voxel through an
 * AttributeIterator from Begin, or by integer index in the dependent variants, with colors packed
 * into 16-bit values. Both disposal paths run Finalizer(true).
 */
namespace Quaranor
{
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Collections;
	using System;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using NativeInterop;

	public partial class VSpace : IDisposable
	{

		// Private fields.

		private PolylineGeometry m_Polylines;
		/// <summary>
		/// Points at native memory whose first 64-bit word is the value passed to the NativeMethods
		/// calls and the base that Begin offsets to reach the parts block.
		/// </summary>
		internal unsafe KrElement* m_vsp;
		private bool m_IsWrittenTo;
		/// <summary>
		/// Copied into the static s_DontCollectMeTarget after native calls; reading this instance
		/// field keeps the VSpace reachable until the call has returned, so the garbage collector
		/// cannot reclaim it mid-call.
		/// </summary>
		private ulong m_DontCollectMeSource;
		private static ulong s_DontCollectMeTarget;

		public VSpace (PointInt3D dimensions, int reservationFactor, [MarshalAs(UnmanagedType.U1)] bool addDefaultPart)
		{
			unsafe
			{

				int tmpInt;
				bool tmpBool;


				Initialize (dimensions, reservationFactor);

				// The bool-to-int-to-byte detour is the same as testing addDefaultPart directly;
				// the overloads without this flag never add a default part.
				tmpBool = addDefaultPart;

				if (tmpBool)
				{

					tmpInt = 1;

				}
				else
				{

					tmpInt = 0;

				}

				if ((byte) tmpInt != 0)
				{

					AddDefaultPart (reservationFactor);

				}

			} //end unsafe

		}

		public VSpace (PointInt3D dimensions, int reservationFactor)
		{
			unsafe
			{

				Initialize (dimensions, reservationFactor);

			} //end unsafe

		}

		public VSpace (PointInt3D dimensions, AttributesList attributes, int reservationFactor, [MarshalAs(UnmanagedType.U1)] bool addDefaultPart)
		{
			unsafe
			{

				int tmpInt;
				bool tmpBool;


				// Same as the first constructor, except that Initialize also receives the
				// attributes list.
				Initialize (dimensions, attributes, reservationFactor);

				tmpBool = addDefaultPart;

				if (tmpBool)
				{

					tmpInt = 1;

				}
				else
				{

					tmpInt = 0;

				}

				if ((byte) tmpInt != 0)
				{

					AddDefaultPart (reservationFactor);

				}

			} //end unsafe

		}

		public VSpace (PointInt3D dimensions, AttributesList attributes, int reservationFactor)
		{
			unsafe
			{

				Initialize (dimensions, attributes, reservationFactor);

			} //end unsafe

		}

		// Destructors.

		private void DisposeUnmanaged ()
		{
			unsafe
			{

				// DisposeManaged also calls Finalizer(true), so both Dispose paths release the
				// native side in the same way.
				Finalizer (true);

			} //end unsafe

		}

		internal unsafe void vspace_copy_internal (ref VSpace vs)
		{
			unsafe
			{

				// Hands the other instance's raw pointer to the pointer overload; vs must be
				// non-null.
				vspace_copy_internal (vs.m_vsp);

			} //end unsafe

		}

		private void DisposeManaged ()
		{
			unsafe
			{

				Finalizer (true);

			} //end unsafe

		}

		// Public properties.

		public int LayerCount
		{

			get
			{

				int tmpInt;
				int tmpInt2;

				tmpInt2 = LayerCount_get ();
				tmpInt = tmpInt2;
				return tmpInt;

			}

		}

		internal void Polylines_set (PolylineGeometry polylines)
		{
			
			// Passing null makes the next Polylines_get create a fresh empty geometry.
			m_Polylines = polylines;

		}

		public void Append (PolylinePart polylinePart)
		{
			PolylineGeometry tmpPolylineGeometry2;

			// The first Append on a new VSpace creates the geometry through Polylines_get.
			tmpPolylineGeometry2 = Polylines_get ();

			tmpPolylineGeometry2.Append (polylinePart);

		}
		public PolylineGeometry Polylines
		{

			get
			{

				PolylineGeometry tmpPolylineGeometry;
				PolylineGeometry tmpPolylineGeometry2;
				tmpPolylineGeometry2 = Polylines_get ();
				tmpPolylineGeometry = tmpPolylineGeometry2;
				return tmpPolylineGeometry;

			}

		}

		public PolylineGeometry Polylines_get ()
		{

			PolylineGeometry tmpPolylineGeometry;
			bool tmpBool;
			PolylineGeometry tmpPolylineGeometry2;

			// The first caller gets a new empty PolylineGeometry, and every later call returns
			// that same instance until Polylines_set replaces it.
			if (m_Polylines == null)
			{

				tmpBool = true;

			}
			else
			{

				tmpBool = false;

			}


			if (tmpBool)
			{

				tmpPolylineGeometry2 = new PolylineGeometry ();
				m_Polylines = tmpPolylineGeometry2;

			}

			tmpPolylineGeometry = m_Polylines;
			return tmpPolylineGeometry;

		}

		public int PartCount
		{

			get
			{

				int tmpInt;
				int tmpInt2;
				tmpInt2 = PartCount_get ();
				tmpInt = tmpInt2;
				return tmpInt;

			}

		}

		public int PartCount_get ()
		{

			int tmpInt;
			PolylineGeometry tmpPolylineGeometry;

			tmpPolylineGeometry = Polylines_get ();

			tmpInt = tmpPolylineGeometry.PartCount_get ();
			return tmpInt;

		}

		public GeometryPart FindPart (short id, GeometryPart last)
		{

			GeometryPart tmpGeometryPart;
			GeometryPart tmpGeometryPart2;
			PolylineGeometry tmpPolylineGeometry;

			int tmpInt;
			PolylineGeometry tmpPolylineGeometry2;

			tmpPolylineGeometry = Polylines_get ();

			// PolylineGeometry.FindPart reports no match by returning PartCount; with 3 parts and
			// no match it returns 3, and this method then returns null.
			tmpInt = tmpPolylineGeometry.FindPart (id, last);

			tmpPolylineGeometry2 = Polylines_get ();

			if (tmpInt != tmpPolylineGeometry2.PartCount_get ())
			{

				PolylineGeometry tmpPolylineGeometry4;

				tmpPolylineGeometry4 = Polylines_get ();
				tmpGeometryPart2 = tmpPolylineGeometry4.GetPart (tmpInt);
				tmpGeometryPart = tmpGeometryPart2;
				return tmpGeometryPart;

			}

			tmpGeometryPart2 = null;

			tmpGeometryPart = tmpGeometryPart2;
			return tmpGeometryPart;

		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Erase (short id)
		{
			bool tmpBool;
			PolylineGeometry tmpPolylineGeometry;

			int tmpInt;
			PolylineGeometry tmpPolylineGeometry3;

			tmpPolylineGeometry = Polylines_get ();

			// Searches from the start because last is null, and erases only the first match; an
			// index equal to PartCount means nothing was found.
			tmpInt = tmpPolylineGeometry.FindPart (id, null);

			tmpPolylineGeometry3 = Polylines_get ();


			if (tmpInt != tmpPolylineGeometry3.PartCount_get ())
			{

				PolylineGeometry tmpPolylineGeometry4;

				tmpPolylineGeometry4 = Polylines_get ();

				tmpPolylineGeometry4.Erase (tmpInt);

				tmpBool = true;
				return tmpBool;

			}

			tmpBool = false;
			return tmpBool;

		}

		public float VoxelsPerMeter
		{

			get
			{

				float tmpSingle;
				float tmpSingle2;
				tmpSingle2 = VoxelsPerMeter_get ();
				tmpSingle = tmpSingle2;
				return tmpSingle;

			}

		}

		public CubeInt3D Size
		{

			get
			{

				CubeInt3D tmpCube;
				CubeInt3D tmpCube2;
				tmpCube2 = Size_get ();
				tmpCube = tmpCube2;
				return tmpCube;

			}

		}

		public string Id
		{

			get
			{

				string tmpString;
				string tmpString2;
				tmpString2 = Id_get ();
				tmpString = tmpString2;
				return tmpString;

			}

			set
			{

				Id_set (value);

			}

		}

		public AttributeIterator Begin ()
		{
			unsafe
			{

				AttributeIterator tmpAttributeIterator2;
				AttributeIterator tmpAttributeIterator;
				long tmpLong = (long) m_vsp;
				// Reads the first 64-bit word at m_vsp, adds 32 bytes to that value and treats the
				// result as the parts block; the iterator starts at part 0.
				NativeBlock13* tmpParts = (NativeBlock13*) (*(long*) tmpLong + 32L);
				tmpAttributeIterator2 = new AttributeIterator (tmpParts, 0U);
				tmpAttributeIterator = tmpAttributeIterator2;
				return tmpAttributeIterator;

			} //end unsafe

		}

		public Color GetColor (AttributeIterator i, AttributeHandle ah)
		{

			Color tmpColor;
			Color tmpRgb;

			int tmpInt;

			// Colors are stored as 16-bit shorts; the short is widened to int, then cast to uint
			// for Unpack.
			tmpInt = GetShort (i, ah);

			tmpRgb = Color.Unpack (((uint) tmpInt));
			tmpColor = tmpRgb;
			return tmpColor;

		}

		public void PutColor (AttributeIterator i, AttributeHandle ah, Color color)
		{

			ushort tmpUSh;

			// The ushort cast keeps only the low 16 bits of Pack's result, and those bits are
			// stored unchanged as a short.
			tmpUSh = ((ushort) Color.Pack (ref color));

			PutShort (i, ah, ((short) tmpUSh));

		}

		public Color GetDependentColor (int i, AttributeHandle ah)
		{

			Color tmpColor;
			Color tmpRgb;

			int tmpInt;

			// Same conversion as GetColor, but the value is addressed by integer index instead of
			// by an iterator.
			tmpInt = GetDependentShort (i, ah);

			tmpRgb = Color.Unpack (((uint) tmpInt));
			tmpColor = tmpRgb;
			return tmpColor;

		}

		public void PutDependentColor (int i, AttributeHandle ah, Color color)
		{

			ushort tmpUSh;

			tmpUSh = ((ushort) Color.Pack (ref color));

			PutDependentShort (i, ah, ((short) tmpUSh));

		}

		public int VoxelCount
		{

			get
			{

				int tmpInt;
				int tmpInt2;
				tmpInt2 = VoxelCount_get ();
				tmpInt = tmpInt2;
				return tmpInt;

			}

		}

		public int UnusedCount
		{

			get
			{

				int tmpInt;
				int tmpInt2;
				tmpInt2 = UnusedCount_get ();
				tmpInt = tmpInt2;
				return tmpInt;

			}

		}

		public unsafe ulong FindPartIndex (short layer)
		{

			ulong tmpIndex;

			long tmpLong = *(long*) m_vsp;
			// Like the other thin native wrappers below, this passes the word read from m_vsp
			// along with the caller's arguments.
			tmpIndex = NativeMethods.vspace_find_part_index (tmpLong, layer);

			return tmpIndex;

		}

		public System.Collections.IList AttributeNames
		{

			get
			{

				System.Collections.IList tmpList;
				System.Collections.IList tmpList2;
				tmpList2 = AttributeNames_get ();
				tmpList = tmpList2;
				return tmpList;

			}

		}

		// Custom Color.
		public unsafe void SetCustomColor (AttributeHandle newColorAttribute)
		{
			unsafe
			{

				long tmpLong = *(long*) m_vsp;
				NativeMethods.vspace_set_custom_color (tmpLong, newColorAttribute);
				// Keeps this instance alive until the native call returns; see
				// m_DontCollectMeSource.
				s_DontCollectMeTarget = m_DontCollectMeSource;

			} //end unsafe

		}

		// Overlay color
		public unsafe void SetOverlayColor (AttributeHandle newOverlayAttribute, double opacity)
		{
			unsafe
			{

				long tmpLong = *(long*) m_vsp;
				// Same keep-alive step as in SetCustomColor.
				NativeMethods.vspace_set_overlay_color (tmpLong, newOverlayAttribute, opacity);
				s_DontCollectMeTarget = m_DontCollectMeSource;

			} //end unsafe

		}

		/// <summary>
		/// name and lookup are raw character pointers handed straight to native code, so they must
		/// point to valid memory for the whole call.
		/// </summary>
		public unsafe void AddAttribute (char* name, ulong dataCount, Quaranor.Attribute.Type type, char* lookup)
		{
			unsafe
			{

				long tmpLong = *(long*) m_vsp;
				NativeMethods.vspace_add_attribute (tmpLong, name, dataCount, type, lookup);

			} //end unsafe

		}

		public string FullPath
		{

			get
			{

				string tmpString;
				string tmpString2;
				tmpString2 = FullPath_get ();
				tmpString = tmpString2;
				return tmpString;

			}

		}

		internal Rect2D SSExtents_get ()
		{

			Rect2D tmpRect;
			PolylineGeometry tmpPolylineGeometry;
			Rect2D tmpRect2;
			Rect2D tmpRect3;
			ScreenPoint tmpSSP;
			ScreenPoint tmpSSP2;

			// Starts from a fixed box from (-1,-1) to (1,1), which is the result when there are no
			// polylines; m_Polylines is read directly, so this never creates the geometry.
			tmpSSP2 = new ScreenPoint (1, 1);
			tmpSSP = new ScreenPoint (-1, -1);

			tmpRect3 = new Rect2D (tmpSSP, tmpSSP2);
			tmpRect2 = tmpRect3;

			tmpPolylineGeometry = m_Polylines;

			if (tmpPolylineGeometry != null)
			{

				Rect2D tmpRect4;


				tmpRect4 = tmpPolylineGeometry.SSExtents_get ();

				tmpRect2 = tmpRect2.Union (tmpRect4);

			}

			tmpRect = tmpRect2;
			return tmpRect;

		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal bool IsWrittenTo_get ()
		{
			bool tmpBool;
			bool tmpIsWrittenTo;
			tmpIsWrittenTo = m_IsWrittenTo;
			tmpBool = tmpIsWrittenTo;
			return tmpBool;

		}

		private void dontCollectMe ()
		{

			s_DontCollectMeTarget = m_DontCollectMeSource;

		}

		public unsafe void updateXz ()
		{
			unsafe
			{

				long tmpLong = *(long*) m_vsp;
				NativeMethods.vspace_update_xz (tmpLong);

			} //end unsafe

		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool HasIntensities ()
		{
			bool tmpBool;


			long tmpLong = *(long*) m_vsp;
			tmpBool = NativeMethods.vspace_has_intensities (tmpLong);

			return tmpBool;

		}

		public unsafe double GetOverlayOpacity ()
		{
			double tmpOpacity;


			long tmpLong = *(long*) m_vsp;
			tmpOpacity = NativeMethods.vspace_get_overlay_opacity (tmpLong);

			return tmpOpacity;

		}

		public unsafe ulong CountUnusedSlots ()
		{
			ulong tmpCount;
			ulong tmpCount2;

			long tmpLong = *(long*) m_vsp;
			tmpCount2 = NativeMethods.vspace_count_unused_slots (tmpLong);
			tmpCount = tmpCount2;
			return tmpCount;

		}

		static VSpace ()
		{

			s_DontCollectMeTarget = 0UL;

		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose ([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			unsafe
			{

				if (A_0)
				{

					DisposeManaged ();

				}
				else
				{

					DisposeUnmanaged ();

				}

			} //end unsafe

		}

		public void Dispose ()
		{

			Dispose (true);
			System.GC.SuppressFinalize (this);

		}

	}

}
