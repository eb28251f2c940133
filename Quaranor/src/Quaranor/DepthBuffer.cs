/*
 * Holds a raw int pointer, a stride and a Rect2D area. Each is exposed both as a property and as
 * _get/_set methods backed by the same field, so a write through either form is seen by the other.
 */
using System;

namespace Quaranor
{
	public class DepthBuffer
	{
		/// <summary>
		/// The class only stores this pointer; it never allocates or frees the memory behind it.
		/// </summary>
		private unsafe int* m_data;

		private int m_stride;	

		private Rect2D m_area;

		/// <summary>
		/// Starts empty: null data, zero stride and a zero-size area at the origin.
		/// </summary>
		public unsafe DepthBuffer()
		{
			m_data = null;
			m_stride = 0;
			this.m_area = new Rect2D(0, 0, 0, 0);
		}

		public unsafe IntPtr Data
		{
			get
			{
				return new IntPtr(m_data);
			}
			set
			{
				m_data = (int*)value.ToPointer();
			}
		}

		public unsafe IntPtr Data_get()
		{
			return new IntPtr(m_data);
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
