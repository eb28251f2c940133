namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml
{
    /// <summary>
    /// An integer voxel position as the callout XML stores it (a struct, so the serialized
    /// X/Y/Z attribute setters can change it in place).
    /// </summary>
    public struct XmlPoint3D
    {
        public int X;
        public int Y;
        public int Z;

        public XmlPoint3D(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
