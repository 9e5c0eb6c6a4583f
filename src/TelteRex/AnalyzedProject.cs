/*
 * Wraps one parsed project together with its metric, design-smell, implementation-smell,
 * architecture-smell and hotspot analyzers, and passes calls through to them. The constructor
 * builds a single Metrics object and hands it, along with the clone sets, to each smell detector;
 * the architecture detector also receives the DesignSmells instance. Nothing is computed at
 * construction: callers drive the analysis through ComputeMetrics, the Detect methods and
 * ComputeHotspots. They then read the results through the Get methods. ClearLists empties every
 * analyzer and unloads the project.
 */
using System.Collections.Generic;
using TelteRex.ArchSmellsNS;
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;
using TelteRex.MetricsNS;
using WellarexCodeCloneDetector;
using SourceModel;

namespace TelteRex
{
    public class AnalyzedProject
    {
        SM_Project _project;
        Metrics _metrics;
        DesignSmells _designSmells;
        Hotspots _hotspots;
        ImplSmells _implSmells;
        ArchitectureSmells _archSmells;
        List<CloneSet> _cloneSetList;

        /// <summary>
        /// Every analyzer shares the same project and Metrics instance, so what one computes into
        /// Metrics is what the others later read.
        /// </summary>
        public AnalyzedProject(SM_Project prj, List<CloneSet> cloneSetList)
        {
            _project = prj;
            ProjectName = prj.Name;

            _metrics = new Metrics(_project);

            _cloneSetList = cloneSetList;
            _designSmells = new DesignSmells(_project, _metrics, cloneSetList);
            _implSmells = new ImplSmells(_project, _metrics, cloneSetList);
            _archSmells = new ArchitectureSmells(_project, _metrics, cloneSetList, _designSmells);
            _hotspots = new Hotspots();
        }

        public string ProjectName { get; set; }

        public SM_Project GetProject()
        {
            return _project;
        }

        public void ComputeMetrics()
        {
            _metrics.Compute();
        }

        public void DetectDesignSmells()
        {
            _designSmells.Detect();
        }

        public void DetectImplSmells()
        {
            _implSmells.Detect();
        }

        public List<ClassMetricsItem> GetClassMetricsList()
        {
            return _metrics.GetClassMetricsList();
        }

        public List<DesignSmellItem> GetEncapsulationSmellList()
        {
            return _designSmells.GetEncapsulationSmellList();
        }

        public List<DesignSmellItem> GetModularizationSmellList()
        {
            return _designSmells.GetModularizationSmellList();
        }

        public List<DesignSmellItem> GetHierarchySmellList()
        {
            return _designSmells.GetHierarchySmellList();
        }

        public List<DesignSmellItem> GetAbstractionSmellList()
        {
            return _designSmells.GetAbstractionSmellList();
        }

        internal int GetNamespaceCount()
        {
            return _project.GetAllNamespaces().Count;
        }

        public List<MethodMetricsItem> GetMethodMetricsList()
        {
            return _metrics.GetMethodMetricsList();
        }

        internal List<CloneSet> GetCloneSetList()
        {
            return _cloneSetList;
        }

        /// <summary>
        /// Reads the current contents of the DesignSmells object, so the result only reflects
        /// design smells detected before this call.
        /// </summary>
        public void ComputeHotspots()
        {
            _hotspots.Compute(_designSmells);
        }

        public List<HotspotItem> GetHotspotList()
        {
            return _hotspots.GetHotspotItems();
        }

        public List<ImplSmellItem> GetImplSmellList()
        {
            return _implSmells.GetImplSmells();
        }

        /// <summary>
        /// Clears every analyzer's results before unloading the source model. After this the Get
        /// methods return whatever the cleared analyzers hold.
        /// </summary>
        internal void ClearLists()
        {
            _metrics.ClearAll();
            _implSmells.ClearAll();
            _designSmells.ClearAll();
            _archSmells.ClearAll();
            _hotspots.ClearAll();
            _project.UnloadProject();
        }

        public List<ArchSmellItem> GetArchitectureSmellList()
        {
            return _archSmells.GetArchitectureSmells();
        }

        /// <summary>
        /// The project name is passed in by the caller rather than read from ProjectName.
        /// </summary>
        public void DetectArchSmells(string projectName)
        {
            _archSmells.Detect(projectName);
        }
    }
}
