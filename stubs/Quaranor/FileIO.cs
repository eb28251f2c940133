// Stand-in for the native halves of the engine's file loading and saving (FileLoader, FileLoaderEx,
// FileSaver, FileSaverEx, VSpaceLoaderBase) and for its scene serialization (XmlSerializableReader/
// Writer): the scene graph goes to Transformables.xml and each voxel space to its own file, in
// the stand-in's own plain formats, through the Directory given.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Quaranor.DataProvider;
using Directory = Quaranor.DataProvider.Directory;
using Path = System.IO.Path;

namespace Quaranor
{
	public partial class VSpaceLoaderBase
	{
		/// <summary>
		/// Opens the voxel space file at vspacePath in the directory.
		/// </summary>
		public VSpaceLoadingContext BeginLoadingVSpace(ref string vspacePath, int reserve, bool skipSizeQuery)
		{
			IStream stream = (m_RootDirectory == null) ? null : m_RootDirectory.Open(vspacePath);
			if (stream == null)
			{
				throw new Exceptions.BadPath();
			}
			int size = skipSizeQuery ? 0 : m_RootDirectory.Size(vspacePath);
			VSpaceLoadingContext context = BeginLoadingVSpace(stream, reserve, size);
			context.m_closeStream = true;
			if (context.m_VSpaceGeometry.Id == null)
			{
				context.m_VSpaceGeometry.Id = Path.GetFileName(vspacePath);
			}
			return context;
		}

		/// <summary>
		/// Reads a voxel space from istream.
		/// </summary>
		public static VSpaceLoadingContext BeginLoadingVSpace(IStream istream, int reserve, int dataSize)
		{
			byte[] data = FileIO.ReadAll(istream);
			VSpaceLoadingContext context = new VSpaceLoadingContext();
			context.m_VSpaceGeometry = VSpace.FromBytes(data);
			context.m_originalStream = istream;
			context.m_headerSize = (ulong)data.Length;
			return context;
		}

		/// <summary>
		/// Finishes a load: reports the bytes read to monitor and closes the stream the loader
		/// opened.
		/// </summary>
		public static void ContinueLoadingVSpace(VSpaceLoadingContext context, ProgressMonitor monitor)
		{
			if (monitor != null)
			{
				monitor.ReportSize((int)context.m_headerSize);
				monitor.ReportProgress((int)context.m_headerSize);
				if (monitor.IsCanceled())
				{
					throw new Exceptions.LoadingCanceled();
				}
			}
			if (context.m_closeStream && context.m_originalStream != null)
			{
				context.m_originalStream.Close();
				context.m_originalStream = null;
			}
		}
	}

	public partial class FileLoader
	{
		internal void RootDirectory_set(Directory directory)
		{
			m_RootDirectory = directory;
			m_VSpaceLoader = new VSpaceLoaderBase(directory);
		}

		internal Directory RootDirectory_get()
		{
			return m_RootDirectory;
		}

		/// <summary>
		/// The scene of Transformables.xml with the voxel spaces of its cubes.
		/// </summary>
		public Scene LoadAll(ProgressMonitor monitor, IList vspaces)
		{
			Scene scene = FileIO.LoadTransforms(m_RootDirectory);
			scene.accept(new LoadVSpaceVisitor(m_VSpaceLoader, monitor));
			return scene;
		}
	}

	/// <summary>
	/// Loads a whole model, or its scene graph alone.
	/// </summary>
	public class FileLoaderEx : FileLoader
	{
		public FileLoaderEx(Directory directory)
			: base(directory)
		{
		}

		public Scene Load(ProgressMonitor monitor)
		{
			return LoadAll(monitor, null);
		}

		/// <summary>
		/// The scene graph without voxel spaces; each cube knows its space's file (VSpaceLink).
		/// </summary>
		public Scene LoadTransformsOnly(ProgressMonitor monitor)
		{
			return FileIO.LoadTransforms(RootDirectory_get());
		}
	}

	public partial class FileSaver
	{
		internal void RootDirectory_set(Directory directory)
		{
			m_RootDirectory = directory;
		}

		/// <summary>
		/// Writes vspace to vspacePath in the directory (by default its file name); a space
		/// without an id is given one.
		/// </summary>
		public void SaveVSpace(VSpace vspace, string vspacePath, BasicProgressMonitor monitor)
		{
			if (vspace.Id == null)
			{
				vspace.Id = global::Utilities.UniqueId.NewUniqueId().Id_get();
			}
			byte[] data = vspace.ToBytes();
			if (monitor != null)
			{
				monitor.ReportSize(data.Length);
			}
			FileIO.Write(m_RootDirectory, vspacePath ?? vspace.FileName, data);
			if (monitor != null)
			{
				monitor.ReportProgress(data.Length);
				if (monitor.IsCanceled())
				{
					throw new Exceptions.SavingCanceled();
				}
			}
		}

		/// <summary>
		/// Creates an empty zip archive at path, replacing a file there.
		/// </summary>
		public void NewZipFile(string path)
		{
			try
			{
				ZipStore.CreateEmpty(path);
			}
			catch (IOException)
			{
				throw new Exceptions.CannotCreateFile();
			}
			catch (UnauthorizedAccessException)
			{
				throw new Exceptions.CannotCreateFile();
			}
		}
	}

	public partial class FileSaverEx
	{
		internal void RootDirectory_set(Directory directory)
		{
			m_RootDirectory = directory;
		}

		/// <summary>
		/// Writes the scene graph to Transformables.xml and the voxel spaces of vspacesToSave (all
		/// of them when null).
		/// </summary>
		public void Save(Scene scene, IList vspacesToSave)
		{
			scene.accept(new GenerateIdVisitor());
			FileIO.SaveTransforms(m_RootDirectory, scene);
			scene.accept(new SaveVSpaceVisitor(m_RootDirectory, vspacesToSave));
		}
	}

	/// <summary>
	/// Reading and writing whole files of a Directory, and the scene graph file.
	/// </summary>
	internal static class FileIO
	{
		internal const string TransformablesFile = "Transformables.xml";

		internal static byte[] ReadAll(IStream stream)
		{
			MemoryStream data = new MemoryStream();
			byte[] buffer = new byte[65536];
			int read;
			while ((read = stream.Read(buffer, buffer.Length)) > 0)
			{
				data.Write(buffer, 0, read);
				if (read < buffer.Length)
				{
					break;
				}
			}
			return data.ToArray();
		}

		internal static void Write(Directory directory, string subPath, byte[] data)
		{
			OStream stream = directory.NewFile(subPath);
			stream.Write(data, data.Length);
			stream.Close();
			if (stream.HasFailed())
			{
				throw new Exceptions.CannotWriteFile();
			}
		}

		private static string Format(Matrix4x4 m)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					text.Append(m.Get(i, j).ToString("R", CultureInfo.InvariantCulture)).Append(' ');
				}
			}
			return text.ToString().TrimEnd();
		}

		private static Matrix4x4 ParseMatrix(string text)
		{
			Matrix4x4 m = new Matrix4x4(Identity.identity);
			if (!string.IsNullOrEmpty(text))
			{
				string[] values = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				for (int k = 0; k < 16 && k < values.Length; k++)
				{
					m.Set(k / 4, k % 4, double.Parse(values[k], CultureInfo.InvariantCulture));
				}
			}
			return m;
		}

		internal static void SaveTransforms(Directory directory, Scene scene)
		{
			MemoryStream data = new MemoryStream();
			using (XmlWriter writer = XmlWriter.Create(data, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
			{
				writer.WriteStartElement("Transformables");
				writer.WriteAttributeString("version", "1");
				WriteTransformable(writer, scene);
				writer.WriteEndElement();
			}
			Write(directory, TransformablesFile, data.ToArray());
		}

		private static void WriteTransformable(XmlWriter writer, Transformable t)
		{
			VPixelCube vpc = t as VPixelCube;
			writer.WriteStartElement(vpc != null ? "VPixelCube" : "Scene");
			writer.WriteAttributeString("id", t.Id ?? string.Empty);
			writer.WriteAttributeString("relative", t.IsRelative ? "1" : "0");
			writer.WriteAttributeString("matrix", Format(t.TransformationMatrixLocal));
			Point3D scale = t.LocalScale;
			writer.WriteAttributeString("scale", string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R}", scale.X, scale.Y, scale.Z));
			if (vpc != null)
			{
				writer.WriteAttributeString("vspace", vpc.VSpaceLink_get() ?? string.Empty);
				writer.WriteAttributeString("visible", vpc.Visibility ? "1" : "0");
				VPCMaterial m = vpc.Material;
				writer.WriteAttributeString("material", string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R} {3:R} {4:R}", m.Ambient, m.Diffuse, m.Specular, m.HighlightSize, m.IndexOfRefraction));
			}
			for (int i = 0; i < t.GetTransformablesCount(); i++)
			{
				WriteTransformable(writer, t.GetTransformable(i));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The scene graph of Transformables.xml (an empty scene when the file is not there).
		/// </summary>
		internal static Scene LoadTransforms(Directory directory)
		{
			XmlDocument document = new XmlDocument();
			if (directory != null && directory.IsFile(TransformablesFile))
			{
				IStream stream = directory.Open(TransformablesFile);
				try
				{
					document.Load(new MemoryStream(ReadAll(stream)));
				}
				catch (XmlException)
				{
					throw new Exceptions.InvalidXmlFile();
				}
				finally
				{
					stream.Close();
				}
			}
			XmlElement root = (document.DocumentElement == null) ? null : document.DocumentElement["Scene"];
			Scene scene = new Scene();
			if (root != null)
			{
				ReadTransformable(root, scene, null);
			}
			return scene;
		}

		private static void ReadTransformable(XmlElement element, Transformable t, Transformable parent)
		{
			string id = element.GetAttribute("id");
			t.Id = (id.Length == 0) ? null : id;
			string[] scale = element.GetAttribute("scale").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (scale.Length == 3)
			{
				t.LocalScale = new Point3D(double.Parse(scale[0], CultureInfo.InvariantCulture), double.Parse(scale[1], CultureInfo.InvariantCulture), double.Parse(scale[2], CultureInfo.InvariantCulture));
			}
			if (parent != null)
			{
				t.Parent = parent;
				t.IsRelative = element.GetAttribute("relative") == "1";
			}
			t.TransformationMatrixLocal = ParseMatrix(element.GetAttribute("matrix"));
			VPixelCube vpc = t as VPixelCube;
			if (vpc != null)
			{
				vpc.VSpaceLink_set(element.GetAttribute("vspace"));
				vpc.Visibility = element.GetAttribute("visible") != "0";
				string[] material = element.GetAttribute("material").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (material.Length == 5)
				{
					VPCMaterial m = new VPCMaterial(double.Parse(material[0], CultureInfo.InvariantCulture), double.Parse(material[1], CultureInfo.InvariantCulture), double.Parse(material[2], CultureInfo.InvariantCulture), double.Parse(material[3], CultureInfo.InvariantCulture));
					m.IndexOfRefraction = double.Parse(material[4], CultureInfo.InvariantCulture);
					vpc.Material = m;
				}
			}
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child == null)
				{
					continue;
				}
				Transformable childObject = (child.Name == "VPixelCube") ? (Transformable)new VPixelCube() : new Scene();
				ReadTransformable(child, childObject, t);
			}
		}
	}
}
