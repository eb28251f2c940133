using System.Collections;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.DataTransport
{
    /// <summary>
    /// The data a data manager hands over for transport (saving), e.g. the excluded nodes of a
    /// configuration.
    /// </summary>
    public class DataTransportContext
    {
        private readonly IEnumerable m_Data;

        public DataTransportContext(IEnumerable data)
        {
            Precondition.ArgumentNotNull(data, "data");
            m_Data = data;
        }

        public IEnumerable Data
        {
            get { return m_Data; }
        }
    }
}
