/*
 * Holds the analysis results for one version: its parsed and analyzed projects, per-category smell
 * totals, introduced, remained and removed counts, smell lists and lines of code. Two properties
 * are derived on each read: TotalSmells from the three top-level totals, and SmellDensity from
 * TotalSmells and TotalLoc.
 */
using TelteRex.ArchSmellsNS;
using TelteRex.DesignSmellsNS;
using TelteRex.ImplSmellsNS;
using SourceModel;
using System;
using System.Collections.Generic;

namespace TelteRex.TrendAnalysis {
    public class TrendAnalysisUnit {
        public string Version { set; get; }

        /// <summary>
        /// Public field, null until assigned; TrendAnalysisProjects gives each unit fresh lists
        /// before filling them.
        /// </summary>
        public List<SM_Project> ProjectList;

        public List<AnalyzedProject> AnalyzedProjectList;

        private int _totalSmellCount;

        /// <summary>
        /// The getter sums the design, implementation and architecture totals on every read, so a
        /// value set through the setter is replaced at the next get. The per-kind totals below are
        /// not added in.
        /// </summary>
        public int TotalSmells {
            get {
                _totalSmellCount = TotalDesignSmells + TotalImplSmells + TotalArchSmells;
                return _totalSmellCount;
            }
            set => _totalSmellCount = value;
        }

        private double _smellDensityForUnit;

        /// <summary>
        /// Smells per thousand lines, rounded to two decimals with Math.Round's default to-even
        /// midpoint rule: 45 smells over 12,000 lines gives 3.75. A TotalLoc of zero or less gives
        /// 0.0 instead of dividing. Like TotalSmells, it is recomputed on each read.
        /// </summary>
        public double SmellDensity {
            get {
                if(TotalLoc > 0) {
                    _smellDensityForUnit = Math.Round(TotalSmells * 1000d / TotalLoc, 2);
                }
                else {
                    _smellDensityForUnit = 0.0;
                }
                return _smellDensityForUnit; 
            }
            set => _smellDensityForUnit = value;
        }

        public int TotalDesignSmells { set; get; }
        public int TotalImplSmells { set; get; }
        public int TotalArchSmells { set; get; }
        public int TotalAbsSmells { set; get; }
        public int TotalEncSmells { set; get; }
        public int TotalModSmells { set; get; }
        public int TotalHieSmells { set; get; }
        public int TotalUnnAbsSmells { set; get; }
        public int TotalDupAbsSmells { set; get; }
        public int TotalImpAbsSmells { set; get; }
        public int TotalUnutAbsSmells { set; get; }
        public int TotalMulAbsSmells { set; get; }
        public int TotalDefEncSmells { set; get; }
        public int TotalUxpEncSmells { set; get; }
        public int TotalBroModSmells { set; get; }
        public int TotalCycModSmells { set; get; }
        public int TotalHubModSmells { set; get; }
        public int TotalInsModSmells { set; get; }
        public int TotalBroHieSmells { set; get; }
        public int TotalCycHieSmells { set; get; }
        public int TotalDeeHieSmells { set; get; }
        public int TotalMisHieSmells { set; get; }
        public int TotalMulHieSmells { set; get; }
        public int TotalRebHieSmells { set; get; }
        public int TotalUnfHieSmells { set; get; }
        public int TotalWidHieSmells { set; get; }
        public int SmellsIntroduced { set; get; }
        public int SmellsRemained { set; get; }
        public int SmellsRemoved { set; get; }
        public int DsmellsIntroduced { set; get; }
        public int IsmellsIntroduced { set; get; }
        public int IsmellsRemained { set; get; }
        public int DsmellsRemained { set; get; }
        public int IsmellsRemoved { set; get; }
        public int DsmellsRemoved { set; get; }
        public int AsmellsIntroduced { set; get; }
        public int AsmellsRemoved { set; get; }
        public int AsmellsRemained { set; get; }
        public List<DesignSmellItem> DsmellsList { set; get; }
        public List<ImplSmellItem> IsmellsList { set; get; }
        public List<ArchSmellItem> AsmellsList { set; get; }
        /// <summary>
        /// Denominator of SmellDensity; it must be positive for the density to be nonzero.
        /// </summary>
        public double TotalLoc { set; get; }
    }
}
