/*
 * Fills an ordered list of trend units, each holding analyzed projects, with smell totals, line
 * counts and per-smell Introduced, Remained or Removed status measured against the unit before it.
 * PopulateTrendAnalysisInfo first computes the totals for every unit and sums line counts. It then
 * marks everything in the first unit as introduced and compares each later unit with its
 * predecessor. Projects are paired by ProjectName, and smells are paired by comparing their
 * fields. The smell items' IsProcessed flags are shared state: they are reset before each pair and
 * set by FindSmell so each baseline item is matched at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelteRex.TrendAnalysis
{
    public class TrendAnalyzer
    {
        /// <summary>
        /// Units in comparison order: element i is measured against element i-1, and element 0 has
        /// no baseline.
        /// </summary>
        private List<TrendAnalysisUnit> _trendAnalysisUnitlist;
        /// <summary>
        /// Keeps the caller's list by reference, so results are written into the caller's own unit
        /// objects.
        /// </summary>
        public TrendAnalyzer(List<TrendAnalysisUnit> list)
        {
            _trendAnalysisUnitlist = list;
        }
        /// <summary>
        /// Totals must be counted first because the first unit's introduced counts are taken from
        /// TotalDesignSmells, TotalImplSmells and TotalArchSmells.
        /// </summary>
        public void PopulateTrendAnalysisInfo() {
            // A null list returns silently with nothing filled in.
            if (_trendAnalysisUnitlist == null) {
                return;
            }
            // A single unit is also left untouched, with no totals and no TotalLoc, because there
            // is no pair to compare.
            if (_trendAnalysisUnitlist.Count < 2) {
                return;
            }
            foreach (TrendAnalysisUnit unit in _trendAnalysisUnitlist) {
                CountSmells(unit);
            }

            // TotalLoc is zeroed before summing so a repeated call does not add onto the old
            // value; two projects of 1200 and 800 lines give 2000.
            foreach (TrendAnalysisUnit unit in _trendAnalysisUnitlist) {
                unit.TotalLoc = 0;
                foreach (AnalyzedProject prj in unit.AnalyzedProjectList) {
                    unit.TotalLoc += prj.GetProject().GetFileLoc();
                }
            }

            // With no baseline, every smell of the first unit counts as introduced; for example 10
            // design, 25 implementation and 2 architecture smells give SmellsIntroduced 37.
            TrendAnalysisUnit firstUnit = _trendAnalysisUnitlist[0];
            firstUnit.SmellsIntroduced = firstUnit.TotalDesignSmells + firstUnit.TotalImplSmells + firstUnit.TotalArchSmells;
            firstUnit.DsmellsIntroduced = firstUnit.TotalDesignSmells;
            firstUnit.IsmellsIntroduced = firstUnit.TotalImplSmells;
            firstUnit.AsmellsIntroduced = firstUnit.TotalArchSmells;
            // The status lists hold the CopyWithStatus results, not the project's own items.
            firstUnit.DsmellsList = AssignStatus(GetDesignSmellsList(firstUnit), DesignSmellsNS.SmellStatus.Introduced);
            firstUnit.IsmellsList = AssignStatus(GetImplSmellsList(firstUnit), DesignSmellsNS.SmellStatus.Introduced);
            firstUnit.AsmellsList = AssignStatus(GetArchSmellsList(firstUnit), DesignSmellsNS.SmellStatus.Introduced);

            // Remained and removed stay zero because there is no earlier unit to compare against.
            firstUnit.SmellsRemained = 0;
            firstUnit.DsmellsRemained = 0;
            firstUnit.IsmellsRemained = 0;
            firstUnit.AsmellsRemained = 0;
            
            firstUnit.SmellsRemoved = 0;
            firstUnit.DsmellsRemoved = 0;
            firstUnit.IsmellsRemoved = 0;
            firstUnit.AsmellsRemoved = 0;


            // Starts at 1 so each unit is compared only with its direct predecessor; for units A,
            // B, C the pairs are B against A and C against B, and A against C is never measured.
            for (int i = 1; i < _trendAnalysisUnitlist.Count; i++)
            {
                PopulateSummaryMetrics(_trendAnalysisUnitlist[i], _trendAnalysisUnitlist[i - 1]);
            }

            // Runs only after every pair, since a unit's project lists are read again when it
            // serves as the baseline for the next unit.
            foreach (TrendAnalysisUnit unit in _trendAnalysisUnitlist)
            {
                foreach (AnalyzedProject prj in unit.AnalyzedProjectList)
                {
                    prj.ClearLists();
                }
            }
        }

        /// <summary>
        /// Builds a new list with one CopyWithStatus result per input item, in input order; the
        /// three overloads differ only in item type.
        /// </summary>
        private List<ArchSmellsNS.ArchSmellItem> AssignStatus(List<ArchSmellsNS.ArchSmellItem> list, DesignSmellsNS.SmellStatus smellStatus)
        {
            List<ArchSmellsNS.ArchSmellItem> copies = new List<ArchSmellsNS.ArchSmellItem>();
            foreach (var smell in list)
            {
                copies.Add(smell.CopyWithStatus(smellStatus));
            }
            return copies;
        }

        /// <summary>
        /// Concatenates architecture smells across the unit's projects in list order; it is called
        /// only for the first unit.
        /// </summary>
        private List<ArchSmellsNS.ArchSmellItem> GetArchSmellsList(TrendAnalysisUnit firstUnit)
        {
            List<ArchSmellsNS.ArchSmellItem> list = new List<ArchSmellsNS.ArchSmellItem>();
            foreach (AnalyzedProject prj in firstUnit.AnalyzedProjectList)
            {
                list.AddRange(prj.GetArchitectureSmellList());
            }
            return list;
        }

        private List<ImplSmellsNS.ImplSmellItem> GetImplSmellsList(TrendAnalysisUnit firstUnit)
        {
            List<ImplSmellsNS.ImplSmellItem> list = new List<ImplSmellsNS.ImplSmellItem>();
            foreach (AnalyzedProject prj in firstUnit.AnalyzedProjectList)
            {
                list.AddRange(prj.GetImplSmellList());
            }
            return list;
        }

        private List<DesignSmellsNS.DesignSmellItem> AssignStatus(List<DesignSmellsNS.DesignSmellItem> list, DesignSmellsNS.SmellStatus smellStatus)
        {
            List<DesignSmellsNS.DesignSmellItem> copies = new List<DesignSmellsNS.DesignSmellItem>();
            foreach (var smell in list)
            {
                copies.Add(smell.CopyWithStatus(smellStatus));
            }
            return copies;
        }

        private List<ImplSmellsNS.ImplSmellItem> AssignStatus(List<ImplSmellsNS.ImplSmellItem> list, DesignSmellsNS.SmellStatus smellStatus)
        {
            List<ImplSmellsNS.ImplSmellItem> copies = new List<ImplSmellsNS.ImplSmellItem>();
            foreach (var smell in list)
            {
                copies.Add(smell.CopyWithStatus(smellStatus));
            }
            return copies;
        }

        /// <summary>
        /// For each project, appends abstraction, encapsulation, modularization and then hierarchy
        /// smells, so the list is grouped by project first.
        /// </summary>
        private List<DesignSmellsNS.DesignSmellItem> GetDesignSmellsList(TrendAnalysisUnit firstUnit)
        {
            List<DesignSmellsNS.DesignSmellItem> list = new List<DesignSmellsNS.DesignSmellItem>();
            foreach (AnalyzedProject prj in firstUnit.AnalyzedProjectList)
            {
                list.AddRange(prj.GetAbstractionSmellList());
                list.AddRange(prj.GetEncapsulationSmellList());
                list.AddRange(prj.GetModularizationSmellList());
                list.AddRange(prj.GetHierarchySmellList());
            }
            return list;
        }

        /// <summary>
        /// Zeroes all twelve change counters and replaces the three status lists, then makes two
        /// passes. The first pass handles current projects and the second handles baseline projects
        /// that are gone. For baseline {P, Q} and current {Q, R}, R is wholly introduced, Q is
        /// compared item by item, and P is wholly removed.
        /// </summary>
        private void PopulateSummaryMetrics(TrendAnalysisUnit unit, TrendAnalysisUnit baselineUnit)
        {
            unit.SmellsIntroduced = 0;
            unit.SmellsRemained = 0;
            unit.SmellsRemoved = 0;

            unit.DsmellsIntroduced = 0;
            unit.DsmellsRemained = 0;
            unit.DsmellsRemoved = 0;

            unit.IsmellsIntroduced = 0;
            unit.IsmellsRemained = 0;
            unit.IsmellsRemoved = 0;

            unit.AsmellsIntroduced = 0;
            unit.AsmellsRemained = 0;
            unit.AsmellsRemoved = 0;

            unit.DsmellsList = new List<DesignSmellsNS.DesignSmellItem>();
            unit.IsmellsList = new List<ImplSmellsNS.ImplSmellItem>();
            unit.AsmellsList = new List<ArchSmellsNS.ArchSmellItem>();

            // A true flag left from an earlier pair would make FindSmell skip that baseline item,
            // so its twin would count as introduced and the item itself as removed.
            InitializeProcessedFlag(unit, baselineUnit);

            foreach (AnalyzedProject prj in unit.AnalyzedProjectList)
            {
                AnalyzedProject baselinePrj = FindProject(prj, baselineUnit);
                // A project absent from the baseline contributes every smell as introduced;
                // SmellsIntroduced grows by the sum of the other three introduced counters'
                // increments.
                if (baselinePrj == null) {
                    unit.SmellsIntroduced += prj.GetAbstractionSmellList().Count + prj.GetEncapsulationSmellList().Count
                        + prj.GetModularizationSmellList().Count + prj.GetHierarchySmellList().Count + prj.GetImplSmellList().Count
                        + prj.GetArchitectureSmellList().Count;

                    unit.DsmellsIntroduced += prj.GetAbstractionSmellList().Count + prj.GetEncapsulationSmellList().Count
                        + prj.GetModularizationSmellList().Count + prj.GetHierarchySmellList().Count;
                    AddSmellsToList(unit, prj, DesignSmellsNS.SmellStatus.Introduced);
                    unit.IsmellsIntroduced += prj.GetImplSmellList().Count;
                    unit.AsmellsIntroduced += prj.GetArchitectureSmellList().Count;
                }
                else
                {
                    // For a same-named project, changes are computed smell by smell, including
                    // smells removed within it.
                    PopulateSummaryMetrics(prj, baselinePrj, unit);
                }
            }

            // This reverse pass only catches projects dropped since the baseline; projects found
            // on both sides were fully handled above.
            foreach (AnalyzedProject baselinePrj in baselineUnit.AnalyzedProjectList)
            {
                AnalyzedProject prj = FindProject(baselinePrj, unit);
                if (prj == null)
                {
                    unit.SmellsRemoved += baselinePrj.GetAbstractionSmellList().Count + baselinePrj.GetEncapsulationSmellList().Count
                        + baselinePrj.GetModularizationSmellList().Count + baselinePrj.GetHierarchySmellList().Count + baselinePrj.GetImplSmellList().Count
                        + baselinePrj.GetArchitectureSmellList().Count;

                    unit.DsmellsRemoved += baselinePrj.GetAbstractionSmellList().Count + baselinePrj.GetEncapsulationSmellList().Count
                        + baselinePrj.GetModularizationSmellList().Count + baselinePrj.GetHierarchySmellList().Count;
                    AddSmellsToList(unit, baselinePrj, DesignSmellsNS.SmellStatus.Removed);
                    unit.IsmellsRemoved += baselinePrj.GetImplSmellList().Count;
                    unit.AsmellsRemoved += baselinePrj.GetArchitectureSmellList().Count;
                }
            }
        }

        private void InitializeProcessedFlag(TrendAnalysisUnit unit, TrendAnalysisUnit baselineUnit)
        {
            InitializeProcessedFlag(unit);
            InitializeProcessedFlag(baselineUnit);
        }

        /// <summary>
        /// Clears IsProcessed on every item of all six lists of every project in the unit.
        /// </summary>
        private void InitializeProcessedFlag(TrendAnalysisUnit unit)
        {
            foreach (AnalyzedProject prj in unit.AnalyzedProjectList)
            {
                InitializeProcessedFlag(prj.GetAbstractionSmellList());
                InitializeProcessedFlag(prj.GetEncapsulationSmellList());
                InitializeProcessedFlag(prj.GetModularizationSmellList());
                InitializeProcessedFlag(prj.GetHierarchySmellList());
                InitializeProcessedFlag(prj.GetImplSmellList());
                InitializeProcessedFlag(prj.GetArchitectureSmellList());
            }
        }

        private void InitializeProcessedFlag(List<ArchSmellsNS.ArchSmellItem> list)
        {
            foreach (var smell in list)
            {
                smell.IsProcessed = false;
            }
        }
        private void InitializeProcessedFlag(List<ImplSmellsNS.ImplSmellItem> list)
        {
            foreach (var smell in list)
            {
                smell.IsProcessed = false;
            }
        }

        private void InitializeProcessedFlag(List<DesignSmellsNS.DesignSmellItem> list)
        {
            foreach (var smell in list)
            {
                smell.IsProcessed = false;
            }
        }

        /// <summary>
        /// Adds status copies of a whole project's smells to the three lists; used when a project
        /// exists on only one side.
        /// </summary>
        private void AddSmellsToList(TrendAnalysisUnit unit, AnalyzedProject prj, DesignSmellsNS.SmellStatus status)
        {
            unit.DsmellsList.AddRange(AssignStatus(prj.GetAbstractionSmellList(), status));
            unit.DsmellsList.AddRange(AssignStatus(prj.GetEncapsulationSmellList(), status));
            unit.DsmellsList.AddRange(AssignStatus(prj.GetModularizationSmellList(), status));
            unit.DsmellsList.AddRange(AssignStatus(prj.GetHierarchySmellList(), status));

            unit.IsmellsList.AddRange(AssignStatus(prj.GetImplSmellList(), status));

            unit.AsmellsList.AddRange(AssignStatus(prj.GetArchitectureSmellList(), status));
        }


        /// <summary>
        /// Categories are compared separately, so a smell can only match a baseline smell from the
        /// same category list.
        /// </summary>
        private void PopulateSummaryMetrics(AnalyzedProject prj, AnalyzedProject baselinePrj, TrendAnalysisUnit unit)
        {
            PopulateSummaryMetrics(prj.GetAbstractionSmellList(), baselinePrj.GetAbstractionSmellList(), unit);
            PopulateSummaryMetrics(prj.GetEncapsulationSmellList(), baselinePrj.GetEncapsulationSmellList(), unit);
            PopulateSummaryMetrics(prj.GetModularizationSmellList(), baselinePrj.GetModularizationSmellList(), unit);
            PopulateSummaryMetrics(prj.GetHierarchySmellList(), baselinePrj.GetHierarchySmellList(), unit);
            PopulateSummaryMetricsImplSmells(prj.GetImplSmellList(), baselinePrj.GetImplSmellList(), unit);
            PopulateSummaryMetricsArchSmells(prj.GetArchitectureSmellList(), baselinePrj.GetArchitectureSmellList(), unit);
        }

        /// <summary>
        /// The first loop classifies each current smell and lets FindSmell mark its baseline
        /// partner; the second loop counts unmarked baseline items as removed. For baseline {X, X,
        /// Y} and current {X, Z}, the results are 1 introduced, 1 remained and 2 removed.
        /// </summary>
        private void PopulateSummaryMetricsArchSmells(List<ArchSmellsNS.ArchSmellItem> smells, List<ArchSmellsNS.ArchSmellItem> smellsBaseline, TrendAnalysisUnit unit)
        {
            foreach (var smell in smells)
            {
                if (FindSmell(smell, smellsBaseline) == null)
                {
                    unit.SmellsIntroduced++;
                    unit.AsmellsIntroduced++;
                    // Current items are added to the list themselves with their SmellStatus
                    // overwritten, while removed items are added as CopyWithStatus results.
                    smell.SmellStatus = DesignSmellsNS.SmellStatus.Introduced;
                    unit.AsmellsList.Add(smell);
                }
                else
                {
                    unit.SmellsRemained++;
                    unit.AsmellsRemained++;
                    smell.SmellStatus = DesignSmellsNS.SmellStatus.Remained;
                    unit.AsmellsList.Add(smell);
                }
            }
            // Must follow the first loop, since only then do the IsProcessed flags show which
            // baseline items were matched.
            foreach (var baselineSmell in smellsBaseline)
            {
                if (!baselineSmell.IsProcessed)
                {
                    unit.SmellsRemoved++;
                    unit.AsmellsRemoved++;
                    unit.AsmellsList.Add(baselineSmell.CopyWithStatus(DesignSmellsNS.SmellStatus.Removed));
                }
            }
        }
        /// <summary>
        /// Returns the first unmarked item with equal SmellName, ProjectName, NamespaceName and
        /// Instances, and marks it. This makes duplicates pair one to one. Equals is called on the
        /// list item's fields, so those fields must be non-null.
        /// </summary>
        private ArchSmellsNS.ArchSmellItem FindSmell(ArchSmellsNS.ArchSmellItem smellToFind, List<ArchSmellsNS.ArchSmellItem> smellsList)
        {
            foreach (ArchSmellsNS.ArchSmellItem smell in smellsList)
            {
                if (!smell.IsProcessed && smell.SmellName.Equals(smellToFind.SmellName) &&
                    smell.ProjectName.Equals(smellToFind.ProjectName) &&
                    smell.NamespaceName.Equals(smellToFind.NamespaceName) && 
                    smell.Instances.Equals(smellToFind.Instances))
                {
                    smell.IsProcessed = true;
                    return smell;
                }
            }
            return null;
        }

        /// <summary>
        /// Same two-loop scheme as the architecture version, applied to implementation smells and
        /// their counters.
        /// </summary>
        private void PopulateSummaryMetricsImplSmells(List<ImplSmellsNS.ImplSmellItem> smells, List<ImplSmellsNS.ImplSmellItem> smellsBaseline, TrendAnalysisUnit unit)
        {
            foreach (var smell in smells)
            {
                if (FindSmell(smell, smellsBaseline) == null)
                {
                    unit.SmellsIntroduced++;
                    unit.IsmellsIntroduced++;
                    smell.SmellStatus = DesignSmellsNS.SmellStatus.Introduced;
                    unit.IsmellsList.Add(smell);
                }
                else
                {
                    unit.SmellsRemained++;
                    unit.IsmellsRemained++;
                    smell.SmellStatus = DesignSmellsNS.SmellStatus.Remained;
                    unit.IsmellsList.Add(smell);
                }
            }
            foreach (var baselineSmell in smellsBaseline)
            {
                if (!baselineSmell.IsProcessed)
                {
                    unit.SmellsRemoved++;
                    unit.IsmellsRemoved++;
                    unit.IsmellsList.Add(baselineSmell.CopyWithStatus(DesignSmellsNS.SmellStatus.Removed));
                }
            }
        }

        /// <summary>
        /// MethodName and Description are part of the match, so a smell whose Description changed
        /// counts as one removed and one introduced.
        /// </summary>
        private ImplSmellsNS.ImplSmellItem FindSmell(ImplSmellsNS.ImplSmellItem smellToFind, List<ImplSmellsNS.ImplSmellItem> smellsList)
        {
            foreach (ImplSmellsNS.ImplSmellItem smell in smellsList)
            {
                if (!smell.IsProcessed && smell.SmellName.Equals(smellToFind.SmellName) && 
                    smell.ClassName.Equals(smellToFind.ClassName) &&
                    smell.NamespaceName.Equals(smellToFind.NamespaceName) && smell.MethodName.Equals(smellToFind.MethodName) &&
                    smell.Description.Equals(smellToFind.Description))
                {
                    smell.IsProcessed = true;
                    return smell;
                }
            }
            return null;
        }

        /// <summary>
        /// Same two-loop scheme for one design-smell category; all four categories feed the shared
        /// Dsmells counters and DsmellsList.
        /// </summary>
        private void PopulateSummaryMetrics(List<DesignSmellsNS.DesignSmellItem> smells, List<DesignSmellsNS.DesignSmellItem> smellsBaseline, TrendAnalysisUnit unit)
        {
            foreach (DesignSmellsNS.DesignSmellItem smell in smells)
            {
                if (FindSmell(smell, smellsBaseline) == null)
                {
                    unit.SmellsIntroduced++;
                    unit.DsmellsIntroduced++;
                    smell.SmellStatus = DesignSmellsNS.SmellStatus.Introduced;
                    unit.DsmellsList.Add(smell);
                }
                else
                {
                    unit.SmellsRemained++;
                    unit.DsmellsRemained++;
                    smell.SmellStatus = DesignSmellsNS.SmellStatus.Remained;
                    unit.DsmellsList.Add(smell);
                }
            }
            foreach (DesignSmellsNS.DesignSmellItem baselineSmell in smellsBaseline)
            {
                if (!baselineSmell.IsProcessed)
                {
                    unit.SmellsRemoved++;
                    unit.DsmellsRemoved++;
                    unit.DsmellsList.Add(baselineSmell.CopyWithStatus(DesignSmellsNS.SmellStatus.Removed));
                }
            }

        }

        /// <summary>
        /// Matches on SmellName, ClassName, NamespaceName and then Cause; a change only in Cause
        /// yields one removed and one introduced smell.
        /// </summary>
        private DesignSmellsNS.DesignSmellItem FindSmell(DesignSmellsNS.DesignSmellItem smellToFind, List<DesignSmellsNS.DesignSmellItem> smellsList)
        {
            foreach (DesignSmellsNS.DesignSmellItem smell in smellsList)
            {
                if (!smell.IsProcessed && smell.SmellName.Equals(smellToFind.SmellName) &&
                    smell.ClassName.Equals(smellToFind.ClassName) && 
                    smell.NamespaceName.Equals(smellToFind.NamespaceName))
                {
                    if (smell.Cause.Equals(smellToFind.Cause))
                    {
                        smell.IsProcessed = true;
                        return smell;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first project whose ProjectName equals the sought one, or null, which
        /// callers treat as added or removed. With duplicate names, only the first is ever paired.
        /// </summary>
        private AnalyzedProject FindProject(AnalyzedProject prjToFind, TrendAnalysisUnit baselineUnit)
        {
            foreach (AnalyzedProject prj in baselineUnit.AnalyzedProjectList)
            {
                if (prj.ProjectName.Equals(prjToFind.ProjectName))
                {
                    return prj;
                }
            }
            return null;
        }

        /// <summary>
        /// Zeroes the unit's counters via Init, then adds each project's counts, so the totals
        /// cover all projects in the unit.
        /// </summary>
        private void CountSmells(TrendAnalysisUnit unit) {
            Init(unit);
            foreach (AnalyzedProject prj in unit.AnalyzedProjectList)
            {
                CountAbsSmells(unit, prj);

                CountEncSmells(unit, prj);

                CountModSmells(unit, prj);

                CountHieSmells(unit, prj);

                unit.TotalImplSmells += prj.GetImplSmellList().Count;

                unit.TotalArchSmells += prj.GetArchitectureSmellList().Count;
            }
        }

        /// <summary>
        /// Adds to the category total and to one counter per listed name; a hierarchy smell
        /// matching none of the eight names adds only to TotalHieSmells and TotalDesignSmells.
        /// </summary>
        private void CountHieSmells(TrendAnalysisUnit unit, AnalyzedProject prj)
        {
            unit.TotalDesignSmells += prj.GetHierarchySmellList().Count;
            unit.TotalHieSmells += prj.GetHierarchySmellList().Count;
            unit.TotalBroHieSmells += Filter(prj.GetHierarchySmellList(), "Broken Hierarchy").Count;
            unit.TotalCycHieSmells += Filter(prj.GetHierarchySmellList(), "Cyclic Hierarchy").Count;
            unit.TotalDeeHieSmells += Filter(prj.GetHierarchySmellList(), "Deep Hierarchy").Count;
            unit.TotalMisHieSmells += Filter(prj.GetHierarchySmellList(), "Missing Hierarchy").Count;
            unit.TotalMulHieSmells += Filter(prj.GetHierarchySmellList(), "Multipath Hierarchy").Count;
            unit.TotalRebHieSmells += Filter(prj.GetHierarchySmellList(), "Rebellious Hierarchy").Count;
            unit.TotalUnfHieSmells += Filter(prj.GetHierarchySmellList(), "Unfactored Hierarchy").Count;
            unit.TotalWidHieSmells += Filter(prj.GetHierarchySmellList(), "Wide Hierarchy").Count;
        }

        /// <summary>
        /// Modularization smells count toward TotalDesignSmells and TotalModSmells, plus one
        /// counter for each of the four listed names.
        /// </summary>
        private void CountModSmells(TrendAnalysisUnit unit, AnalyzedProject prj)
        {
            unit.TotalDesignSmells += prj.GetModularizationSmellList().Count;
            unit.TotalModSmells += prj.GetModularizationSmellList().Count;
            unit.TotalBroModSmells += Filter(prj.GetModularizationSmellList(), "Broken Modularization").Count;
            unit.TotalCycModSmells += Filter(prj.GetModularizationSmellList(), "Cyclically-dependent Modularization").Count;
            unit.TotalHubModSmells += Filter(prj.GetModularizationSmellList(), "Hub-like Modularization").Count;
            unit.TotalInsModSmells += Filter(prj.GetModularizationSmellList(), "Insufficient Modularization").Count;
        }
        
        private void CountEncSmells(TrendAnalysisUnit unit, AnalyzedProject prj)
        {
            unit.TotalDesignSmells += prj.GetEncapsulationSmellList().Count;
            unit.TotalEncSmells += prj.GetEncapsulationSmellList().Count;
            unit.TotalDefEncSmells += Filter(prj.GetEncapsulationSmellList(), "Deficient Encapsulation").Count;
            unit.TotalUxpEncSmells += Filter(prj.GetEncapsulationSmellList(), "Unexploited Encapsulation").Count;
        }

        /// <summary>
        /// Three hierarchy-like helpers feed the same TotalDesignSmells, so it ends as the sum of
        /// abstraction, encapsulation, modularization and hierarchy counts.
        /// </summary>
        private void CountAbsSmells(TrendAnalysisUnit unit, AnalyzedProject prj)
        {
            unit.TotalDesignSmells += prj.GetAbstractionSmellList().Count;
            unit.TotalAbsSmells += prj.GetAbstractionSmellList().Count;
            unit.TotalUnnAbsSmells += Filter(prj.GetAbstractionSmellList(), "Unnecessary Abstraction").Count;
            unit.TotalDupAbsSmells += Filter(prj.GetAbstractionSmellList(), "Duplicate Abstraction").Count;
            unit.TotalImpAbsSmells += Filter(prj.GetAbstractionSmellList(), "Imperative Abstraction").Count;
            unit.TotalMulAbsSmells += Filter(prj.GetAbstractionSmellList(), "Multifaceted Abstraction").Count;
            unit.TotalUnutAbsSmells += Filter(prj.GetAbstractionSmellList(), "Unutilized Abstraction").Count;
        }

        /// <summary>
        /// Zeroes the counters listed here before CountSmells adds to them, so calling
        /// PopulateTrendAnalysisInfo again does not add onto the previous totals.
        /// </summary>
        private static void Init(TrendAnalysisUnit unit)
        {
            unit.TotalDesignSmells = 0;
            unit.TotalImplSmells = 0;

            unit.TotalAbsSmells = 0;
            unit.TotalEncSmells = 0;
            unit.TotalModSmells = 0;
            unit.TotalHieSmells = 0;

            unit.TotalUnnAbsSmells = 0 ;
            unit.TotalDupAbsSmells = 0;
            unit.TotalImpAbsSmells = 0 ;
            unit.TotalMulAbsSmells = 0;
            unit.TotalUnutAbsSmells = 0;

            unit.TotalDefEncSmells = 0;
            unit.TotalUxpEncSmells = 0;

            unit.TotalBroModSmells = 0;
            unit.TotalCycModSmells = 0;
            unit.TotalHubModSmells = 0;
            unit.TotalInsModSmells = 0;

            unit.TotalBroHieSmells = 0;
            unit.TotalCycHieSmells = 0;
            unit.TotalDeeHieSmells = 0;
            unit.TotalMisHieSmells = 0;

            unit.TotalMulHieSmells = 0;
            unit.TotalRebHieSmells = 0;
            unit.TotalUnfHieSmells = 0;
            unit.TotalWidHieSmells = 0;
        }

        /// <summary>
        /// Returns a new list of items whose SmellName equals the given name via Equals; callers
        /// use only its Count.
        /// </summary>
        private List<DesignSmellsNS.DesignSmellItem> Filter(List<DesignSmellsNS.DesignSmellItem> list, string smellName)
        {
            List<DesignSmellsNS.DesignSmellItem> result = new List<DesignSmellsNS.DesignSmellItem>();
            foreach (DesignSmellsNS.DesignSmellItem item in list) {
                if (item.SmellName.Equals(smellName)) {
                    result.Add(item);
                }
            }
            return result;
        }
    }
}
