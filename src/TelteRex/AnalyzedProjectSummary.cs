/*
 * Reduces one AnalyzedProject to the headline numbers shown per project. These are namespace,
 * class and method counts, lines of code, duplicated lines, metric-threshold violations,
 * design-smell count and smell density. ComputeSummary fills the public properties in one pass by
 * reading the project's metric, smell and clone lists. Those lists must already be populated,
 * since every value reflects what they hold at call time. The per-metric violation counters are
 * internal so the solution-level summary can call them again with the same threshold object and
 * total them across projects.
 */
using System;
using System.Collections.Generic;
using TelteRex.ArchSmellsNS;
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;
using TelteRex.MetricsNS;
using TelteRex.Preferences;
using WellarexCodeCloneDetector;

namespace TelteRex
{
    public class AnalyzedProjectSummary
    {
        AnalyzedProject _prj;

        public AnalyzedProjectSummary(AnalyzedProject prj)
        {
            _prj = prj;
        }

        /// <summary>
        /// Must run before any of the public properties are read; until then they keep their
        /// default values.
        /// </summary>
        public void ComputeSummary()
        {
            Name = _prj.ProjectName;
            Non = _prj.GetNamespaceCount();
            Noc = GetTotalClassCount();
            Nom = GetTotalMethodCount();
            Loc = GetTotalLoc();
            // DupLoc is counted from the project's clone sets by DuplicateLineCounter, independent
            // of the metric lists.
            DupLoc = GetDuplicateLoc();
            
            // Percentage of duplicated lines, rounded to two decimals; for example DupLoc 150 and
            // Loc 2000 give 7.5. An empty project (Loc 0) yields 0 instead of dividing by zero.
            if (Loc > 0)
                DupLocPercent = Math.Round((DupLoc*100)/Loc, 2);
            else
                DupLocPercent = 0;

            // Thresholds come from the shared MetricThresholds instance, so changing stored
            // thresholds changes Mv on the next call.
            MetricThresholdDTO obj = MetricThresholds.getInstance().getStoredMetricThresholdObject();

            // Mv counts violations, not offending entities. A class that exceeds three thresholds
            // adds 3. Class-level and method-level checks are summed together.
            Mv = GetMetricVoilationNof(obj) +
                GetMetricVoilationNom(obj) +
                GetMetricVoilationNop(obj) +
                GetMetricVoilationNopf(obj) +
                GetMetricVoilationNopm(obj) +
                GetMetricVoilationWmc(obj) +
                GetMetricVoilationLoc(obj) +
                GetMetricVoilationMethodLoc(obj) +
                GetMetricVoilationMethodCc(obj) +
                GetMetricVoilationMethodPc(obj) +
                GetMetricVoilationNc(obj) +
                GetMetricVoilationDit(obj) +
                GetMetricVoilationLcom(obj) +
                GetMetricVoilationFanIn(obj) +
                GetMetricVoilationFanOut(obj);

            Dds = GetTotalDetectedDesignSmells();

            // Smell density is detected design smells per thousand lines. For example, 12 smells
            // in 4000 lines gives 12*1000/4000 = 3.0. Architecture and implementation smells are
            // not included in Dds.
            if (Loc > 0)
                Sd = Math.Round((Dds*1000f)/Loc, 2);
            else
                Sd = 0;
        }

        internal List<DesignSmellItem> GetHierarchySmells()
        {
            return _prj.GetHierarchySmellList();
        }

        internal List<DesignSmellItem> GetModularizationSmells()
        {
            return _prj.GetModularizationSmellList();
        }

        internal List<DesignSmellItem> GetEncapsulationSmells()
        {
            return _prj.GetEncapsulationSmellList();
        }

        internal List<DesignSmellItem> GetAbstractionSmells()
        {
            return _prj.GetAbstractionSmellList();
        }

        internal List<ImplSmellItem> GetImplSmellsList()
        {
            return _prj.GetImplSmellList();
        }

        double GetDuplicateLoc()
        {
            DuplicateLineCounter counter = new DuplicateLineCounter();
            return counter.count(_prj.GetCloneSetList());
        }

        internal List<ArchSmellItem> GetArchSmellsList()
        {
            return _prj.GetArchitectureSmellList();
        }

        /// <summary>
        /// Like every GetMetricVoilation method, this uses a strict greater-than test. A value
        /// equal to the threshold is not counted.
        /// </summary>
        internal int GetMetricVoilationFanOut(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.FanOut > dto.FANOUT)
                    count++;
            }

            return count;
        }

        internal int GetMetricVoilationLcom(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Lcom > dto.LCOM)
                    count++;
            }

            return count;
        }

        internal int GetMetricVoilationDit(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Dit > dto.DIT)
                    count++;
            }

            return count;
        }

        internal int GetMetricVoilationNc(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Nc > dto.NC)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// The method-level checks (PC, CC, method LOC) walk the method metrics list rather than
        /// the class list.
        /// </summary>
        internal int GetMetricVoilationMethodPc(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (MethodMetricsItem item in _prj.GetMethodMetricsList())
            {
                if (item.PC > dto.PC)
                    count++;
            }

            return count;
        }

        internal int GetMetricVoilationMethodCc(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (MethodMetricsItem item in _prj.GetMethodMetricsList())
            {
                if (item.CC > dto.CC)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Method lines are compared against MLOC, a threshold separate from the class-level CLOC.
        /// </summary>
        internal int GetMetricVoilationMethodLoc(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (MethodMetricsItem item in _prj.GetMethodMetricsList())
            {
                if (item.LOC > dto.MLOC)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Sums the four design-smell categories. It matches the separate GetDetected counters
        /// further down.
        /// </summary>
        int GetTotalDetectedDesignSmells()
        {
            int absSmells = _prj.GetAbstractionSmellList().Count;
            int encapsSmells = _prj.GetEncapsulationSmellList().Count;
            int modularSmells = _prj.GetModularizationSmellList().Count;
            int hierarchSmells = _prj.GetHierarchySmellList().Count;

            return absSmells + encapsSmells + modularSmells + hierarchSmells;
        }

        double GetTotalLoc()
        {
            return _prj.GetProject().GetFileLoc();
        }

        /// <summary>
        /// Counts methods by summing each class's Nom, so only methods inside classes in the class
        /// metrics list are counted.
        /// </summary>
        int GetTotalMethodCount()
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                count += item.Nom;
            }

            return count;
        }

        /// <summary>
        /// Class count is the number of entries in the class metrics list, not a count taken from
        /// the source model.
        /// </summary>
        int GetTotalClassCount()
        {
            return _prj.GetClassMetricsList().Count;
        }

        public int Non { get; set; }

        public int Noc { get; set; }

        public int Nom { get; set; }

        /// <summary>
        /// Loc is a double so the percentage and density divisions above are done in floating
        /// point.
        /// </summary>
        public double Loc { get; set; }

        public int Dds { get; set; }

        public string Name { get; set; }

        public double Sd { get; set; }

        public int Mv { get; set; }

        public double DupLoc { get; set; }

        public double DupLocPercent { get; set; }

        internal int GetMetricVoilationNof(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Nof > dto.NOF)
                    count++;
            }

            return count;
        }

        internal int GetMetricVoilationNom(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Nom > dto.NOM)
                    count++;
            }

            return count;
        }

        internal int GetMetricVoilationNop(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Nop > dto.NOP)
                    count++;
            }

            return count;
        }

        internal int GetMetricVoilationNopf(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Nopf > dto.NOPF)
                    count++;
            }

            return count;
        }

        internal int GetMetricVoilationNopm(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Nopm > dto.NOPM)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// The class-level LOC check compares against CLOC, not MLOC.
        /// </summary>
        internal int GetMetricVoilationLoc(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Loc > dto.CLOC)
                    count++;
            }

            return count;
        }

        internal int GetMetricVoilationWmc(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.Wmc > dto.WMC)
                    count++;
            }

            return count;
        }

        internal int GetDetectedAbstractionSmells()
        {
            return _prj.GetAbstractionSmellList().Count;
        }

        internal int GetDetectedEncapsulationSmells()
        {
            return _prj.GetEncapsulationSmellList().Count;
        }

        internal int GetDetectedModularizationSmells()
        {
            return _prj.GetModularizationSmellList().Count;
        }

        internal int GetDetectedHierarchySmells()
        {
            return _prj.GetHierarchySmellList().Count;
        }

        internal int GetMetricVoilationFanIn(MetricThresholdDTO dto)
        {
            int count = 0;
            foreach (ClassMetricsItem item in _prj.GetClassMetricsList())
            {
                if (item.FanIn > dto.FANIN)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Architecture smells are exposed only as a count here. They do not feed Dds or Sd.
        /// </summary>
        internal int GetDetectedArchSmells()
        {
            return _prj.GetArchitectureSmellList().Count;
        }
    }
}
