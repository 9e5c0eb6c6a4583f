/*
 * Groups the types of one namespace within one project. It derives namespace-level metrics from
 * the relations that binding puts on those types: incoming and outgoing coupling, instability, and
 * lack of cohesion measured from connected groups of types. Every result is recomputed on each
 * call from the types' current lists, so before project binding all relation-based results are
 * empty or zero.
 */
using System.Collections.Generic;
using System.Linq;

namespace SourceModel
{
    public class SM_Namespace : SM_SourceCodeArtifact
    {
        private SM_Project _project;
        /// <summary>
        /// Filled by SM_Project; a type declared in several partial declarations is added once.
        /// </summary>
        private List<SM_Type> _typeList = new List<SM_Type>();

        internal SM_Namespace(string name, SM_Project project) : base(name)
        {
            _project = project;
        }

        internal void AddType(SM_Type type)
        {
            _typeList.Add(type);
        }

        public List<SM_Type> GetAllTypes()
        {
            return new List<SM_Type>(_typeList);
        }

        public int GetTotalLoc()
        {
            return _typeList.Sum(t => t.GetLoc());
        }

        public List<SM_Namespace> GetAssociatedNamespaces()
        {
            // A namespace with the same name in another project is a separate object, so it counts
            // as associated.
            return getCe_outgoingDependencies().Select(t => t.GetNamespace()).Distinct().ToList();
        }

        public List<SM_Type> getCa_incomingDependencies()
        {
            // Incoming coupling: distinct types outside this namespace object that use any of its
            // types.
            return _typeList.SelectMany(t => t.GetDependentTypeList()).Where(t => t.GetNamespace() != this).Distinct().ToList();
        }

        public List<SM_Type> getCe_outgoingDependencies()
        {
            return _typeList.SelectMany(t => t.GetAssociatedTypeList()).Where(t => t.GetNamespace() != this).Distinct().ToList();
        }

        public double GetInstabilityMetric()
        {
            int ca = getCa_incomingDependencies().Count;
            int ce = getCe_outgoingDependencies().Count;
            if (ca + ce == 0)
                return 0;
            // Ce / (Ca + Ce): for example, 1 incoming and 3 outgoing types give 3 / 4 = 0.75. With
            // no coupling at all the result is 0.
            return (double)ce / (ca + ce);
        }

        public List<SM_Type> GetTypeListReferringOtherNs()
        {
            // A type is listed once if it uses at least one type whose namespace object is not
            // this one.
            return _typeList.Where(t => t.GetAssociatedTypeList().Any(a => a.GetNamespace() != this)).ToList();
        }

        // Lack of component cohesion: 0 when all types are connected, 1 when none is.
        public double GetLcc()
        {
            return ComputeLcc(GetComponents());
        }

        private static double ComputeLcc(List<List<SM_Type>> components)
        {
            int typeCount = components.Sum(c => c.Count);
            if (typeCount <= 1)
                return 0;
            // E.g. 4 types in 2 groups give (2 - 1) / (4 - 1) ≈ 0.33; a namespace with 0 or 1 type
            // gives 0.
            return (double)(components.Count - 1) / (typeCount - 1);
        }

        public string GetDisconnectedSubGraphComponents()
        {
            return string.Join(", ", GetComponents().Select(c => "[" + string.Join(", ", c.Select(t => t.GetName())) + "]"));
        }

        // The types of the smallest groups, taken until the remaining groups are cohesive enough.
        public List<SM_Type> getResponsibleClasses_FC_LCC(double threshold)
        {
            // The sort is stable, so groups of equal size keep type-list order.
            List<List<SM_Type>> components = GetComponents().OrderBy(c => c.Count).ToList();
            List<SM_Type> result = new List<SM_Type>();
            // Example: groups of sizes 1, 1 and 3 give LCC 2 / 4 = 0.5. With threshold 0.3 the
            // first group is taken (LCC becomes 1 / 3 ≈ 0.33), then the second, leaving one group.
            // At least one group always remains.
            while (components.Count > 1 && ComputeLcc(components) >= threshold)
            {
                result.AddRange(components[0]);
                components.RemoveAt(0);
            }
            return result;
        }

        // Groups of types connected by dependencies or inheritance inside this namespace.
        private List<List<SM_Type>> GetComponents()
        {
            List<List<SM_Type>> components = new List<List<SM_Type>>();
            HashSet<SM_Type> visited = new HashSet<SM_Type>();
            foreach (SM_Type start in _typeList)
            {
                if (!visited.Add(start))
                    continue;
                List<SM_Type> component = new List<SM_Type>();
                Queue<SM_Type> queue = new Queue<SM_Type>();
                queue.Enqueue(start);
                while (queue.Count > 0)
                {
                    SM_Type type = queue.Dequeue();
                    component.Add(type);
                    // Links are followed both ways, across uses and inheritance, but only to types
                    // of this namespace, so each type lands in exactly one group.
                    IEnumerable<SM_Type> neighbours = type.GetAssociatedTypeList().Concat(type.GetDependentTypeList())
                        .Concat(type.GetSuperTypesList()).Concat(type.GetSubTypesList());
                    foreach (SM_Type next in neighbours)
                    {
                        if (next.GetNamespace() == this && visited.Add(next))
                            queue.Enqueue(next);
                    }
                }
                components.Add(component);
            }
            return components;
        }
    }
}
