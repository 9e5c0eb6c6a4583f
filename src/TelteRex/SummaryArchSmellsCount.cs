/*
 * Totals architecture smells across a list of project summaries, one count per smell kind. The
 * constructor keeps the caller's list. ComputeSmellCount then walks it once per kind and stores
 * each total in a property with a private setter. Until ComputeSmellCount has run, every property
 * reads zero.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelteRex
{
    class SummaryArchSmellsCount
    {
        public int CyclicDep { get; private set; }
        public int UnstableDep { get; private set; }
        public int AmbiguousInt { get; private set; }
        public int GodCom { get; private set; }
        public int FeatureCon { get; private set; }
        public int ScatteredFun { get; private set; }
        public int DenseStr { get; private set; }

        /// <summary>
        /// Held by reference, so projects added to the caller's list after construction are counted
        /// on the next ComputeSmellCount.
        /// </summary>
        List<AnalyzedProjectSummary> _prjSummaryList;

        public SummaryArchSmellsCount(List<AnalyzedProjectSummary> prjSummaryList)
        {
            _prjSummaryList = prjSummaryList;
        }

        internal void ComputeSmellCount()
        {
            // Each getter makes its own pass over every summary, so the list is read seven times
            // per call.
            CyclicDep = GetCyclicDep();
            UnstableDep = GetUnstableDep();
            AmbiguousInt = GetAmbiguousInt();
            GodCom = GetGodCom();
            FeatureCon = GetFeatureCon();
            ScatteredFun = GetScatteredFun();
            DenseStr = GetDenseStr();

        }

        private int GetUnstableDep()
        {
            var count = 0;
            foreach (var summary in _prjSummaryList)
            {
                // Names match by exact, case-sensitive string equality, so a smell named with
                // different case or spacing is not counted. Two projects holding two and one
                // matching smells give 3.
                var allSmells = summary.GetArchSmellsList().Where(smell => smell.SmellName.Equals("Unstable Dependency"));
                count += allSmells.Count();
            }
            return count;
        }

        private int GetAmbiguousInt()
        {
            var count = 0;
            foreach (var summary in _prjSummaryList)
            {
                var allSmells = summary.GetArchSmellsList().Where(smell => smell.SmellName.Equals("Ambiguous Interface"));
                count += allSmells.Count();
            }
            return count;
        }

        private int GetGodCom()
        {
            var count = 0;
            foreach (var summary in _prjSummaryList)
            {
                var allSmells = summary.GetArchSmellsList().Where(smell => smell.SmellName.Equals("God Component"));
                count += allSmells.Count();
            }
            return count;
        }

        private int GetFeatureCon()
        {
            var count = 0;
            foreach (var summary in _prjSummaryList)
            {
                var allSmells = summary.GetArchSmellsList().Where(smell => smell.SmellName.Equals("Feature Concentration"));
                count += allSmells.Count();
            }
            return count;
        }

        private int GetScatteredFun()
        {
            var count = 0;
            foreach (var summary in _prjSummaryList)
            {
                var allSmells = summary.GetArchSmellsList().Where(smell => smell.SmellName.Equals("Scattered Functionality"));
                count += allSmells.Count();
            }
            return count;
        }

        private int GetDenseStr()
        {
            var count = 0;
            foreach (var summary in _prjSummaryList)
            {
                var allSmells = summary.GetArchSmellsList().Where(smell => smell.SmellName.Equals("Dense Structure"));
                count += allSmells.Count();
            }
            return count;
        }

        private int GetCyclicDep()
        {
            var count = 0;
            foreach (var summary in _prjSummaryList)
            {
                // Same pattern as the other getters; only the matched smell name differs.
                var allSmells = summary.GetArchSmellsList().Where(smell => smell.SmellName.Equals("Cyclic Dependency"));
                count += allSmells.Count();
            }
            return count;
        }
    }
}
