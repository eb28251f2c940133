/*
 * Tests the flow core: XML persistence of flows, flow state references through XML and binary,
 * reversing and duplicating flows, naming and deletion veto, modification notifications and the
 * manager proxy. Vertex points are faked IPoint3D objects made through a faked primitives factory,
 * which other test files reuse. Path renders a flow as space-separated "x,y,z" triples, so whole
 * vertex lists are compared as strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Core.DataTransport;
using RallaLia.PKM.Flows.Core.StateReferences;
using RallaLia.PKM.Flows.Core.StateReferences.DataTransport;
using Xunit;

namespace RallaLia.Tests.FlowsCore
{
    public class FlowsCoreTests
    {
        /// <summary>
        /// CreatePoint3D and Clone both return a new faked point, so a clone shares no stored
        /// coordinates with its source. Every other factory member returns null.
        /// </summary>
        internal static readonly I3DPrimitivesFactory Primitives = Fake<I3DPrimitivesFactory>.Create((name, args) =>
            name == "CreatePoint3D" ? Point((double)args[0], (double)args[1], (double)args[2])
            : name == "Clone" ? Point(((IPoint3D)args[0]).X, ((IPoint3D)args[0]).Y, ((IPoint3D)args[0]).Z)
            : null);

        internal static IPoint3D Point(double x, double y, double z)
        {
            // The coordinates live in the fake's setter store, so each point keeps its own X, Y
            // and Z.
            IPoint3D point = Fake<IPoint3D>.Create();
            point.X = x; point.Y = y; point.Z = z;
            return point;
        }

        internal static string Path(IFlow flow)
        {
            // Vertices at (1, 1.5, 2) and (2, 2.5, 4) render as "1,1.5,2 2,2.5,4".
            return string.Join(" ", flow.Vertices.Select(v => v.Location.X + "," + v.Location.Y + "," + v.Location.Z));
        }

        internal static IFlow NewFlow(FlowManager manager, params double[] xs)
        {
            manager.CreateFlow();
            // The new flow is taken as the last one in the manager's list.
            IFlow flow = manager.Flows.Last();
            // Each x gives the vertex (x, x + 0.5, 2x), so x = 3 gives "3,3.5,6".
            foreach (double x in xs) flow.AppendVertex(Point(x, x + 0.5, x * 2));
            return flow;
        }

        [Fact]
        public void FlowsXmlRoundTripKeepsFlowsVerticesAndStyles()
        {
            var manager = new FlowManager();
            IFlow first = NewFlow(manager, 1, 2, 3);
            // The second flow has no vertices, so the round trip also checks that an empty vertex
            // list survives.
            NewFlow(manager);
            first.VisualizationStyle.IndicatorSpeed = 12.5;
            first.Vertices.Last().VisualizationStyle.IndicatorColor = Color.FromArgb(10, 20, 30);
            var mapper = new FlowDataMapper(Primitives);

            var stream = new MemoryStream();
            // Flows are mapped to data, written to the stream, rewound, parsed and mapped back to
            // flows.
            new FlowDataWriter().Write(mapper.Map(manager.Flows).ToList(), stream);
            stream.Position = 0;
            List<IFlow> read = mapper.Map(new FlowDataParser().Parse(stream)).ToList();

            // Ids and names must come back in the same order as the manager's flows.
            Assert.Equal(manager.Flows.Select(f => f.Id + f.Name), read.Select(f => f.Id + f.Name));
            Assert.Equal("Flow 1", read[0].Name);
            Assert.Equal(Path(first), Path(read[0]));
            Assert.Empty(read[1].Vertices);
            Assert.Equal(12.5, read[0].VisualizationStyle.IndicatorSpeed);
            // Only values that were set survive: the flow's colour and the first vertex's colour
            // stay null, while the last vertex keeps its colour.
            Assert.Null(read[0].VisualizationStyle.IndicatorColor);
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), read[0].Vertices.Last().VisualizationStyle.IndicatorColor.Value.ToArgb());
            Assert.Null(read[0].Vertices.First().VisualizationStyle.IndicatorColor);
        }

        [Fact]
        public void StateReferencesRoundTripAsXmlAndBinaryAndApplyVisibility()
        {
            var manager = new FlowManager();
            IFlow shown = NewFlow(manager);
            IFlow hidden = NewFlow(manager);
            hidden.Visible = false;
            var referencesMapper = new FlowStateReferencesMapper();
            var dataMapper = new FlowStateReferencesDataMapper();
            // The snapshot is taken while shown is visible and hidden is not.
            FlowStateReferencesData data = dataMapper.Map(referencesMapper.Map(manager));

            var document = new XmlDocument();
            XmlElement root = document.CreateElement("KeyFrame");
            document.AppendChild(root);
            // The writer adds its element under root, and the parser reads it back from root's
            // first child.
            new FlowStateReferencesDataXmlWriter().Write(data, document, root);
            FlowStateReferencesData fromXml = new FlowStateReferencesDataXmlParser()
                .Parse(root.FirstChild.CreateNavigator());

            var stream = new MemoryStream();
            // The XML result feeds the binary writer, so one chain passes through both formats.
            new FlowStateReferencesDataBinaryWriter().Write(fromXml, new BinaryWriter(stream));
            byte[] bytes = stream.ToArray();
            FlowStateReferencesData fromBinary = new FlowStateReferencesDataBinaryParser()
                .Parse(new BinaryReader(new MemoryStream(bytes)));

            // After the snapshot, both visibilities are flipped and a flow is added. Applying the
            // snapshot restores the old visibilities and returns only the flow it has no reference
            // for.
            hidden.Visible = true;
            shown.Visible = false;
            IFlow other = NewFlow(manager);
            IEnumerable<IFlow> unaffected = referencesMapper.Map(dataMapper.Map(fromBinary), manager);
            Assert.True(shown.Visible);
            Assert.False(hidden.Visible);
            Assert.Equal(new[] { other }, unaffected);

            // With its first byte overwritten by 2, the same bytes make the binary parser throw
            // PreconditionException.
            bytes[0] = 2;
            Assert.Throws<PreconditionException>(() => new FlowStateReferencesDataBinaryParser()
                .Parse(new BinaryReader(new MemoryStream(bytes))));
        }

        [Fact]
        public void ReversedFlowRunsTheOtherWayAsANewFlow()
        {
            var manager = new FlowManager();
            IFlow flow = NewFlow(manager, 1, 2, 3);
            flow.Vertices.First().VisualizationStyle.IndicatorScale = 4;
            var reverser = new FlowReverser(new FlowVertexDuplicator(Primitives));

            // The reversed flow is built by the factory passed to CreateFlow and added as a second
            // flow.
            manager.CreateFlow(() => reverser.Reverse(flow));

            IFlow reversed = manager.Flows.Last();
            Assert.Equal(2, manager.Flows.Count());
            Assert.NotEqual(flow.Id, reversed.Id);
            // The reversed path is the original's triples in reverse order. The first vertex's
            // indicator scale moves to the last vertex, every vertex points at the new flow, and
            // the original path is left unchanged.
            Assert.Equal(string.Join(" ", Path(flow).Split(' ').Reverse()), Path(reversed));
            Assert.Equal(4, reversed.Vertices.Last().VisualizationStyle.IndicatorScale);
            Assert.All(reversed.Vertices, v => Assert.Same(reversed, v.Flow));
            Assert.Equal("1,1.5,2 2,2.5,4 3,3.5,6", Path(flow));
        }

        [Fact]
        public void DuplicatedFlowIsAnIndependentCopy()
        {
            var manager = new FlowManager();
            IFlow flow = NewFlow(manager, 1, 2);
            var duplicator = new FlowDuplicator(new FlowVertexDuplicator(Primitives));

            manager.CreateFlow(() => duplicator.Duplicate(flow));

            IFlow copy = manager.Flows.Last();
            Assert.Equal(Path(flow), Path(copy));
            // Replacing a location on the copy leaves the original's path untouched.
            copy.Vertices.First().Location = Point(9, 9, 9);
            Assert.Equal("1,1.5,2 2,2.5,4", Path(flow));
        }

        [Fact]
        public void ManagerNamesFlowsByFirstGapAndHonoursDeleteVeto()
        {
            var manager = new FlowManager();
            IFlow one = NewFlow(manager);
            IFlow two = NewFlow(manager);
            NewFlow(manager);
            // The three flows start as Flow 1 to Flow 3, and renaming the second frees "Flow 2",
            // which the fourth flow then takes.
            two.Name = "Route";
            Assert.Equal("Flow 2", NewFlow(manager).Name);

            manager.CurrentFlow = one;
            // The handler cancels deletion only for two, so CanDeleteFlow is false for two and
            // true for one.
            manager.CanDeleteFlowRequested += (s, e) => e.Cancel = e.Value == two;
            Assert.False(manager.CanDeleteFlow(two));
            Assert.True(manager.CanDeleteFlow(one));
            // Deleting the current flow clears CurrentFlow, Find no longer returns it, and setting
            // it as current again throws ArgumentException.
            manager.DeleteFlow(one);
            Assert.Null(manager.CurrentFlow);
            Assert.Null(manager.Find(one.Id));
            Assert.Throws<ArgumentException>(() => manager.CurrentFlow = one);
        }

        [Fact]
        public void EditsMarkTheManagerModifiedButShowingAFlowDoesNot()
        {
            var manager = new FlowManager();
            IFlow flow = NewFlow(manager, 0, 4);
            int modified = 0;
            manager.Modified += (s, e) => modified++;

            // Changing visibility and selecting a vertex raise no Modified event.
            flow.Visible = false;
            flow.Vertices.First().IsSelected = true;
            Assert.Equal(0, modified);

            // Inserting after the first vertex puts (2, 2.5, 4) between 0 and 4, and inserting
            // after the last vertex adds (5, 5.5, 10).
            flow.InsertVertexAfter(flow.Vertices.First(), Primitives);
            flow.InsertVertexAfter(flow.Vertices.Last(), Primitives);
            Assert.Equal("0,0.5,0 2,2.5,4 4,4.5,8 5,5.5,10", Path(flow));
            flow.TransitionAllVerticesIndicatorColors(Color.Black, Color.FromArgb(255, 30, 0, 90));
            // Four vertices blend from black to (30, 0, 90), so the second vertex, one third of
            // the way along, gets (10, 0, 30).
            Assert.Equal(Color.FromArgb(255, 10, 0, 30).ToArgb(), flow.Vertices.ElementAt(1).VisualizationStyle.IndicatorColor.Value.ToArgb());
            // Six notifications are counted across the two insertions and the colour transition.
            Assert.Equal(6, modified);
        }

        [Fact]
        public void ProxyFollowsTheManagerItIsGiven()
        {
            var proxy = new FlowManagerProxy();
            var manager = new FlowManager();
            IFlow flow = NewFlow(manager);
            manager.CurrentFlow = flow;
            var seen = new List<string>();
            proxy.BecameAvailable += (s, e) => seen.Add("available");
            proxy.CurrentFlowChanged += (s, e) => seen.Add("current " + (e.Value2 == null ? "none" : e.Value2.Name));
            proxy.BecomingUnavailable += (s, e) => seen.Add("unavailable");

            // With no manager attached, the proxy has no current flow.
            Assert.Null(proxy.CurrentFlow);
            // Attaching raises "available" and then a change to the manager's current flow.
            // Detaching raises "unavailable" and then a change to none.
            proxy.ChangeProxiedObject(manager);
            // CreateFlow goes through the proxy to the attached manager, so the manager then holds
            // two flows.
            proxy.CreateFlow();
            Assert.Equal(2, proxy.Flows.Count());
            proxy.ChangeProxiedObject(null);

            Assert.Equal(new[] { "available", "current Flow 1", "unavailable", "current none" }, seen);
            Assert.Empty(proxy.Flows);
        }
    }
}
