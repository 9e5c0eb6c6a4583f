/*
 * Finds architecture smells by treating each namespace as a component and appending one
 * ArchSmellItem per finding to a list that GetArchitectureSmells hands out and ClearAll empties.
 * Detect runs each detector switched on in the threshold settings read at construction. All
 * detectors except Dense Structure walk only the namespaces of the one project given. Dense
 * Structure builds a graph over every project in the project list and runs once per list, because
 * a flag stored on that list records the run. Cyclic-dependency results are checked against items
 * already in the list, so a cycle reached from several of its members is kept once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SourceModel;
using TelteRex.Preferences;
using WellarexCodeCloneDetector;
using TelteRex.MetricsNS;
using TelteRex.DesignSmellsNS;

namespace TelteRex.ArchSmellsNS
{
    public class ArchitectureSmells
    {
        private SM_Project _project;
        private List<ArchSmellItem> _archSmellList;
        /// <summary>
        /// Threshold settings are read once, when the object is built; later changes to the stored
        /// thresholds do not reach this instance.
        /// </summary>
        private SmellThresholdDTO _dto;

        public ArchitectureSmells(SM_Project project, Metrics metrics, List<CloneSet> cloneSetList, DesignSmells designSmells)
        {
            _project = project;
            _archSmellList = new List<ArchSmellItem>();

            _dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
        }

        /// <summary>
        /// The field itself is returned, so items added by later Detect calls appear in the
        /// caller's list, and ClearAll empties it for the caller too.
        /// </summary>
        internal List<ArchSmellItem> GetArchitectureSmells()
        {
            return _archSmellList;
        }

        internal void ClearAll()
        {
            _archSmellList.Clear();
        }

        /// <summary>
        /// Detectors run in a fixed order and all append to the same list. Calling Detect again
        /// without ClearAll adds a second set of items, except for cycles already present and for
        /// Dense Structure once its flag is set.
        /// </summary>
        internal void Detect(string projectName)
        {
            if (_dto.A_CYC_MOD) DetectCyclicDependency(projectName);
            if (_dto.A_UNS_DEP) DetectUnstableDependency(projectName);
            if (_dto.A_AMB_INT) DetectAmbiguousInterface(projectName);
            if (_dto.A_GOD_COM) DetectGodComponent(projectName);
            if (_dto.A_FEA_CON) DetectFeatureConcentration(projectName);
            if (_dto.A_SCA_FUN) DetectScatteredFunctionality(projectName);
            if (_dto.A_DEN_STR) DetectDenseStructure();
        }

        private void DetectDenseStructure()
        {
            SM_ProjectList projectList = this._project.GetProjectList();
            if (projectList.IsDenseStructureComputed)
                return;

            // The flag is set before the graph is built, so no later call that sees this same
            // project list repeats the whole-list check, even when this run finds no smell.
            projectList.IsDenseStructureComputed = true;
            ComponentGraph graph = PrepareComponentGraph(projectList.GetAllProjectList());
            if (graph.Nodes.Count == 0) return;

            // Average degree is twice the directed edge count divided by the node count; for
            // example, 4 namespaces with 6 distinct dependencies give 2 * 6 / 4 = 3.0, which is
            // reported only if it is strictly above the threshold.
            decimal degree = 2 * (decimal)graph.Edges.Count / graph.Nodes.Count;
            if (degree > _dto.DEN_STR_Threshold)
            {
                string responsibleClasses = getResponsibleClasses_DS();
                ArchSmellItem item = new ArchSmellItem();
                item.SmellName = "Dense Structure";
                item.NamespaceName = "<All namespaces included>";
                item.Cause = ASCause.A_DENSE_STRUCTURE;
                item.Instances = GetFlatGraphString(degree, graph);
                item.ProjectName = "<All projects included>";
                item.ResponsibleClasses = responsibleClasses;
                _archSmellList.Add(item);
            }
        }

        /// <summary>
        /// Visits namespaces in order of fewest to most associated namespaces and recomputes the
        /// degree of the visited set after each one. The namespace whose addition first pushes that
        /// degree over the threshold, and every namespace visited after it, contribute their types
        /// that refer to other namespaces. The loop ends only when every namespace has been
        /// visited.
        /// </summary>
        private string getResponsibleClasses_DS()
        {
            List<SM_Type> responsibleClasses = new List<SM_Type>();
            bool smellExhibited = false;
            List<SM_Namespace> processedNamespaces = new List<SM_Namespace>();
            while (true)
            {
                SM_Namespace leastDegNs = GetSmallestDegreeNs(processedNamespaces);
                if (leastDegNs == null) return Utils.GetFlatString(responsibleClasses);
                processedNamespaces.Add(leastDegNs);
                
                if (smellExhibited)
                {
                    responsibleClasses.AddRange(leastDegNs.GetTypeListReferringOtherNs());
                    continue;
                }

                // ComputeDegree counts edges from visited namespaces even when they point to
                // namespaces not yet visited, but divides only by the visited count; a first
                // namespace with 3 associations already gives 2 * 3 / 1 = 6.
                if (ComputeDegree(processedNamespaces) > _dto.DEN_STR_Threshold)
                {
                    smellExhibited = true;
                    responsibleClasses.AddRange(leastDegNs.GetTypeListReferringOtherNs());
                }
            }
        }

        /// <summary>
        /// Scans every namespace of every project in the list. Because the comparison is strict,
        /// the first namespace met wins a tie, and null is returned once all namespaces are in
        /// processedList.
        /// </summary>
        private SM_Namespace GetSmallestDegreeNs(List<SM_Namespace> processedList)
        {
            int leastDegree = Int32.MaxValue;
            SM_Namespace leastDegNs = null;

            foreach (var prj in _project.GetProjectList().GetAllProjectList())
            {
                foreach (SM_Namespace ns in prj.GetAllNamespaces())
                {
                    if (ns.GetAssociatedNamespaces().Count < leastDegree && !processedList.Contains(ns))
                    {
                        leastDegree = ns.GetAssociatedNamespaces().Count;
                        leastDegNs = ns;
                    }
                }
            }
            return leastDegNs;
        }

        /// <summary>
        /// Returns 0 for an empty list instead of dividing by zero.
        /// </summary>
        private decimal ComputeDegree(List<SM_Namespace> nsList)
        {
            ComponentGraph graph = new ComponentGraph();

            foreach (SM_Namespace item in nsList)
            {
                graph.AddNode(item);
                foreach (SM_Namespace referred in item.GetAssociatedNamespaces())
                {
                    graph.AddEdge(item, referred);
                }
            }

            if (graph.Nodes.Count == 0) return 0;
            decimal degree = 2 * (decimal)graph.Edges.Count / graph.Nodes.Count;
            return degree;
        }

        /// <summary>
        /// Produces "Average degree = " followed by the value rounded to two places, a blank line,
        /// and then "All the dependencies among components: " followed by "from: A, to: B" pairs
        /// joined by commas. decimal.Round uses banker's rounding by default, so 2.125 shows as
        /// 2.12. The closing full stop is added only when there is at least one edge.
        /// </summary>
        private string GetFlatGraphString(decimal averageDegree, ComponentGraph graph)
        {
            string depGraph = "";
            foreach (var edge in graph.Edges)
            {
                if (!String.IsNullOrEmpty(depGraph))
                    depGraph += ", ";
                depGraph += "from: " + edge.EdgeFrom.GetName() + ", to: " + edge.EdgeTo.GetName();
            }

            if (!string.IsNullOrEmpty(depGraph))
                depGraph += ".";


            depGraph = "Average degree = " + decimal.Round(averageDegree, 2) + "\n\n" +
                "All the dependencies among components: " + depGraph;

            return depGraph;
        }

        private void Print(ComponentGraph graph)
        {
            Console.Out.WriteLine("Nodes:");
            foreach (var n in graph.Nodes)
            {
                Console.Out.WriteLine(n.GetName());
            }

            foreach (var e in graph.Edges)
            {
                Console.Out.WriteLine("from: " + e.EdgeFrom.GetName() + ", to: " + e.EdgeTo.GetName());
            }
        }

        /// <summary>
        /// Every namespace of every given project becomes a node and gets an edge to each of its
        /// associated namespaces; ComponentGraph drops self-references and repeated name pairs.
        /// </summary>
        private ComponentGraph PrepareComponentGraph(List<SM_Project> prjList)
        {
            ComponentGraph graph = new ComponentGraph();

            foreach (SM_Project prj in prjList)
            {
                List<SM_Namespace> nmsps = prj.GetAllNamespaces();
                foreach (SM_Namespace item in nmsps)
                {
                    graph.AddNode(item);
                    foreach (SM_Namespace referred in item.GetAssociatedNamespaces())
                    {
                        graph.AddEdge(item, referred);
                    }
                }
            }

            return graph;
        }

        /// <summary>
        /// Each namespace in this project can yield several items, one for each distinct set of
        /// external namespaces that strictly more than SCA_FUN_Threshold1 of its methods call
        /// together.
        /// </summary>
        private void DetectScatteredFunctionality(string projectName)
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                List<AccessCounter> counterList = GetNamespaceAccessDictionary(ns);
                foreach (AccessCounter counter in counterList)
                {
                    if (counter.weight > _dto.SCA_FUN_Threshold1)
                    {
                        string responsibleClasses = Utils.GetFlatString(counter.typeList);

                        ArchSmellItem item = new ArchSmellItem();
                        item.SmellName = "Scattered Functionality";
                        item.NamespaceName = ns.GetName();
                        item.Cause = ASCause.A_SCATTERED_FUNCTIONALITY;
                        item.Instances = GetFlatString(counter);
                        item.ProjectName = projectName;
                        item.ResponsibleClasses = responsibleClasses;
                        _archSmellList.Add(item);
                    }
                }
            }
        }

        private void Print(List<AccessCounter> counterList, SM_Namespace ns)
        {
            Console.Out.WriteLine("Checking for Namespace: " + ns.GetName());
            foreach (AccessCounter item in counterList)
            {
                string flatString = "";
                foreach (SM_Namespace ns1 in item.nsList)
                {
                    flatString += ns1.GetName() + ", ";
                }
                Console.Out.WriteLine("Accessed namespaces: " + flatString);
                Console.Out.WriteLine("Assigned weight: " + item.weight);
            }
        }

        /// <summary>
        /// Groups the methods of all types in the namespace by the set of outside namespaces they
        /// call, counting only methods that reach at least two such namespaces. A group's weight is
        /// its method count, and its type list is the union of the classes called. For example, if
        /// m1 calls X.a and Y.b, m2 calls Y.c and X.d, and m3 calls only X.e, the result holds one
        /// group {X, Y} with weight 2, and m3 is ignored.
        /// </summary>
        private List<AccessCounter> GetNamespaceAccessDictionary(SM_Namespace ns)
        {
            List<AccessCounter> counterList = new List<AccessCounter>();

            foreach (SM_Type t in ns.GetAllTypes())
            {
                foreach (SM_Method m in t.GetMethodList())
                {
                    Result result = GetUsedExternalNamespaces(m);
                    if (result.nsList.Count > 1)
                    {
                        AccessCounter previousCounter = GetExistingCounter(counterList, result);
                        if (previousCounter == null)
                        {
                            AccessCounter counter = new AccessCounter();
                            counter.nsList = result.nsList;
                            counter.typeList = result.typeList;
                            counter.weight = 1;
                            counterList.Add(counter);
                        }
                        else
                        {
                            previousCounter.weight++;
                            foreach (SM_Type type in result.typeList)
                            {
                                if (!previousCounter.typeList.Contains(type))
                                {
                                    previousCounter.typeList.Add(type);
                                }
                            }
                        }
                    }
                }
            }

            return counterList;
        }

        /// <summary>
        /// Two lists match when they have the same length and every namespace of the stored list is
        /// in the new one. Neither list holds repeats, so this is set equality and order does not
        /// matter.
        /// </summary>
        private AccessCounter GetExistingCounter(List<AccessCounter> counterList, Result result)
        {
            foreach (AccessCounter item in counterList)
            {
                if (item.nsList.Count == result.nsList.Count)
                {
                    bool isMatched = true;
                    foreach (SM_Namespace item1 in item.nsList)
                    {
                        if (!result.nsList.Contains(item1))
                        {
                            isMatched = false;
                            break;
                        }
                    }

                    if (isMatched) return item;
                }
            }

            return null;
        }

        /// <summary>
        /// A called method counts only if its class sits in a namespace other than the caller's and
        /// neither the class name nor its namespace name contains "UTIL" or "HELPER" in any letter
        /// case. Calls into a class named StringUtils or a namespace named Core.Helpers are
        /// therefore ignored. Namespaces and classes are each listed once, in first-call order.
        /// </summary>
        private Result GetUsedExternalNamespaces(SM_Method method)
        {
            List<SM_Namespace> uniqueNamespaceList = new List<SM_Namespace>();
            List<SM_Type> responsibleClasses = new List<SM_Type>();
            foreach (SM_Method item in method.GetCalledMethodList())
            {
                SM_Namespace ns = item.GetClass().GetNamespace();
                if (ns != method.GetClass().GetNamespace() &&
                    !item.GetClass().GetName().ToUpper().Contains("UTIL") &&
                    !item.GetClass().GetName().ToUpper().Contains("HELPER") &&
                    !item.GetClass().GetNamespace().GetName().ToUpper().Contains("UTIL") &&
                    !item.GetClass().GetNamespace().GetName().ToUpper().Contains("HELPER"))
                {
                    if (!responsibleClasses.Contains(item.GetClass()))
                        responsibleClasses.Add(item.GetClass());
                    if (!uniqueNamespaceList.Contains(ns))
                        uniqueNamespaceList.Add(ns);
                }
            }

            return new Result() { typeList = responsibleClasses, nsList = uniqueNamespaceList };
        }

        /// <summary>
        /// Joins the group's namespace names with ", " in the order they were first seen.
        /// </summary>
        private string GetFlatString(AccessCounter counter)
        {
            string result = "";
            foreach (SM_Namespace item in counter.nsList)
            {
                if (String.IsNullOrEmpty(result))
                {
                    result = item.GetName();
                }
                else
                {
                    result += ", " + item.GetName();
                }
            }

            return result;
        }

        /// <summary>
        /// Both conditions must hold: LCC at or above FEA_CON_Threshold1, and strictly more types
        /// than FEA_CON_Threshold2.
        /// </summary>
        private void DetectFeatureConcentration(string projectName)
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                if (ns.GetLcc() >= _dto.FEA_CON_Threshold1 && ns.GetAllTypes().Count > _dto.FEA_CON_Threshold2)
                {
                    string responsibleClasses = Utils.GetFlatString(ns.getResponsibleClasses_FC_LCC(_dto.FEA_CON_Threshold1));

                    ArchSmellItem item = new ArchSmellItem();
                    item.SmellName = "Feature Concentration";
                    item.NamespaceName = ns.GetName();
                    item.Cause = ASCause.A_HIGH_LCC;
                    item.Instances = ns.GetDisconnectedSubGraphComponents() + " LCC (Lack of Component Cohesion) = " + ns.GetLcc();
                    item.ProjectName = projectName;
                    item.ResponsibleClasses = responsibleClasses;
                    _archSmellList.Add(item);
                }
            }
        }

        /// <summary>
        /// The LOC test comes first, so a namespace over both limits is reported once, with the
        /// A_HIGH_LOC cause; a namespace yields at most one God Component item.
        /// </summary>
        private void DetectGodComponent(string projectName)
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                if (ns.GetTotalLoc() >= _dto.GOD_COM_Threshold2)
                {
                    string responsibleClasses = getResponsibleClasses_GC_LOC(ns);

                    ArchSmellItem item = new ArchSmellItem();
                    item.SmellName = "God Component";
                    item.NamespaceName = ns.GetName();
                    item.Cause = ASCause.A_HIGH_LOC;
                    item.Instances = ns.GetTotalLoc().ToString();
                    item.ProjectName = projectName;
                    item.ResponsibleClasses = responsibleClasses;
                    _archSmellList.Add(item);
                }
                else if (ns.GetAllTypes().Count >= _dto.GOD_COM_Threshold1)
                {
                    string responsibleClasses = getResponsibleClasses_GC_TypeCount(ns);

                    ArchSmellItem item = new ArchSmellItem();
                    item.SmellName = "God Component";
                    item.NamespaceName = ns.GetName();
                    item.Cause = ASCause.A_LARGE_CLASS_COUNT;
                    item.Instances = ns.GetAllTypes().Count.ToString();
                    item.ProjectName = projectName;
                    item.ResponsibleClasses = responsibleClasses;
                    _archSmellList.Add(item);
                }
            }
        }

        /// <summary>
        /// Takes types from largest to smallest LOC until the LOC left falls below
        /// GOD_COM_Threshold2. For a 1200-LOC namespace with a limit of 1000 and a largest type of
        /// 300 LOC, 1200 - 300 = 900, so only that type is named. If the types run out first, all
        /// the types taken so far are returned.
        /// </summary>
        private string getResponsibleClasses_GC_LOC(SM_Namespace ns)
        {
            List<SM_Type> responsibleClasses = new List<SM_Type>();
            bool smellExhibited = false;
            int totalLoc = ns.GetTotalLoc();
            int removedLoc = 0;
            while (!smellExhibited)
            {
                SM_Type largestType = findLargestType_LOC(ns, responsibleClasses);
                if (largestType == null) return Utils.GetFlatString(responsibleClasses);
                responsibleClasses.Add(largestType);
                removedLoc += largestType.GetLoc();
                if (totalLoc - removedLoc < _dto.GOD_COM_Threshold2) smellExhibited = true;
            }

            return Utils.GetFlatString(responsibleClasses);
        }

        /// <summary>
        /// Because maxLoc starts at 0 and the test is strict, types with 0 LOC are never chosen,
        /// and a tie goes to the type met first.
        /// </summary>
        private SM_Type findLargestType_LOC(SM_Namespace ns, List<SM_Type> newList)
        {
            int maxLoc = 0;
            SM_Type result = null;
            foreach (var type in ns.GetAllTypes())
            {
                if (type.GetLoc() > maxLoc && !newList.Contains(type))
                {
                    maxLoc = type.GetLoc();
                    result = type;
                }
            }

            return result;
        }

        /// <summary>
        /// Takes types with the fewest methods until fewer than GOD_COM_Threshold1 types remain;
        /// with 25 types and a limit of 20, six are taken, since 25 - 6 = 19 is the first count
        /// below 20.
        /// </summary>
        private string getResponsibleClasses_GC_TypeCount(SM_Namespace ns)
        {
            List<SM_Type> responsibleClasses = new List<SM_Type>();
            bool smellExhibited = false;
            int totalTypes = ns.GetAllTypes().Count;
            while (!smellExhibited)
            {
                SM_Type smallestType = findSmallestType_NOM(ns, responsibleClasses);
                if (smallestType == null) return Utils.GetFlatString(responsibleClasses);
                responsibleClasses.Add(smallestType);
                if ((totalTypes - responsibleClasses.Count) < _dto.GOD_COM_Threshold1) smellExhibited = true;
            }

            return Utils.GetFlatString(responsibleClasses);
        }

        /// <summary>
        /// A tie goes to the first type met; null is returned once every type is in newList.
        /// </summary>
        private SM_Type findSmallestType_NOM(SM_Namespace ns, List<SM_Type> newList)
        {
            int minNom = Int32.MaxValue;
            SM_Type result = null;
            foreach (var type in ns.GetAllTypes())
            {
                if (type.GetMethodList().Count < minNom && !newList.Contains(type))
                {
                    minNom = type.GetMethodList().Count;
                    result = type;
                }
            }

            return result;
        }

        /// <summary>
        /// A namespace yields at most one item; ResponsibleClasses holds the namespace-qualified
        /// name of the single type found.
        /// </summary>
        private void DetectAmbiguousInterface(string projectName)
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                SM_Type ambiguousType = GetAmbiguousInterface(ns);

                if (ambiguousType != null)
                {
                    ArchSmellItem item = new ArchSmellItem();
                    item.SmellName = "Ambiguous Interface";
                    item.NamespaceName = ns.GetName();
                    item.Cause = ASCause.A_AMBIGUOUS_INTERFACE;
                    item.Instances = ambiguousType.GetName();
                    item.ProjectName = projectName;
                    item.ResponsibleClasses = ambiguousType.GetNamespace().GetName() + "." + ambiguousType.GetName();
                    _archSmellList.Add(item);
                }
            }
        }

        /// <summary>
        /// A namespace qualifies only if it has at least AMB_INTERFACE_MIN_TYPES types and exactly
        /// one public method across all of them; the scan stops as soon as the running total passes
        /// 1. The type that owns that method is returned unless the method's name is on the
        /// exclusion list, in which case the result is null. For example, six types where one has a
        /// single public Process method and the rest have none return that type.
        /// </summary>
        private SM_Type GetAmbiguousInterface(SM_Namespace ns)
        {
            if (ns.GetAllTypes().Count < ArchSmellConstants.AMB_INTERFACE_MIN_TYPES)
                return null;

            int count = 0;
            SM_Type lastAddedType = null;
            foreach (SM_Type type in ns.GetAllTypes())
            {
                count += type.GetPublicMethods().Count;
                if (count > 1) return null;

                if (type.GetPublicMethods().Count == 1 && !IsMethodInExclusionList(type.GetPublicMethods()[0]))
                    lastAddedType = type;
            }

            if (count == 1)
                return lastAddedType;

            return null;
        }

        /// <summary>
        /// Comparison is exact and case-sensitive on the three names.
        /// </summary>
        private bool IsMethodInExclusionList(SM_Method method)
        {
            if (method.GetName().Equals("Dispose") || method.GetName().Equals("ToString") || method.GetName().Equals("Equals"))
                return true;

            return false;
        }

        /// <summary>
        /// A namespace is reported when it depends on at least one namespace whose instability
        /// value is higher than its own; Instances lists those namespaces.
        /// </summary>
        private void DetectUnstableDependency(string projectName)
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                List<SM_Namespace> refNsList = getReferencedNsList_LowerInstability(ns);
                if (refNsList.Count > 0)
                {
                    string responsibleClasses = GetReferencedClasses(ns, refNsList);

                    ArchSmellItem item = new ArchSmellItem();
                    item.SmellName = "Unstable Dependency";
                    item.NamespaceName = ns.GetName();
                    item.Cause = ASCause.A_UNSTABLE_DEPENDENCY;
                    item.Instances = Utils.GetFlatString(refNsList);
                    item.ProjectName = projectName;
                    item.ResponsibleClasses = responsibleClasses;
                    _archSmellList.Add(item);
                }
            }
        }

        /// <summary>
        /// Names the types in the target namespaces that the source namespace's types refer to, not
        /// the referring types, as "Namespace.Type" strings kept once each.
        /// </summary>
        private string GetReferencedClasses(SM_Namespace fromNs, List<SM_Namespace> toNsList)
        {
            List<string> responsibleClasses = new List<string>();
            foreach (SM_Type type in fromNs.GetAllTypes())
            {
                foreach (SM_Type refType in type.GetAssociatedTypeList())
                {
                    if (toNsList.Contains(refType.GetNamespace()))
                    {
                        string qualifiedName = refType.GetNamespace().GetName() + "." + refType.GetName();
                        if (!responsibleClasses.Contains(qualifiedName))
                            responsibleClasses.Add(qualifiedName);
                    }
                }
            }
            return Utils.GetFlatString(responsibleClasses);
        }

        /// <summary>
        /// Because the comparison is strict, a dependency on a namespace with equal instability is
        /// not counted; repeated associations are dropped.
        /// </summary>
        private List<SM_Namespace> getReferencedNsList_LowerInstability(SM_Namespace ns)
        {
            List<SM_Namespace> refNsList = new List<SM_Namespace>();
            foreach (var refNS in ns.GetAssociatedNamespaces())
            {
                if (ns.GetInstabilityMetric() < refNS.GetInstabilityMetric() && !refNsList.Contains(refNS))
                    refNsList.Add(refNS);
            }
            return refNsList;
        }

        private void DetectCyclicDependency(string projectName)
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                DetectCyclicDependency(ns, projectName);
            }
        }

        /// <summary>
        /// Walks breadth-first outward from ns, one level per iteration and at most
        /// CYC_MOD_MAX_HOPS levels. Each ExNS links back to the entry it was reached from, so the
        /// path can be rebuilt. Within a level, a namespace enters next only once, through the
        /// first parent that reaches it.
        /// </summary>
        private void DetectCyclicDependency(SM_Namespace ns, string projectName)
        {
            ExNS exns = new ExNS(ns, null);
            List<ExNS> current = new List<ExNS>();            
            current.Add(exns);
            List<ExNS> next = new List<ExNS>();

            for (int i = 0; current.Count > 0 && i < ArchSmellConstants.CYC_MOD_MAX_HOPS; i++)
            {
                foreach (ExNS exns_item in current)
                {
                    foreach (SM_Namespace ns1 in exns_item.NS.GetAssociatedNamespaces())
                    {
                        AddUnique(next, ns1, exns_item);
                    }
                }

                // The first level is skipped, so a namespace that lists itself as associated is
                // not reported for that alone.
                if (i != 0)
                    foreach (var n in next)
                    {
                        if (n.NS.Equals(ns))
                        {
                            List<SM_Namespace> nsList = GetNsInCycle(n);
                            string instances = Utils.GetFlatString(nsList);
                            string responsibleClasses = getResponsibleClasses_CM(nsList);
                            // The same cycle is reached from each of its members, so an item whose
                            // set of names is already recorded is suppressed; NamespaceName is the
                            // member whose search finds the cycle first.
                            if (!IsDuplicateCycModSmell(instances))
                            {
                                ArchSmellItem item = new ArchSmellItem();
                                item.SmellName = "Cyclic Dependency";
                                item.NamespaceName = ns.GetName();
                                item.Cause = ASCause.A_CYCLIC_DEPENDENCY;
                                item.Instances = instances;
                                item.ProjectName = projectName;
                                item.ResponsibleClasses = responsibleClasses;
                                _archSmellList.Add(item);
                            }
                        }
                    }
                // Entries named like the start namespace are removed from the next frontier, so
                // the walk does not continue through ns past a completed cycle.
                current.Clear();
                current.AddRange(next);
                foreach (var n in next)
                {
                    if (n.NS.GetName().Equals(ns.GetName()))
                    {
                        current.Remove(n);
                    }
                }
                next.Clear();
            } //end for 
        } // end function

        /// <summary>
        /// Collects, once each, the types that each cycle namespace lists as referring to other
        /// namespaces, keeping only those whose own namespace is one of the cycle's namespaces.
        /// </summary>
        private string getResponsibleClasses_CM(List<SM_Namespace> listNS)
        {
            List<SM_Type> responsibleClasses = new List<SM_Type>();
            foreach (var item in listNS)
            {
                foreach (var type in item.GetTypeListReferringOtherNs())
                {
                    if (listNS.Contains(type.GetNamespace()) && !responsibleClasses.Contains(type))
                    {
                        responsibleClasses.Add(type);
                    }
                }
            }
            return Utils.GetFlatString(responsibleClasses);
        }

        /// <summary>
        /// Compares only with Cyclic Dependency items already in this instance's list, including
        /// items from earlier Detect calls that have not been cleared.
        /// </summary>
        private bool IsDuplicateCycModSmell(string instances)
        {
            foreach (ArchSmellItem smell in _archSmellList)
            {
                if (smell.SmellName.Equals("Cyclic Dependency") && IsDuplicateCycModSmell(instances, smell.Instances))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Follows prevNS links back to the root and collects every namespace except the root. The
        /// entry passed in is the start namespace reached again, so each cycle member appears once;
        /// for A→B→C→A the list A, C, B is returned.
        /// </summary>
        private List<SM_Namespace> GetNsInCycle(ExNS item)
        {
            List<SM_Namespace> nsList = new List<SM_Namespace>();
            while (item.prevNS != null)
            {
                nsList.Add(item.NS);
                item = item.prevNS;
            }
            return nsList;
        }

        /// <summary>
        /// Uniqueness is checked by namespace name, and only within one level's list.
        /// </summary>
        private void AddUnique(List<ExNS> next, SM_Namespace item, ExNS exns)
        {
            bool exists = false;
            foreach (var n in next)
            {
                if (n.NS.GetName().Equals(item.GetName()))
                {
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                next.Add(new ExNS(item, exns));
            }
        }

        /// <summary>
        /// Splits both strings on ", " and treats them as equal when they hold the same number of
        /// names and every name of the first occurs in the second, so "A, C, B" and "B, A, C"
        /// match.
        /// </summary>
        private bool IsDuplicateCycModSmell(string instances1, string instances2)
        {
            string[] split1 = System.Text.RegularExpressions.Regex.Split(instances1, ", ");
            string[] split2 = System.Text.RegularExpressions.Regex.Split(instances2, ", ");
            if (split1.Length == split2.Length && split1.Length > 0)
            {
                foreach (var item1 in split1)
                {
                    bool exists = false;
                    foreach (var item2 in split2)
                    {
                        if (item1.Equals(item2))
                        {
                            exists = true;
                        }
                    }

                    if (!exists)
                        return false;
                }
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// One step of a cyclic-dependency search path; the root entry has a null prevNS.
    /// </summary>
    class ExNS
    {
        public SM_Namespace NS { get; set; }
        public ExNS prevNS { get; set; }

        public ExNS(SM_Namespace ns, ExNS prevNs)
        {
            NS = ns;
            prevNS = prevNs;
        }
    }

    /// <summary>
    /// The weight is the number of methods that call exactly this set of outside namespaces.
    /// </summary>
    class AccessCounter
    {
        public int weight { get; set; }
        public List<SM_Namespace> nsList { get; set; }
        public List<SM_Type> typeList { get; set; }
    }

    /// <summary>
    /// The outside namespaces and called classes found for a single method.
    /// </summary>
    class Result
    {
        public List<SM_Namespace> nsList { get; set; }
        public List<SM_Type> typeList { get; set; }
    }

}
