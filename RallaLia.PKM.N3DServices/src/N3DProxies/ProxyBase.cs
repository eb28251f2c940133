namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Base of every proxy: holds the wrapped engine object. WrappedObject is public because the
	/// scene and the viewport read it by reflection from proxies of any type.
	/// </summary>
	public abstract class ProxyBase<T>
	{
		protected static readonly string UnsupportedTypeMessage = "Unsupported type";

		protected T m_WrappedObject;

		public T WrappedObject
		{
			get { return m_WrappedObject; }
			internal set { m_WrappedObject = value; }
		}

		protected ProxyBase(T wrappedObject)
		{
			m_WrappedObject = wrappedObject;
		}
	}
}
