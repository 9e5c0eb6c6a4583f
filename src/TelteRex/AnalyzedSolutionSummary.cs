/*
 * Aggregates the per-project summaries of a solution into solution-wide totals and chart series.
 * All work happens in the constructor, and the order of its steps matters. Each total must be
 * filled before the chart list built from it. The metric violations are recounted per project with
 * a freshly read threshold object instead of reusing each project's Mv. Density and duplication
 * percentages are recomputed from summed counts and summed lines, not averaged over projects. The
 * smell-count objects are built anew on each Get call from the same project list.
 */
using System;
using System.Collections.Generic;
using TelteRex.ArchSmellsNS;
using TelteRex.MetricsNS;
using TelteRex.Preferences;
using PieChart;

namespace TelteRex
{
    public class AnalyzedSolutionSummary
    {
        /// <summary>
        /// Per-metric violation totals, filled by ComputeMetricVoilations and read by
        /// LoadMetricVoilationChart. They accumulate with +=, so they are only correct because the
        /// constructor runs the computation once.
        /// </summary>
        int _totalMvNof;
        int _totalMvNom;
        int _totalMvNop;
        int _totalMvNopf;
        int _totalMvNopm;
        int _totalMvLoc;
        int _totalMvWmc;
        /// <summary>
        /// Per-category design-smell totals, filled by ComputeTotalDetectedSmells and read by
        /// LoadDetectedSmellsChart.
        /// </summary>
        int _totalAbstractionSmells;
        int _totalEncapsulationSmells;
        int _totalModularizationSmells;
        int _totalHierarchySmells;
        int _totalMvMloc;
        int _totalMvCc;
        int _totalMvPc;
        int _totalMvNc;
        int _totalMvDit;
        int _totalMvLcom;
        int _totalMvFanin;
        int _totalMvFanout;

        /// <summary>
        /// The project summaries must already have run ComputeSummary, because ComputeTotalMetrics
        /// reads their properties directly.
        /// </summary>
        public AnalyzedSolutionSummary(string solutionName, List<AnalyzedProjectSummary> prjSummaryList)
        {
            SolutionName = solutionName;
            PrjSummaryList = prjSummaryList;
            TotalLoc = 0;
            TotalNon = 0;
            TotalNoc = 0;
            TotalNom = 0;
            TotalMv = 0;
            TotalSd = 0;
            TotalArchSmells = 0;

            // ComputeTotalMetrics adds each project's Mv into TotalMv, but ComputeMetricVoilations
            // then overwrites TotalMv with its own recount. The value left after construction is
            // the recount.
            ComputeTotalMetrics();
            ComputeMetricVoilations();
            // Must follow ComputeMetricVoilations, or every chart entry would be 0.
            MetricVoilationList = LoadMetricVoilationChart();
            ComputeTotalDetectedSmells();
            // Must follow ComputeTotalDetectedSmells for the same reason.
            DetectedSmellsList = LoadDetectedSmellsChart();
            DetectedArchSmellsList = LoadDetectedArchSmellsList();
            ComputeTotalArchSmells();
        }

        /// <summary>
        /// Builds and computes a new count object on every call. Results are not cached.
        /// </summary>
        internal SummaryArchSmellsCount GetArchSmellsCountObj()
        {
            SummaryArchSmellsCount summaryArchSmellsCount = new SummaryArchSmellsCount(PrjSummaryList);
            summaryArchSmellsCount.ComputeSmellCount();

            return summaryArchSmellsCount;
        }

        internal SummaryDesignSmellsCount GetDesignSmellsCountObj()
        {
            SummaryDesignSmellsCount summaryDsCountObj = new SummaryDesignSmellsCount(PrjSummaryList);
            summaryDsCountObj.ComputeSmellCount();

            return summaryDsCountObj;
        }

        /// <summary>
        /// Tallies architecture smells by exact, case-sensitive match on SmellName. A smell whose
        /// name matches none of the seven strings is left out of this chart, yet still counted in
        /// TotalArchSmells. The tests are independent ifs, but at most one can match a given name.
        /// </summary>
        List<PieChartSeriesItem> LoadDetectedArchSmellsList()
        {
            int cycleDepsSmells = 0;
            int unstableDepsSmells = 0;
            int ambInterfaceSmells = 0;
            int godCompSmells = 0;
            int hubDepsSmells = 0;
            int scatterFunctSmells = 0;
            int denseStrucSmells = 0;

            foreach (AnalyzedProjectSummary prj in PrjSummaryList)
            {
                foreach (ArchSmellItem item in prj.GetArchSmellsList())
                {
                    if (item.SmellName.Equals("Cyclic Dependency"))
                        cycleDepsSmells++;

                    if (item.SmellName.Equals("Unstable Dependency"))
                        unstableDepsSmells++;

                    if (item.SmellName.Equals("Ambiguous Interface"))
                        ambInterfaceSmells++;

                    if (item.SmellName.Equals("God Component"))
                        godCompSmells++;

                    // The "Feature Concentration" count is kept in hubDepsSmells; the chart label
                    // uses the smell name.
                    if (item.SmellName.Equals("Feature Concentration"))
                        hubDepsSmells++;

                    if (item.SmellName.Equals("Scattered Functionality"))
                        scatterFunctSmells++;

                    if (item.SmellName.Equals("Dense Structure"))
                        denseStrucSmells++;
                }
            }

            // Entries keep this fixed order and are included even when their count is 0.
            List<PieChartSeriesItem> list = new List<PieChartSeriesItem>
            {
                new PieChartSeriesItem("Cyclic Dependency", cycleDepsSmells),
                new PieChartSeriesItem("Unstable Dependency", unstableDepsSmells),
                new PieChartSeriesItem("Ambiguous Interface", ambInterfaceSmells),
                new PieChartSeriesItem("God Component", godCompSmells),
                new PieChartSeriesItem("Feature Concentration", hubDepsSmells),
                new PieChartSeriesItem("Scattered Functionality", scatterFunctSmells),
                new PieChartSeriesItem("Dense Structure", denseStrucSmells)
            };

            return list;
        }

        /// <summary>
        /// Adds per-project counts onto TotalArchSmells, which the constructor zeroes first.
        /// </summary>
        void ComputeTotalArchSmells()
        {
            foreach (AnalyzedProjectSummary prj in PrjSummaryList)
            {
                TotalArchSmells += prj.GetDetectedArchSmells();
            }
        }

        List<PieChartSeriesItem> LoadDetectedSmellsChart()
        {
            List<PieChartSeriesItem> list = new List<PieChartSeriesItem>
            {
                new PieChartSeriesItem("Abstraction Smells", _totalAbstractionSmells),
                new PieChartSeriesItem("Encapsulation Smells", _totalEncapsulationSmells),
                new PieChartSeriesItem("Modularization Smells", _totalModularizationSmells),
                new PieChartSeriesItem("Hierarchy Smells", _totalHierarchySmells)
            };

            return list;
        }

        void ComputeTotalDetectedSmells()
        {
            foreach (AnalyzedProjectSummary prjSummary in PrjSummaryList)
            {
                _totalAbstractionSmells += prjSummary.GetDetectedAbstractionSmells();
                _totalEncapsulationSmells += prjSummary.GetDetectedEncapsulationSmells();
                _totalModularizationSmells += prjSummary.GetDetectedModularizationSmells();
                _totalHierarchySmells += prjSummary.GetDetectedHierarchySmells();
            }
        }

        /// <summary>
        /// Thresholds are read once and applied to every project, so all projects are judged
        /// against the same values.
        /// </summary>
        void ComputeMetricVoilations()
        {
            MetricThresholdDTO obj = MetricThresholds.getInstance().getStoredMetricThresholdObject();

            foreach (AnalyzedProjectSummary prjSummary in PrjSummaryList)
            {
                _totalMvNof += prjSummary.GetMetricVoilationNof(obj);
                _totalMvNom += prjSummary.GetMetricVoilationNom(obj);
                _totalMvNop += prjSummary.GetMetricVoilationNop(obj);
                _totalMvNopf += prjSummary.GetMetricVoilationNopf(obj);
                _totalMvNopm += prjSummary.GetMetricVoilationNopm(obj);

                _totalMvLoc += prjSummary.GetMetricVoilationLoc(obj);
                _totalMvWmc += prjSummary.GetMetricVoilationWmc(obj);
                _totalMvMloc += prjSummary.GetMetricVoilationMethodLoc(obj);
                _totalMvCc += prjSummary.GetMetricVoilationMethodCc(obj);
                _totalMvPc += prjSummary.GetMetricVoilationMethodPc(obj);
                _totalMvNc += prjSummary.GetMetricVoilationNc(obj);
                _totalMvDit += prjSummary.GetMetricVoilationDit(obj);
                _totalMvLcom += prjSummary.GetMetricVoilationLcom(obj);
                _totalMvFanin += prjSummary.GetMetricVoilationFanIn(obj);
                _totalMvFanout += prjSummary.GetMetricVoilationFanOut(obj);
            }

            // Replaces, rather than adds to, the TotalMv accumulated in ComputeTotalMetrics.
            TotalMv = _totalMvNof
                      + _totalMvNom
                      + _totalMvNop
                      + _totalMvNopf
                      + _totalMvNopm
                      + _totalMvLoc
                      + _totalMvWmc
                      + _totalMvMloc
                      + _totalMvCc
                      + _totalMvPc
                      + _totalMvNc
                      + _totalMvDit
                      + _totalMvLcom
                      + _totalMvFanin
                      + _totalMvFanout;
        }

        /// <summary>
        /// Rebuilds the solution density from summed smells and summed lines. Example: project A
        /// has 10 smells in 1000 lines and project B has 0 in 9000. That gives 10*1000/10000 = 1.0,
        /// not the mean of their densities, 5.0.
        /// </summary>
        void ComputeTotalMetrics()
        {
            double totalDetectedSmells = 0;
            double totalDuplicateLoc = 0;

            foreach (AnalyzedProjectSummary prjSummary in PrjSummaryList)
            {
                TotalLoc += prjSummary.Loc;
                TotalNon += prjSummary.Non;
                TotalNoc += prjSummary.Noc;
                TotalNom += prjSummary.Nom;
                TotalMv += prjSummary.Mv;
                totalDetectedSmells += prjSummary.Dds;
                totalDuplicateLoc += prjSummary.DupLoc;
            }

            // A solution with no lines gets 0 rather than a division by zero. TotalDupPercent
            // keeps its default of 0 in that case too.
            if (TotalLoc > 0)
                TotalSd = Math.Round(totalDetectedSmells*1000/TotalLoc, 2);
            else
                TotalSd = 0;

            if (TotalLoc > 0)
                TotalDupPercent = Math.Round((totalDuplicateLoc*100/TotalLoc), 2);
            else
                TotalDupPercent = 0;
        }

        /// <summary>
        /// The chart order differs from the accumulation order in ComputeMetricVoilations; only the
        /// label-to-field pairing matters.
        /// </summary>
        List<MetricVoilation> LoadMetricVoilationChart()
        {
            List<MetricVoilation> list = new List<MetricVoilation>
            {
                 new MetricVoilation("NOM", _totalMvNom),
                 new MetricVoilation("NOPM", _totalMvNopm),
                 new MetricVoilation("NOF", _totalMvNof),
                 new MetricVoilation("NOPF", _totalMvNopf),
                 new MetricVoilation("NOP", _totalMvNop),
                 new MetricVoilation("LOC", _totalMvLoc),
                 new MetricVoilation("WMC", _totalMvWmc),
                 new MetricVoilation("MLOC", _totalMvMloc),
                 new MetricVoilation("CC", _totalMvCc),
                 new MetricVoilation("PC", _totalMvPc),
                 new MetricVoilation("NC", _totalMvNc),
                 new MetricVoilation("DIT", _totalMvDit),
                 new MetricVoilation("LCOM", _totalMvLcom),
                 new MetricVoilation("FAN-IN", _totalMvFanin),
                 new MetricVoilation("FAN-OUT", _totalMvFanout)
            };

            return list;
        }

        internal SummaryImplSmellsCount GetImplSmellsCountObj()
        {
            SummaryImplSmellsCount summaryImpCountObj = new SummaryImplSmellsCount(PrjSummaryList);
            summaryImpCountObj.ComputeSmellCount();

            return summaryImpCountObj;
        }

        public string SolutionName { get; set; }

        public double TotalLoc { get; set; }

        public int TotalNon { get; set; }

        public int TotalNoc { get; set; }

        public int TotalNom { get; set; }

        public int TotalMv { get; set; }

        public double TotalSd { get; set; }

        public int TotalArchSmells { get; set; }

        public double TotalDupPercent { get; set; }

        public List<MetricVoilation> MetricVoilationList { get; set; }

        public List<PieChartSeriesItem> DetectedSmellsList { get; set; }

        public List<AnalyzedProjectSummary> PrjSummaryList { get; set; }

        public List<PieChartSeriesItem> DetectedArchSmellsList { get; set; }
    }
}
