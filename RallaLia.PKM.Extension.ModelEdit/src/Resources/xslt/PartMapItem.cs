using System;
using System.Globalization;
using System.Text;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Extension.ModelEdit.Resources.xslt
{
    /// <summary>
    /// One inserted part as the part-map stylesheets see it: its new node ID, the ID of the node
    /// it was inserted from (empty when none) and its world and relative transforms.
    /// </summary>
    internal class PartMapItem
    {
        private readonly string m_NewNodeId;
        private readonly string m_RefNodeId;
        private readonly string m_WorldMatrix;
        private readonly string m_RelativeMatrix;

        public PartMapItem(string newNodeId, string refNodeId, IMatrix4x4 worldMatrix, IMatrix4x4 relativeMatrix)
        {
            m_NewNodeId = newNodeId ?? String.Empty;
            m_RefNodeId = refNodeId ?? String.Empty;
            m_WorldMatrix = MatrixToString(worldMatrix);
            m_RelativeMatrix = MatrixToString(relativeMatrix);
        }

        public string NewNodeId { get { return m_NewNodeId; } }
        public string RefNodeId { get { return m_RefNodeId; } }
        public string WorldMatrix { get { return m_WorldMatrix; } }
        public string RelativeMatrix { get { return m_RelativeMatrix; } }

        // The 16 values row by row, separated by spaces; empty for a missing matrix.
        private static string MatrixToString(IMatrix4x4 matrix)
        {
            if (null == matrix)
            {
                return String.Empty;
            }
            StringBuilder text = new StringBuilder();
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    if (text.Length > 0)
                    {
                        text.Append(' ');
                    }
                    text.Append(matrix.Get(row, col).ToString("R", CultureInfo.InvariantCulture));
                }
            }
            return text.ToString();
        }
    }
}
