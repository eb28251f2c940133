using Quaranor;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

using UserType = RallaLia.Extensibility.N3D.UserType;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	#region AttributeHandleProxy

	/// <summary>
	/// Read-only view of an engine attribute handle, as returned by VSpace.GetAttribute.
	/// </summary>
	internal class AttributeHandleProxy : ProxyBase<AttributeHandle>, IAttributeHandle
	{
		public int AuxSize
		{
			get { return m_WrappedObject.AuxSize; }
		}

		public int DataCount
		{
			get { return m_WrappedObject.DataCount; }
		}

		public int DatumSize
		{
			get { return m_WrappedObject.DatumSize; }
		}

		public bool IsReference
		{
			get { return m_WrappedObject.IsReference; }
		}

		/// <summary>
		/// Both type enums carry the same values, so the value is carried over as is.
		/// </summary>
		public UserType TypeId
		{
			get { return (UserType)(int)m_WrappedObject.TypeId; }
		}

		public AttributeHandleProxy(AttributeHandle handle) : base(handle) { }
	}

	#endregion

	#region AttributeIteratorProxy

	/// <summary>
	/// Walks the voxels of a VSpace. Next and MoveTo move the wrapped engine iterator itself.
	/// </summary>
	internal class AttributeIteratorProxy : ProxyBase<AttributeIterator>, IAttributeIterator
	{
		public IPointInt3D Point
		{
			get { return new PointInt3DProxy(m_WrappedObject.Point); }
		}

		public bool Equals(IAttributeIterator o)
		{
			Precondition.Check(o is AttributeIteratorProxy, UnsupportedTypeMessage);
			return m_WrappedObject.Equals((o as AttributeIteratorProxy).WrappedObject);
		}

		public bool MoveTo(IPointInt3D p)
		{
			Precondition.Check(p is PointInt3DProxy, UnsupportedTypeMessage);
			return m_WrappedObject.MoveTo((p as PointInt3DProxy).WrappedObject);
		}

		public void Next()
		{
			m_WrappedObject.Next();
		}

		public void Reset()
		{
			m_WrappedObject.Reset();
		}

		public AttributeIteratorProxy(AttributeIterator iterator) : base(iterator) { }
	}

	#endregion

	#region AttributesListProxy

	/// <summary>
	/// A list of attribute declarations handed to the engine when a VSpace is created.
	/// </summary>
	internal class AttributesListProxy : ProxyBase<AttributesList>, IAttributesList
	{
		public void Add(string name, UserType type, int datumSize, int dataCount, int auxSize, string lookup)
		{
			Precondition.ArgumentNotEmpty(name, "name");
			m_WrappedObject.Add(name, (Quaranor.UserType)(int)type, datumSize, dataCount, auxSize, lookup);
		}

		public bool Contains(string name)
		{
			return m_WrappedObject.Contains(name);
		}

		public AttributesListProxy(AttributesList list) : base(list) { }
	}

	#endregion
}
