/*
 * Exercises the Quaranor library directly: zip package folders, saving and loading a voxel space,
 * folder hashing, camera and scene transforms, and 2D and 3D geometry values. xUnit makes a new
 * instance for each test, so every test gets its own empty temp directory, created in the
 * constructor and deleted recursively in Dispose. ReadText and WriteText move UTF-8 text through
 * the library's IStream and OStream.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using Quaranor;
using Quaranor.DataProvider;
using Xunit;

namespace RallaLia.Tests.Quaranor
{
    public class QuaranorTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format keeps each instance's directory unique, so tests never share
        /// files.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "q009-" + Guid.NewGuid().ToString("N"));

        public QuaranorTests()
        {
            // This is fully qualified because Quaranor.DataProvider, imported above, also has a
            // Directory type.
            System.IO.Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            System.IO.Directory.Delete(m_Dir, true);
        }

        private static string ReadText(IStream stream, int size)
        {
            byte[] buffer = new byte[size];
            // Read returns the count actually read, and only that many bytes are decoded.
            int read = stream.Read(buffer, size);
            stream.Close();
            return Encoding.UTF8.GetString(buffer, 0, read);
        }

        /// <summary>
        /// global:: is needed because, inside namespace RallaLia.Tests.Quaranor, a plain "Quaranor"
        /// would resolve to this test namespace.
        /// </summary>
        private static void WriteText(global::Quaranor.DataProvider.Directory folder, string subPath, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            OStream stream = folder.NewFile(subPath);
            stream.Write(data, data.Length);
            stream.Close();
        }

        [Fact]
        public void ZipPackageKeepsFilesWrittenIntoIt()
        {
            string package = Path.Combine(m_Dir, "model.3ko");
            // NewZipFile creates the empty package first, because ZipfileFolder opens an existing
            // package.
            new FileSaver().NewZipFile(package);
            ZipfileFolder folder = new ZipfileFolder(package);
            WriteText(folder, "Transformables.xml", "<root/>");
            WriteText(folder, "parts/1.xml", "<part id=\"1\"/>");

            // A second ZipfileFolder on the same path is used, so the checks read the package
            // through a new object.
            ZipfileFolder reopened = new ZipfileFolder(package);
            Assert.True(reopened.IsFile("parts/1.xml"));
            Assert.True(reopened.IsDirectory("parts"));
            // Files("") lists only the top-level file, and parts/1.xml shows up only through the
            // "parts" directory.
            Assert.Equal(new[] { "Transformables.xml" }, reopened.Files("").Cast<string>());
            Assert.Equal(new[] { "parts" }, reopened.Directories("").Cast<string>());
            Assert.Equal("<part id=\"1\"/>", ReadText(reopened.Open("parts/1.xml"), reopened.Size("parts/1.xml")));
        }

        [Fact]
        public void VoxelSpaceSavedIntoPackageLoadsBack()
        {
            string package = Path.Combine(m_Dir, "model.3ko");
            new FileSaver().NewZipFile(package);
            // In PointInt3D(8, 4, 2), 8 is read back as Width and 2 as Depth.
            VSpace vspace = new VSpace(new PointInt3D(8, 4, 2), 0);
            vspace.Id = "7";
            vspace.AddDefaultPart(0);
            new FileSaver(new ZipfileFolder(package)).SaveVSpace(vspace, null);

            // The saved space is found as "7.ngn", its Id plus ".ngn". Asking for "8.ngn", which
            // was never written, throws BadPath.
            VSpace loaded = new FileLoader(new ZipfileFolder(package)).LoadVSpace("7.ngn", null, 0);
            Assert.Equal("7", loaded.Id);
            Assert.Equal(8, loaded.Size.Width);
            Assert.Equal(2, loaded.Size.Depth);
            Assert.True(loaded.HasLayer(1));
            Assert.Throws<global::Quaranor.Exceptions.BadPath>(() => new FileLoader(new ZipfileFolder(package)).LoadVSpace("8.ngn", null, 0));
        }

        [Fact]
        public void FolderHashLeavesOutExcludedFilesAndSubfoldersUnlessAsked()
        {
            WindowsFolder folder = new WindowsFolder(m_Dir + Path.DirectorySeparatorChar);
            WriteText(folder, "a.txt", "alpha");
            WriteText(folder, "sub/b.txt", "beta");
            // With an empty exclude list and false for subfolders, only a.txt counts, so the
            // result equals HashFile("a.txt"). Excluding a.txt as well leaves 0.
            uint onlyA = folder.HashFiles("", new ArrayList(), false);

            Assert.Equal(folder.HashFile("a.txt"), onlyA);
            Assert.Equal(0u, folder.HashFiles("", new ArrayList { "a.txt" }, false));
            // With subfolders included, the hash is the two file hashes added with unchecked
            // wraparound.
            Assert.Equal(unchecked(onlyA + folder.HashFile("sub/b.txt")), folder.HashFiles("", new ArrayList(), true));
        }

        [Fact]
        public void CameraInverseFollowsItsTransform()
        {
            Camera camera = new Camera();
            camera.TransformationMatrix = Matrix4x4.Translation3D(1, 2, 3);
            // A translation of (1, 2, 3) gives an inverse translation X of -1. After
            // AddTranslation of 4 the translation is 5, so the inverse is -5, checked to 9 decimal
            // places.
            Assert.Equal(-1, camera.InverseTransformationMatrix.Translation.X, 9);

            camera.AddTranslation(new Point3D(4, 0, 0));
            Assert.Equal(-5, camera.InverseTransformationMatrix.Translation.X, 9);

            camera.Location = new Point3D(0, 0, 10);
            // The inverse applied to the camera's own location maps it back to the origin.
            Point3D back = camera.InverseTransformationMatrix.Multiply(camera.Location);
            Assert.Equal(0, back.X, 9);
            Assert.Equal(0, back.Z, 9);
        }

        [Fact]
        public void SceneChildKeepsItsWorldPlaceWhenDetached()
        {
            Scene scene = new Scene();
            // The scene sits at x 10 and the cube at world x 12. Insert keeps the world place, so
            // the local X becomes 2. Moving the scene by 5 carries the cube to 17, and Erase
            // leaves it at 17.
            scene.TransformationMatrix = Matrix4x4.Translation3D(10, 0, 0);
            VPixelCube cube = new VPixelCube(new VSpace(new PointInt3D(2, 2, 2), 0));
            cube.TransformationMatrix = Matrix4x4.Translation3D(12, 0, 0);

            scene.Insert(cube);
            Assert.True(scene.Contains(cube));
            Assert.Equal(2, cube.TransformationMatrixLocal.Translation.X, 9);
            Assert.Same(cube, scene.VPixelCubes[0]);

            scene.AddTranslation(new Point3D(5, 0, 0));
            Assert.Equal(17, cube.Location.X, 9);

            scene.Erase(cube);
            Assert.False(scene.Contains(cube));
            Assert.Equal(17, cube.Location.X, 9);
            Assert.Empty(scene.VPixelCubes);
        }

        [Fact]
        public void ScaledSceneChildKeepsItsSizeWhenDetached()
        {
            Scene scene = new Scene();
            VPixelCube cube = new VPixelCube(new VSpace(new PointInt3D(2, 2, 2), 0));
            // The local scale of 2 is set before Insert. The scene has no transform set, so the
            // world scale is also 2, and it is still 2 after Erase.
            cube.LocalScale = new Point3D(2, 2, 2);

            scene.Insert(cube);
            Assert.Equal(2, cube.TransformationMatrix.Scale_get().X, 9);
            scene.Erase(cube);
            Assert.Equal(2, cube.TransformationMatrix.Scale_get().X, 9);
        }

        [Fact]
        public void RectanglesAndPointsCombineAsCallersExpect()
        {
            // The overlap of (0,0)-(9,9) and (5,5)-(14,19) is (5,5)-(9,9). Its width is 5, so both
            // corners count: 9 - 5 + 1. Hence (9,9) is inside and (10,9) is not.
            Rect2D a = new Rect2D(new ScreenPoint(0, 0), new ScreenPoint(9, 9));
            Rect2D b = new Rect2D(new ScreenPoint(5, 5), new ScreenPoint(14, 19));
            Rect2D overlap = a.Intersection(b);
            Assert.Equal(5, overlap.Width);
            Assert.True(overlap.Contains(new ScreenPoint(9, 9)));
            Assert.False(overlap.Contains(new ScreenPoint(10, 9)));
            Assert.False(a.Intersection(new Rect2D(new ScreenPoint(20, 20), new ScreenPoint(30, 30))).IsValid);

            // Union starts from a default Rect2D. Left 0 comes from a and Bottom 19 from b.
            Rect2D union = new Rect2D().Union(b).Union(a);
            Assert.Equal(0, union.Left);
            Assert.Equal(19, union.Bottom);

            Point3D p = new Point3D(1, 2, 3);
            // (1,2,3) + (1,1,1) - (0,0,4) = (2,3,0). Add then changes p itself, so X goes from 1
            // to 2.
            Point3D q = p + new Point3D(1, 1, 1) - new Point3D(0, 0, 4);
            Assert.Equal(new Point3D(2, 3, 0), q);
            Assert.Equal(new Point3D(-1, -2, -3), -p);
            p.Add(new Point3D(1, 0, 0));
            Assert.Equal(2, p.X);
        }
    }
}
