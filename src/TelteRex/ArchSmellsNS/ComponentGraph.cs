/*
 * Holds namespaces as nodes and directed dependencies as edges for the dense-structure degree.
 * Nodes are kept once by equality. Edges are kept once per name pair and dropped when both ends
 * share a name, so A→B and B→A count as two edges. AddEdge does not add the end nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SourceModel;

namespace TelteRex.ArchSmellsNS
{
    class ComponentGraph
    {
        internal List<SM_Namespace> Nodes = new List<SM_Namespace>();
        internal List<GraphEdge> Edges = new List<GraphEdge>();

        internal void AddNode(SM_Namespace ns)
        {         
            if (!Nodes.Contains(ns))
                Nodes.Add(ns);
        }

        internal void AddEdge(SM_Namespace from, SM_Namespace to)
        {
            if (from == to) return;
            if (from.GetName().Equals(to.GetName())) return;

            foreach (var edge in Edges)
            {
                if (edge.EdgeFrom.GetName().Equals(from.GetName()) && edge.EdgeTo.GetName().Equals(to.GetName()))
                    return;
            }

            GraphEdge item = new GraphEdge();
            item.EdgeFrom = from;
            item.EdgeTo = to;
            Edges.Add(item);
        }
    }

    class GraphEdge
    {
        public SM_Namespace EdgeFrom { get; set; }
        public SM_Namespace EdgeTo { get; set; }
    }
}
