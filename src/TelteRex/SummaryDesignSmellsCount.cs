/*
 * Counts design smells of each kind across a list of analyzed project summaries. The constructor
 * stores the list, and ComputeSmellCount fills nineteen count properties by calling one private
 * counter per smell kind. Each counter walks every summary, asks it for one category of smells
 * (abstraction, encapsulation, modularization or hierarchy), keeps those whose SmellName equals
 * one exact string, and adds up the matches. The properties read zero until ComputeSmellCount
 * runs, and afterwards show the list as it was at that call, so it must run after the summaries
 * are filled and again if they change.
 */
using System.Collections.Generic;
using System.Linq;
using TelteRex.DesignSmellsNS;
namespace TelteRex
{
    internal class SummaryDesignSmellsCount
    {
        /// <summary>
        /// Holds the same list object the caller passed in, so items the caller adds later are seen
        /// by the next ComputeSmellCount; a null list makes that call throw when its first
        /// counter's foreach starts.
        /// </summary>
        List<AnalyzedProjectSummary> _prjSummaryList;
        public SummaryDesignSmellsCount(
            List<AnalyzedProjectSummary> prjSummaryList)
        {
            _prjSummaryList = prjSummaryList;
        }
        /// <summary>
        /// Each count can be set only inside this class, and only ComputeSmellCount writes it, so
        /// all nineteen stay at the int default of zero until that method is called.
        /// </summary>
        public int UnnAbCount { get; private set; }
        public int ImpAbCount { get; private set; }
        public int MulAbCount { get; private set; }
        public int UnuAbCount { get; private set; }
        public int DupAbCount { get; private set; }
        public int DefEnCount { get; private set; }
        public int UneEnCount { get; private set; }
        public int BroMoCount { get; private set; }
        public int InsMoCount { get; private set; }
        public int HubMoCount { get; private set; }
        public int CycMoCount { get; private set; }
        public int WidHiCount { get; private set; }
        public int DeeHiCount { get; private set; }
        public int MulHiCount { get; private set; }
        public int CycHiCount { get; private set; }
        public int RebHiCount { get; private set; }
        public int UnfHiCount { get; private set; }
        public int MisHiCount { get; private set; }
        public int BroHiCount { get; private set; }
        /// <summary>
        /// Every assignment here starts a fresh pass over all summaries, so one call makes nineteen
        /// passes; the counters share no state, so their order does not change any result. An empty
        /// list sets every count to zero.
        /// </summary>
        internal void ComputeSmellCount()
        {
            UnnAbCount = GetUnnecessaryAbCount();
            ImpAbCount = GetImperativeAbCount();
            MulAbCount = GetMultifacetedAbCount();
            UnuAbCount = GetUnutilizedAbCount();
            DupAbCount = GetDuplicateAbCount();
            DefEnCount = GetDeficientEnCount();
            UneEnCount = GetUnexploitedEnCount();
            BroMoCount = GetBrokenMoCount();
            InsMoCount = GetInsufficientMoCount();
            HubMoCount = GetHubMoCount();
            CycMoCount = GetCyclicMoCount();
            WidHiCount = GetWideHiCount();
            DeeHiCount = GetDeepHiCount();
            MulHiCount = GetMultipathHiCount();
            CycHiCount = GetCyclicHiCount();
            RebHiCount = GetRebelliousHiCount();
            UnfHiCount = GetUnfactoredHiCount();
            MisHiCount = GetMissingHiCount();
            BroHiCount = GetBrokenHiCount();
        }
        /// <summary>
        /// Sums matches over all projects: if one summary reports hierarchy smells named Multipath
        /// Hierarchy and Deep Hierarchy, and another reports Multipath Hierarchy twice, the result
        /// is 1 + 2 = 3.
        /// </summary>
        private int GetMultipathHiCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                // string.Equals(string) compares ordinally and with case, so a name differing only
                // in case or spacing is not counted; every smell needs a non-null SmellName,
                // because Equals is called on it.
                var matchingSmells = prjSummary.GetHierarchySmells().Where(
                    smell => smell.SmellName.Equals(
                        "Multipath Hierarchy"));
                // Where is lazy, so Count() is what runs the filter; a smell reported more than
                // once in a summary is counted each time.
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Counts hierarchy smells named exactly Deep Hierarchy, using the same per-project loop as
        /// the other hierarchy counters.
        /// </summary>
        private int GetDeepHiCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetHierarchySmells().Where(
                    smell => smell.SmellName.Equals(
                        "Deep Hierarchy"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Hierarchy smells named Cyclic Hierarchy; the modularization cycle name is matched
        /// separately in GetCyclicMoCount and never mixes with this total.
        /// </summary>
        private int GetCyclicHiCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetHierarchySmells().Where(
                    smell => smell.SmellName.Equals(
                        "Cyclic Hierarchy"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals hierarchy smells whose name is exactly Rebellious Hierarchy across every summary.
        /// </summary>
        private int GetRebelliousHiCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetHierarchySmells().Where(
                    smell => smell.SmellName.Equals(
                        "Rebellious Hierarchy"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals hierarchy smells named Unfactored Hierarchy across every summary.
        /// </summary>
        private int GetUnfactoredHiCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetHierarchySmells().Where(
                    smell => smell.SmellName.Equals(
                        "Unfactored Hierarchy"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals hierarchy smells named Missing Hierarchy across every summary.
        /// </summary>
        private int GetMissingHiCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetHierarchySmells().Where(
                    smell => smell.SmellName.Equals(
                        "Missing Hierarchy"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Broken Hierarchy is read from the hierarchy smells, while Broken Modularization comes
        /// from the modularization smells, so the two broken counts stay apart.
        /// </summary>
        private int GetBrokenHiCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetHierarchySmells().Where(
                    smell => smell.SmellName.Equals(
                        "Broken Hierarchy"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals hierarchy smells named Wide Hierarchy across every summary.
        /// </summary>
        private int GetWideHiCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetHierarchySmells().Where(
                    smell => smell.SmellName.Equals(
                        "Wide Hierarchy"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// The modularization name must match with its hyphen and lowercase d, so a smell spelled
        /// Cyclically-Dependent Modularization is not counted.
        /// </summary>
        private int GetCyclicMoCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetModularizationSmells().Where(x =>
                    x.SmellName.Equals("Cyclically-dependent Modularization"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Counts modularization smells named Hub-like Modularization; the hyphen is part of the
        /// required exact text.
        /// </summary>
        private int GetHubMoCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetModularizationSmells().Where(x =>
                    x.SmellName.Equals("Hub-like Modularization"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals modularization smells named Insufficient Modularization across every summary.
        /// </summary>
        private int GetInsufficientMoCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetModularizationSmells().Where(x =>
                    x.SmellName.Equals("Insufficient Modularization"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals modularization smells named Broken Modularization across every summary.
        /// </summary>
        private int GetBrokenMoCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetModularizationSmells().Where(x =>
                    x.SmellName.Equals("Broken Modularization"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Encapsulation counters read GetEncapsulationSmells; this one keeps only the exact name
        /// Unexploited Encapsulation.
        /// </summary>
        private int GetUnexploitedEnCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetEncapsulationSmells().Where(x =>
                    x.SmellName.Equals("Unexploited Encapsulation"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals encapsulation smells named Deficient Encapsulation across every summary.
        /// </summary>
        private int GetDeficientEnCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetEncapsulationSmells().Where(x =>
                    x.SmellName.Equals("Deficient Encapsulation"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Abstraction counters read GetAbstractionSmells; this one keeps Duplicate Abstraction,
        /// counting every reported instance, not distinct types.
        /// </summary>
        private int GetDuplicateAbCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetAbstractionSmells().Where(x =>
                    x.SmellName.Equals("Duplicate Abstraction"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals abstraction smells named Unutilized Abstraction across every summary.
        /// </summary>
        private int GetUnutilizedAbCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetAbstractionSmells().Where(x =>
                    x.SmellName.Equals("Unutilized Abstraction"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals abstraction smells named Multifaceted Abstraction across every summary.
        /// </summary>
        private int GetMultifacetedAbCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetAbstractionSmells().Where(x =>
                    x.SmellName.Equals("Multifaceted Abstraction"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Totals abstraction smells named Imperative Abstraction across every summary.
        /// </summary>
        private int GetImperativeAbCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetAbstractionSmells().Where(x =>
                    x.SmellName.Equals("Imperative Abstraction"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
        /// <summary>
        /// Called first by ComputeSmellCount; like every counter here it returns zero when no
        /// summary reports the exact name Unnecessary Abstraction.
        /// </summary>
        private int GetUnnecessaryAbCount()
        {
            int totalClassSmells = 0;
            foreach (var prjSummary in _prjSummaryList)
            {
                var matchingSmells = prjSummary.GetAbstractionSmells().Where(x =>
                    x.SmellName.Equals("Unnecessary Abstraction"));
                totalClassSmells += matchingSmells.Count();
            }
            return totalClassSmells;
        }
    }
}
