using System;

namespace Quaranor
{
	/// <summary>
	/// Describes a depth buffer in unmanaged memory; it neither allocates nor frees that memory.
	/// </summary>
	public class DepthBuffer
	{
		private unsafe int* m_data;

		/// <summary>
		/// Set together with Data and Area; the class does not check that they agree.
		/// </summary>
		private int m_stride;	

		private Rect2D m_area;

		/// <summary>
		/// Starts empty: null data, zero stride and an empty area.
		/// </summary>
		public unsafe DepthBuffer()
		{
			m_data = null;
			m_stride = 0;
			Rect2D rect3D = new Rect2D(0, 0, 0, 0);
			this.m_area = rect3D;
		}

		public unsafe IntPtr Data
		{
			get
			{
				IntPtr intPtr = new IntPtr(m_data);
				return intPtr;
			}
			set
			{
				IntPtr intPtr = value;
				m_data = (int*)intPtr.ToPointer();
			}
		}

		public unsafe IntPtr Data_get()
		{
			IntPtr intPtr = new IntPtr(m_data);
			return intPtr;
		}

		public unsafe void Data_set(IntPtr data)
		{
			m_data = (int*)data.ToPointer();
		}

		public int Stride
		{
			get
			{
				return m_stride;
			}
			set
			{
				m_stride = value;
			}
		}

		public int Stride_get()
		{
			return m_stride;
		}

		public void Stride_set(int stride)
		{
			m_stride = stride;
		}

		public Rect2D Area
		{
			get
			{
				return m_area;
			}
			set
			{
				Rect2D area = value;
				this.m_area = area;
			}
		}

		public Rect2D Area_get()
		{
			return m_area;
		}

		public void Area_set(Rect2D area)
		{
			this.m_area = area;
		}
	}
}
