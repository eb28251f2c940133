/*
 * Wraps a string identifier. NewUniqueId fills it with a new GUID string, while the constructor
 * and both Id setters store whatever value they are given.
 */
using System;

namespace Utilities
{
	public struct UniqueId
	{
		private string m_Id;

		public UniqueId(string i)
		{
			m_Id = i;
		}

		public static UniqueId NewUniqueId()
		{
			UniqueId localUniqueId = default(UniqueId);
			localUniqueId.m_Id = Guid.NewGuid().ToString();
			return localUniqueId;
		}

		public string Id
		{
			get
			{
				return Id_get();
			}
			set
			{
				Id_set(value);
			}
		}

		public string Id_get()
		{
			return m_Id;
		}

		/// <summary>
		/// Copies the string from another UniqueId.
		/// </summary>
		public void Id_set(UniqueId value)
		{
			this.m_Id = value.m_Id;
		}

		public void Id_set(string value)
		{
			this.m_Id = value;
		}
	}
}
