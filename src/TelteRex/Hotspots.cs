/*
 * Groups design smells by the type they were found in and ranks types by how many smells they
 * carry. Hotspots.Compute feeds the abstraction, encapsulation, modularization and hierarchy smell
 * lists through ComputeHotspot. ComputeHotspot keeps one HotspotItem per SM_Type, raises the
 * matching category counter and stores one description per smell. After all four lists are
 * consumed, each item's score is computed and the item is copied into the list that
 * GetHotspotItems returns.
 */
using System;
using System.Collections.Generic;
using TelteRex.DesignSmellsNS;
using SourceModel;

namespace TelteRex
{
    /// <summary>
    /// Per-type tally whose counters start at zero and are raised only by Hotspots.ComputeHotspot.
    /// HotspotScore stays zero until ComputeHotspotScore runs.
    /// </summary>
    public class HotspotItem:IComparable
    {
        public HotspotItem(SM_Type type)
        {
            NsName = type.GetNamespace().GetName();
            TypeName = type.GetName();
            AbsSmellsCount = 0;
            EncSmellsCount = 0;
            ModSmellsCount = 0;
            HieSmellsCount = 0;
            HotspotScore = 0;
            IsHotspot = false;
            Description = new List<SmellDescriptionItem>();
        }
        public int AbsSmellsCount { get; set; }

        internal void AddDescription(SmellDescriptionItem item)
        {
            Description.Add(item);
        }

        public List<SmellDescriptionItem> Description { get; set; }
        public string NsName { get; set; }
        public string TypeName { get; set; }
        public int EncSmellsCount { get; set; }
        public int ModSmellsCount { get; set; }
        public int HieSmellsCount { get; set; }
        public int HotspotScore { get; set; }
        
        internal void ComputeHotspotScore()
        {
            // Unweighted sum, so a type with two abstraction smells and one hierarchy smell scores
            // 3.
            HotspotScore = AbsSmellsCount + EncSmellsCount + ModSmellsCount + HieSmellsCount;
        }

        /// <summary>
        /// Orders by descending score, so sorting puts the highest-scoring type first. For example,
        /// comparing a score of 5 with a score of 3 returns -1, and the 5 goes ahead.
        /// </summary>
        public int CompareTo(object obj)
        {
            HotspotItem i = obj as HotspotItem;
            if (this.HotspotScore < i.HotspotScore)
                return 1;
            else if (this.HotspotScore > i.HotspotScore)
                return -1;
            else
                return 0; 
        }

        public bool IsHotspot { get; set; }
    }

    class Hotspots
    {
        /// <summary>
        /// Category tags passed to ComputeHotspot to pick which counter to increment.
        /// </summary>
        const int ABS_SMELLS = 1;
        const int ENC_SMELLS = 2;
        const int MOD_SMELLS = 3;
        const int HIE_SMELLS = 4;

        /// <summary>
        /// Holds one entry per type, so repeated smells on the same type accumulate on a single
        /// item.
        /// </summary>
        Dictionary<SM_Type, HotspotItem> _dictionary = new Dictionary<SM_Type, HotspotItem>();
        List<HotspotItem> _hotspotItemList = new List<HotspotItem>();

        internal void Compute(DesignSmells designSmells)
        {
            foreach(DesignSmellItem s in designSmells.GetAbstractionSmellList())
            {
                ComputeHotspot(s, ABS_SMELLS);
            }

            foreach (DesignSmellItem s in designSmells.GetEncapsulationSmellList())
            {
                ComputeHotspot(s, ENC_SMELLS);
            }

            foreach (DesignSmellItem s in designSmells.GetModularizationSmellList())
            {
                ComputeHotspot(s, MOD_SMELLS);
            }

            foreach (DesignSmellItem s in designSmells.GetHierarchySmellList())
            {
                ComputeHotspot(s, HIE_SMELLS);
            }
            
            // The list is appended to, not reset, so without ClearAll between calls a second
            // Compute adds every item again.
            foreach (var dr in _dictionary)
            {
                dr.Value.ComputeHotspotScore();
                _hotspotItemList.Add(dr.Value);
            }

        }

        private void ComputeHotspot(DesignSmellItem item, int smellType)
        {
            HotspotItem hItem;
            if (_dictionary.ContainsKey(item.Type))
            {
                hItem = _dictionary[item.Type];
            }
            else
            {
                hItem = new HotspotItem(item.Type);
                _dictionary[item.Type] = hItem;
            }

            // A tag outside 1 to 4 raises no counter, but the description below is still recorded.
            if (smellType == ABS_SMELLS)
                hItem.AbsSmellsCount++;
            if (smellType == ENC_SMELLS)
                hItem.EncSmellsCount++;
            if (smellType == MOD_SMELLS)
                hItem.ModSmellsCount++;
            if (smellType == HIE_SMELLS)
                hItem.HieSmellsCount++;

            hItem.AddDescription(new SmellDescriptionItem(item.SmellName, SmellConstants.GetSmellCauseDescription(item.Cause), item.Instances));
        }

        internal List<HotspotItem> GetHotspotItems()
        {
            return _hotspotItemList;
        }

        internal void ClearAll()
        {
            _hotspotItemList.Clear();
            _dictionary.Clear();
        }
    }
}
