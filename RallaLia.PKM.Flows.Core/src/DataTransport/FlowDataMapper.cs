using System;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.Events;

namespace RallaLia.PKM.Flows.Core.DataTransport
{
    /// <summary>
    /// Responsible for mapping concrete instances of objects that implement <see cref="IFlow"/> and concrete instances of <see cref="FlowData"/>.
    /// </summary>
    public sealed class FlowDataMapper
    {
        private readonly I3DPrimitivesFactory m_PrimitivesFactory;

        /// <summary>
        /// Initializes a new <see cref="FlowDataMapper"/>.
        /// </summary>
        /// <param name="primitivesFactory">An object responsible for the creation of 3D spatial primitives.</param>
        public FlowDataMapper(I3DPrimitivesFactory primitivesFactory)
        {
            Precondition.ArgumentNotNull(primitivesFactory, nameof(primitivesFactory));

            m_PrimitivesFactory = primitivesFactory;
        }

        /// <summary>
        /// Maps each <see cref="FlowData"/> in <paramref name="flowDatas"/> to an instance that implements <see cref="IFlow"/>.
        /// </summary>
        /// <param name="flowDatas">The collection of <see cref="FlowData"/> instances to map to <see cref="IFlow"/> instances.</param>
        /// <returns>Returns the collection of <see cref="IFlow"/> instances that resulted from the mapping of <paramref name="flowDatas"/>.</returns>
        public IEnumerable<IFlow> Map(IEnumerable<FlowData> flowDatas)
        {
            // Lazy iterator: this check and every mapping run only when the result is enumerated,
            // not when the method is called.
            Precondition.ArgumentNotNull(flowDatas, nameof(flowDatas));

            foreach (FlowData flowData in flowDatas)
            {
                yield return Map(flowData);
            }
        }

        /// <summary>
        /// Maps <paramref name="flowData"/> to an instance that implements <see cref="IFlow"/>.
        /// </summary>
        /// <param name="flowData">The <see cref="FlowData"/> instance to map to an instance that implements <see cref="IFlow"/>.</param>
        /// <returns>Returns a new instance of type <see cref="Flow"/> that resulted from the mapping of <paramref name="flowData"/>.</returns>
        public Flow Map(FlowData flowData)
        {
            Precondition.ArgumentNotNull(flowData, nameof(flowData));

            // Vertices are re-created through AppendVertex, so the flow builds its own edges
            // between consecutive points; only locations and styles are carried over from the
            // data.
            Flow mappedFlow = new Flow(flowData.Id, flowData.Name);

            // AppendVertex does not return the new vertex, so the VertexAdded handler captures it
            // into this local for styling right after each append.
            IFlowVertex flowVertex = null;
            EventHandler<EventArgs<IFlowVertex>> eventHandler = (sender, args) => flowVertex = args.Value;
            mappedFlow.VertexAdded += eventHandler;

            foreach(EdgeData edgeData in flowData.EdgeDatas)
            {
                Point3DData p = edgeData.EndLocation;
                IPoint3D location = m_PrimitivesFactory.CreatePoint3D(p.X, p.Y, p.Z);
                mappedFlow.AppendVertex(location);
                // Depends on VertexAdded having fired during the preceding AppendVertex; if it did
                // not, flowVertex stays null or still holds the previous vertex.
                Map(edgeData.VisualizationStyleData, flowVertex.VisualizationStyle);
            }
            // Detached so later vertices added to the returned flow do not keep writing into the
            // captured local.
            mappedFlow.VertexAdded -= eventHandler;

            // The flow style is applied after the vertices, as the last step before returning.
            Map(flowData.VisualizationStyleData, mappedFlow.VisualizationStyle);

            return mappedFlow;
        }

        /// <summary>
        /// Maps each <see cref="IFlow"/> in <paramref name="flows"/> to an instance that implements <see cref="FlowData"/>.
        /// </summary>
        /// <param name="flows">The collection of <see cref="IFlow"/> instances to map to <see cref="FlowData"/> instances.</param>
        /// <returns>Returns the collection of <see cref="FlowData"/> instances that resulted from the mapping of <paramref name="flows"/>.</returns>
        public IEnumerable<FlowData> Map(IEnumerable<IFlow> flows)
        {
            // Lazy like the other overload: argument checking is deferred until enumeration.
            Precondition.ArgumentNotNull(flows, nameof(flows));

            foreach(IFlow flow in flows)
            {
                yield return Map(flow);
            }
        }

        /// <summary>
        /// Maps <paramref name="flow"/> to an instance that implements <see cref="FlowData"/>.
        /// </summary>
        /// <param name="flow">The <see cref="IFlow"/> instance to map to an instance that implements <see cref="FlowData"/>.</param>
        /// <returns>
        /// Returns a new instance of type <see cref="FlowData"/> that resulted from the mapping of <paramref name="flow"/>.
        /// </returns>
        public FlowData Map(IFlow flow)
        {
            Precondition.ArgumentNotNull(flow, nameof(flow));

            FlowData flowData = new FlowData(flow.Id, flow.Name);

            // Each vertex becomes one EdgeData holding that vertex's location as its end point, so
            // the record count matches the vertex count.
            foreach(IFlowVertex flowVertex in flow.Vertices)
            {
                flowData.EdgeDatas.Add(Map(flowVertex));
            }

            Map(flow.VisualizationStyle, flowData.VisualizationStyleData);

            return flowData;
        }

        private static EdgeData Map(IFlowVertex flowVertex)
        {
            IPoint3D p = flowVertex.Location;
            Point3DData endLocation = new Point3DData { X = p.X, Y = p.Y, Z = p.Z };
            EdgeData edgeData = new EdgeData { EndLocation = endLocation };
            Map(flowVertex.VisualizationStyle, edgeData.VisualizationStyleData);
            return edgeData;
        }

        /// <summary>
        /// Copies all four indicator values including nulls, so an unset value on the source clears
        /// the destination.
        /// </summary>
        private static void Map(IFlowVisualizationStyle sourceStyle, FlowVisualizationStyleData destStyleData)
        {
            destStyleData.IndicatorColor = sourceStyle.IndicatorColor;
            destStyleData.IndicatorScale = sourceStyle.IndicatorScale;
            destStyleData.IndicatorSpacing = sourceStyle.IndicatorSpacing;
            destStyleData.IndicatorSpeed = sourceStyle.IndicatorSpeed;
        }

        /// <summary>
        /// Overwrites every indicator value on the live style, including setting null where the
        /// data has none.
        /// </summary>
        private static void Map(FlowVisualizationStyleData sourceStyleData, IFlowVisualizationStyle destStyle)
        {
            destStyle.IndicatorColor = sourceStyleData.IndicatorColor;
            destStyle.IndicatorScale = sourceStyleData.IndicatorScale;
            destStyle.IndicatorSpacing = sourceStyleData.IndicatorSpacing;
            destStyle.IndicatorSpeed = sourceStyleData.IndicatorSpeed;
        }
    }
}
