/*
 * Runs design-smell detection for one project through four category detectors behind IDesignSmells
 * and exposes each category's results separately. The constructor builds all four from the same
 * project. Abstraction detection also receives the metrics and the clone sets, and hierarchy
 * detection receives the clone sets. Detect, ClearAll and the getters simply fan out to the four
 * detectors in the same fixed order.
 */
using System.Collections.Generic;
using TelteRex.MetricsNS;
using SourceModel;
using WellarexCodeCloneDetector;

namespace TelteRex.DesignSmellsNS
{
    public class DesignSmells
    {
        private IDesignSmells _abstractionSmells;
        private IDesignSmells _encapsulationSmells;
        private IDesignSmells _modularizationSmells;
        private IDesignSmells _hierarchySmells;

        public DesignSmells(SM_Project project, Metrics metrics, List<CloneSet> cloneSetList)
        {
            _abstractionSmells = new AbstractionDesignSmells(project, metrics, cloneSetList);
            _encapsulationSmells = new EncapsulationDesignSmells(project);
            _modularizationSmells = new ModularizationDesignSmells(project);
            _hierarchySmells = new HierarchyDesignSmells(project, cloneSetList);
        }

        public void Detect()
        {
            _abstractionSmells.Detect();
            _encapsulationSmells.Detect();
            _modularizationSmells.Detect();
            _hierarchySmells.Detect();
        }

        /// <summary>
        /// Resets every category at once; no method here clears a single category on its own.
        /// </summary>
        public void ClearAll()
        {
            _abstractionSmells.ClearAll();
            _encapsulationSmells.ClearAll();
            _modularizationSmells.ClearAll();
            _hierarchySmells.ClearAll();
        }

        /// <summary>
        /// Each getter returns whatever list its own detector hands back, without copying it or
        /// merging it with another category.
        /// </summary>
        public List<DesignSmellItem> GetAbstractionSmellList()
        {
            return _abstractionSmells.GetSmellList();
        }

        public List<DesignSmellItem> GetEncapsulationSmellList()
        {
            return _encapsulationSmells.GetSmellList();
        }

        public List<DesignSmellItem> GetModularizationSmellList()
        {
            return _modularizationSmells.GetSmellList();
        }

        public List<DesignSmellItem> GetHierarchySmellList()
        {
            return _hierarchySmells.GetSmellList();
        }
    }
}
