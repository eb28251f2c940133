// Stand-in for the engine's voxel space (VSpace.cs, AttributesList.cs and AttributeIterator.cs
// wrap it through native pointers). It keeps what callers put in (dimensions, id, attributes,
// parts and their colours and visibility, polylines, attribute values written through an
// iterator) and hands it back; it holds no voxels of its own.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaranor
{
	/// <summary>
	/// A voxel attribute: its name and data type.
	/// </summary>
	public class AttributeHandle
	{
		internal AttributeHandle(string name, UserType type, int datumSize, int dataCount, int auxSize, string lookup)
		{
			Name = name;
			TypeId = type;
			DatumSize = datumSize;
			DataCount = dataCount;
			AuxSize = auxSize;
			IsReference = !string.IsNullOrEmpty(lookup);
		}

		internal string Name { get; private set; }

		public UserType TypeId { get; private set; }

		public int DatumSize { get; private set; }

		public int DataCount { get; private set; }

		public int AuxSize { get; private set; }

		public bool IsReference { get; private set; }
	}

	/// <summary>
	/// The attributes a voxel space is created with.
	/// </summary>
	public partial class AttributesList : IDisposable
	{
		internal readonly List<AttributeHandle> m_Attributes = new List<AttributeHandle>();

		public void Add(string name, UserType type, int datumSize, int dataCount, int auxSize, string lookup)
		{
			m_Attributes.Add(new AttributeHandle(name, type, datumSize, dataCount, auxSize, lookup));
		}

		public bool Contains(string name)
		{
			return m_Attributes.Exists(a => a.Name == name);
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A position in a voxel space. The stand-in space holds no voxels, so iterating ends at once;
	/// MoveTo places the iterator on any point of the space.
	/// </summary>
	public partial class AttributeIterator : IDisposable
	{
		private readonly VSpace m_VSpace;
		private PointInt3D m_Point;
		private bool m_AtEnd = true;

		/// <summary>
		/// An iterator not yet on any space.
		/// </summary>
		public AttributeIterator()
		{
		}

		internal AttributeIterator(VSpace vspace)
		{
			m_VSpace = vspace;
		}

		public PointInt3D Point
		{
			get { return m_Point; }
		}

		internal bool AtEnd
		{
			get { return m_AtEnd; }
		}

		public bool Equals(AttributeIterator o)
		{
			return o != null && m_AtEnd == o.m_AtEnd && (m_AtEnd || m_Point.Equals(o.m_Point));
		}

		/// <summary>
		/// Places the iterator on p; false when p lies outside the space.
		/// </summary>
		public bool MoveTo(PointInt3D p)
		{
			m_AtEnd = m_VSpace != null && !m_VSpace.Size.Contains(p);
			m_Point = p;
			return !m_AtEnd;
		}

		public bool Next()
		{
			m_AtEnd = true;
			return false;
		}

		public void Reset()
		{
			m_AtEnd = true;
		}

		public void Dispose()
		{
		}
	}

	public partial class VSpace : IDisposable
	{
		private PointInt3D m_Dimensions;
		private readonly List<AttributeHandle> m_Attributes = new List<AttributeHandle>();
		private readonly List<short> m_Layers = new List<short>();
		private readonly Dictionary<short, bool> m_LayerVisible = new Dictionary<short, bool>();
		private readonly Dictionary<short, Color> m_LayerColors = new Dictionary<short, Color>();
		private readonly Dictionary<short, Color> m_OverlayLayerColors = new Dictionary<short, Color>();
		private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		private PolylineGeometry m_Polylines;
		private AttributeHandle m_CustomColor;
		private AttributeHandle m_OverlayColor;
		private double m_OverlayOpacity;
		private bool m_IsWrittenTo;

		public VSpace()
			: this(new PointInt3D(0, 0, 0), 0)
		{
		}

		/// <summary>
		/// A space with the default attribute: the voxel colour.
		/// </summary>
		public VSpace(PointInt3D dimensions, int reservationFactor)
		{
			m_Dimensions = dimensions;
			AddAttribute("Color", UserType.UT_COLOR);
		}

		public VSpace(PointInt3D dimensions, AttributesList attributes, int reservationFactor)
		{
			Set(dimensions, attributes, reservationFactor);
		}

		/// <summary>
		/// Re-creates the space empty with new dimensions and attributes.
		/// </summary>
		public void Set(PointInt3D dimensions, AttributesList attributes, int reservationFactor)
		{
			m_Dimensions = dimensions;
			m_Attributes.Clear();
			if (attributes != null)
			{
				m_Attributes.AddRange(attributes.m_Attributes);
			}
			m_Layers.Clear();
			m_Values.Clear();
			m_IsWrittenTo = true;
		}

		public string Id { get; set; }

		/// <summary>
		/// Name of the file the space is kept in: its id, with the .ngn extension added when the
		/// id does not end in it.
		/// </summary>
		internal string FileName
		{
			get { return Id.EndsWith(".ngn", StringComparison.OrdinalIgnoreCase) ? Id : Id + ".ngn"; }
		}

		/// <summary>
		/// Voxel bounds: from the origin to dimensions - 1.
		/// </summary>
		public CubeInt3D Size
		{
			get { return Size_get(); }
		}

		internal CubeInt3D Size_get()
		{
			return new CubeInt3D(new PointInt3D(0, 0, 0), new PointInt3D(m_Dimensions.X - 1, m_Dimensions.Y - 1, m_Dimensions.Z - 1));
		}

		internal bool IsWrittenTo_get()
		{
			return m_IsWrittenTo;
		}

		public int VoxelCount
		{
			get { return 0; }
		}

		public int UnusedCount
		{
			get { return 0; }
		}

		public IList AttributeNames
		{
			get
			{
				ArrayList names = new ArrayList();
				foreach (AttributeHandle a in m_Attributes)
				{
					names.Add(a.Name);
				}
				return names;
			}
		}

		public void AddAttribute(string name, UserType type)
		{
			AddDependentAttribute(name, type, 0, null);
		}

		public void AddDependentAttribute(string name, UserType type, int size, string lookup)
		{
			DeleteAttribute(name);
			m_Attributes.Add(new AttributeHandle(name, type, 0, size, 0, lookup));
		}

		public void DeleteAttribute(string name)
		{
			m_Attributes.RemoveAll(a => a.Name == name);
		}

		/// <summary>
		/// The attribute of that name, or null.
		/// </summary>
		public AttributeHandle GetAttribute(string name)
		{
			return m_Attributes.Find(a => a.Name == name);
		}

		public AttributeIterator Begin()
		{
			return new AttributeIterator(this);
		}

		public AttributeIterator End()
		{
			return new AttributeIterator(this);
		}

		private static string Key(AttributeIterator i, AttributeHandle ah)
		{
			PointInt3D p = i.Point;
			return p.X + "," + p.Y + "," + p.Z + "/" + ah.Name;
		}

		private static string Key(int i, AttributeHandle ah)
		{
			return i + "/" + ah.Name;
		}

		private T Get<T>(string key)
		{
			object value;
			return m_Values.TryGetValue(key, out value) ? (T)value : default(T);
		}

		private void Put(string key, object value)
		{
			m_Values[key] = value;
			m_IsWrittenTo = true;
		}

		public sbyte GetByte(AttributeIterator i, AttributeHandle ah) { return Get<sbyte>(Key(i, ah)); }
		public short GetShort(AttributeIterator i, AttributeHandle ah) { return Get<short>(Key(i, ah)); }
		public int GetInt(AttributeIterator i, AttributeHandle ah) { return Get<int>(Key(i, ah)); }
		public long GetLong(AttributeIterator i, AttributeHandle ah) { return Get<long>(Key(i, ah)); }
		public double GetDouble(AttributeIterator i, AttributeHandle ah) { return Get<double>(Key(i, ah)); }
		public Color GetColor(AttributeIterator i, AttributeHandle ah) { return Get<Color>(Key(i, ah)); }
		public Point3D GetNormal(AttributeIterator i, AttributeHandle ah) { return Get<Point3D>(Key(i, ah)); }
		public Color GetDependentColor(int i, AttributeHandle ah) { return Get<Color>(Key(i, ah)); }
		public short GetDependentShort(int i, AttributeHandle ah) { return Get<short>(Key(i, ah)); }

		public void PutByte(AttributeIterator i, AttributeHandle ah, sbyte data) { Put(Key(i, ah), data); }
		public void PutShort(AttributeIterator i, AttributeHandle ah, short data) { Put(Key(i, ah), data); }
		public void PutInt(AttributeIterator i, AttributeHandle ah, int data) { Put(Key(i, ah), data); }
		public void PutLong(AttributeIterator i, AttributeHandle ah, long data) { Put(Key(i, ah), data); }
		public void PutDouble(AttributeIterator i, AttributeHandle ah, double data) { Put(Key(i, ah), data); }
		public void PutColor(AttributeIterator i, AttributeHandle ah, Color color) { Put(Key(i, ah), color); }
		public void PutNormal(AttributeIterator i, AttributeHandle ah, Point3D normal) { Put(Key(i, ah), normal); }
		public void PutDependentColor(int i, AttributeHandle ah, Color color) { Put(Key(i, ah), color); }
		public void PutDependentShort(int i, AttributeHandle ah, short data) { Put(Key(i, ah), data); }

		/// <summary>
		/// Forgets every attribute value written at p.
		/// </summary>
		internal void Clear(PointInt3D p)
		{
			string prefix = p.X + "," + p.Y + "," + p.Z + "/";
			foreach (string key in new List<string>(m_Values.Keys))
			{
				if (key.StartsWith(prefix, StringComparison.Ordinal))
				{
					m_Values.Remove(key);
				}
			}
		}

		/// <summary>
		/// Adds part 1 when the space has no part yet.
		/// </summary>
		public void AddDefaultPart(int reservation)
		{
			AddLayer(1);
		}

		internal void AddLayer(short id)
		{
			if (!m_Layers.Contains(id))
			{
				m_Layers.Add(id);
				m_LayerVisible[id] = true;
			}
		}

		internal void RemoveLayer(short id)
		{
			m_Layers.Remove(id);
			m_LayerVisible.Remove(id);
			m_LayerColors.Remove(id);
			m_OverlayLayerColors.Remove(id);
		}

		internal IList<short> Layers
		{
			get { return m_Layers; }
		}

		public int LayerCount
		{
			get { return m_Layers.Count; }
		}

		public short LayerValue(int i)
		{
			return m_Layers[i];
		}

		public bool HasLayer(short id)
		{
			return m_Layers.Contains(id);
		}

		public bool HasHiddenLayer(short id)
		{
			bool visible;
			return m_LayerVisible.TryGetValue(id, out visible) && !visible;
		}

		internal int HiddenLayerCount()
		{
			int count = 0;
			foreach (bool visible in m_LayerVisible.Values)
			{
				if (!visible) count++;
			}
			return count;
		}

		public void SetLayerVisibility(short id, bool visible)
		{
			if (m_Layers.Contains(id))
			{
				m_LayerVisible[id] = visible;
			}
		}

		/// <summary>
		/// Sets the visibility of each part named by a key to its bool value.
		/// </summary>
		public void SetLayersVisibility(IDictionary ids)
		{
			foreach (DictionaryEntry entry in ids)
			{
				SetLayerVisibility(Convert.ToInt16(entry.Key), Convert.ToBoolean(entry.Value));
			}
		}

		/// <summary>
		/// Puts the parts in the order given; parts not named keep their order after them.
		/// </summary>
		public void SetOrder(IEnumerable idList)
		{
			List<short> ordered = new List<short>();
			foreach (object id in idList)
			{
				short layer = Convert.ToInt16(id);
				if (m_Layers.Contains(layer) && !ordered.Contains(layer))
				{
					ordered.Add(layer);
				}
			}
			foreach (short layer in m_Layers)
			{
				if (!ordered.Contains(layer))
				{
					ordered.Add(layer);
				}
			}
			m_Layers.Clear();
			m_Layers.AddRange(ordered);
		}

		public void SetLayerColor(short id, Color color)
		{
			m_LayerColors[id] = color;
		}

		public bool RemoveLayerColor(short id)
		{
			return m_LayerColors.Remove(id);
		}

		public void SetOverlayLayerColor(short id, Color color, double opacity)
		{
			m_OverlayLayerColors[id] = color;
			m_OverlayOpacity = opacity;
		}

		public void RemoveOverlayLayerColor(short id)
		{
			m_OverlayLayerColors.Remove(id);
		}

		public void SetCustomColor(AttributeHandle newColorAttribute)
		{
			m_CustomColor = newColorAttribute;
		}

		public void SetOverlayColor(AttributeHandle newOverlayAttribute, double opacity)
		{
			m_OverlayColor = newOverlayAttribute;
			m_OverlayOpacity = opacity;
		}

		/// <summary>
		/// A space of the same attributes and parts whose dimensions are scaled by outputScaling.
		/// </summary>
		public VSpace CreateResizedVSpace(Point3D outputScaling, float fractionOfSourceVoxelsInDestination)
		{
			PointInt3D dims = new PointInt3D((int)Math.Ceiling(m_Dimensions.X * outputScaling.X), (int)Math.Ceiling(m_Dimensions.Y * outputScaling.Y), (int)Math.Ceiling(m_Dimensions.Z * outputScaling.Z));
			VSpace resized = new VSpace(dims, 0);
			resized.m_Attributes.Clear();
			resized.m_Attributes.AddRange(m_Attributes);
			foreach (short layer in m_Layers)
			{
				resized.AddLayer(layer);
			}
			return resized;
		}

		public void Append(PolylinePart polylinePart)
		{
			if (m_Polylines == null)
			{
				m_Polylines = new PolylineGeometry();
			}
			m_Polylines.Append(polylinePart);
		}

		public PolylineGeometry Polylines
		{
			get { return m_Polylines; }
		}

		private const string FileSignature = "NGNS";

		/// <summary>
		/// The space as the stand-in stores it in a file: signature, dimensions, id, attributes,
		/// parts with their visibility.
		/// </summary>
		internal byte[] ToBytes()
		{
			System.IO.MemoryStream data = new System.IO.MemoryStream();
			using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(data))
			{
				writer.Write(FileSignature.ToCharArray());
				writer.Write(m_Dimensions.X);
				writer.Write(m_Dimensions.Y);
				writer.Write(m_Dimensions.Z);
				writer.Write(Id ?? string.Empty);
				writer.Write(m_Attributes.Count);
				foreach (AttributeHandle a in m_Attributes)
				{
					writer.Write(a.Name);
					writer.Write((int)a.TypeId);
				}
				writer.Write(m_Layers.Count);
				foreach (short layer in m_Layers)
				{
					writer.Write(layer);
					writer.Write(!HasHiddenLayer(layer));
				}
			}
			return data.ToArray();
		}

		/// <summary>
		/// The space stored by ToBytes; data in another format gives an empty space of one part.
		/// </summary>
		internal static VSpace FromBytes(byte[] data)
		{
			VSpace vspace = new VSpace();
			try
			{
				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
				{
					if (new string(reader.ReadChars(FileSignature.Length)) != FileSignature)
					{
						throw new System.IO.InvalidDataException();
					}
					vspace.m_Dimensions = new PointInt3D(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
					string id = reader.ReadString();
					vspace.Id = (id.Length == 0) ? null : id;
					vspace.m_Attributes.Clear();
					int attributes = reader.ReadInt32();
					for (int i = 0; i < attributes; i++)
					{
						string name = reader.ReadString();
						vspace.AddAttribute(name, (UserType)reader.ReadInt32());
					}
					int layers = reader.ReadInt32();
					for (int i = 0; i < layers; i++)
					{
						short layer = reader.ReadInt16();
						vspace.AddLayer(layer);
						vspace.SetLayerVisibility(layer, reader.ReadBoolean());
					}
				}
			}
			catch (Exception ex) when (ex is System.IO.IOException || ex is System.IO.InvalidDataException)
			{
				vspace = new VSpace();
				vspace.AddDefaultPart(0);
			}
			return vspace;
		}

		public void Dispose()
		{
		}
	}
}
