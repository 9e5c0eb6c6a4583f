/*
 * Scans every type of every namespace for modularization design smells and appends one
 * DesignSmellItem per finding to _modularizationSmellsList. For each type, Detect runs only the
 * enabled checks: data-only types, too many public methods, too many methods, high GetWmc values,
 * combined high fan-in and fan-out, and cyclic dependencies. The cyclic check walks associated
 * types breadth-first through linked ExType nodes and compares each new cycle with the items
 * already in the list, so the order in which types are visited decides which type a cycle is
 * reported under. GetSmellList and GetAllCyclicDependencyList return the lists that ClearAll
 * empties.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TelteRex.Preferences;

namespace TelteRex.DesignSmellsNS
{
    internal class ModularizationDesignSmells : IDesignSmells
    {
        SourceModel.SM_Project _project;
        List<DesignSmellItem> _modularizationSmellsList;
        List<DesignSmellItem> _allCyclicDependencySmellsList;

        public ModularizationDesignSmells(SourceModel.SM_Project project)
        {
            this._project = project;
            _modularizationSmellsList = new List<DesignSmellItem>();
            _allCyclicDependencySmellsList = new List<DesignSmellItem>();
        }

        public void Detect()
        {
            SmellThresholdDTO dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();

            foreach (SourceModel.SM_Namespace nmsp in _project.GetAllNamespaces())
            {
                foreach (SourceModel.SM_Type type in nmsp.GetAllTypes())
                {
                    if (dto.BRO_MOD) DetectBrokenModularizationSmell(type, dto);
                    if (dto.INS_MOD) DetectInsufficientModularizationSmell(type, dto);
                    if (dto.HUB_MOD) DetectHubLikeModularization(type, dto);
                    if (dto.CYC_MOD) DetectCyclicallyDependentModularization(type);
                }
            }
        }

        /// <summary>
        /// Searches outward from the type along associated-type links, one level per pass for at
        /// most maxDepth passes, and reports a cycle whenever the start type is reached again. new
        /// ExType(item, exItem) ties each discovered type to the node it came from, and
        /// GetTypesInCycleWithNs walks that chain through prevType.
        /// </summary>
        private void DetectCyclicallyDependentModularization(SourceModel.SM_Type type)
        {
            // Five passes mean the longest cycle found has five links, for example A to B to C to
            // D to E and back to A, reached on pass i = 4.
            int maxDepth = 5;
            ExType currType = new ExType(type, null);
            List<ExType> currList = new List<ExType> { currType };
            List<ExType> nextList = new List<ExType>();

            for (int i = 0; currList.Count > 0 && i < maxDepth; i++)
            {
                foreach (ExType exItem in currList)
                {
                    foreach (SourceModel.SM_Type item in exItem.type.GetAssociatedTypeList())
                    {
                        AddUnique(nextList, item, exItem);
                    }
                }

                // A match on the first pass would be a type associated with itself; skipping i = 0
                // means such a self-link is not reported, and the shortest reported cycle has two
                // links, A to B and back to A.
                if (i != 0)
                {
                    foreach (ExType nextItem in nextList)
                    {
                        if (nextItem.type.Equals(type))
                        {
                            // Example: A uses B and B uses A. Pass 0 moves from A to B; pass 1
                            // reaches A again through the chain A, B, A, which becomes A and B.
                            // When B is scanned later, its cycle B, A has the same names and is
                            // skipped as a duplicate.
                            string typesInCycleWithNs = GetTypesInCycleWithNs(nextItem);

                            if (!IsDuplicateCycModSmell(typesInCycleWithNs))
                            {
                                DesignSmellItem smellItem = new DesignSmellItem();
                                smellItem.SmellName = "Cyclically-dependent Modularization";
                                smellItem.NamespaceName = type.GetNamespace().GetName();
                                smellItem.ClassName = type.GetName();
                                smellItem.FileName = type.GetFilename();
                                smellItem.Cause = DSCause.CYCLIC_DEPENDENCY;
                                smellItem.Instances = GetTypesInCycleWithNs(nextItem);
                                smellItem.ExType = nextItem;
                                _modularizationSmellsList.Add(smellItem);
                                smellItem.Type = type;
                            }
                        }
                    }
                }

                // The next frontier is the new level minus every node whose name matches the start
                // type, so the search does not continue past a completed cycle.
                currList.Clear();
                currList.AddRange(nextList);
                foreach (ExType nextItem in nextList)
                {
                    if (nextItem.type.GetName().Equals(type.GetName()))
                    {
                        currList.Remove(nextItem);
                    }
                }
                nextList.Clear();
            }
        }

        /// <summary>
        /// Adds a node for item unless the list already holds one with the same type name, so each
        /// name appears at most once per level; when several nodes reach the same type, only the
        /// first one's path is kept.
        /// </summary>
        private void AddUnique(List<ExType> next, SourceModel.SM_Type item, ExType exType)
        {
            bool isFound = false;
            foreach (ExType item1 in next)
            {
                if (item1.type.GetName().Equals(item.GetName()))
                {
                    isFound = true;
                    break;
                }
            }
            if (!isFound)
                next.Add(new ExType(item, exType));
        }

        /// <summary>
        /// Checks only items already in the list whose smell name is Cyclically-dependent
        /// Modularization.
        /// </summary>
        private bool IsDuplicateCycModSmell(string instances)
        {
            foreach (DesignSmellItem item in _modularizationSmellsList)
            {
                if (item.SmellName.Equals("Cyclically-dependent Modularization"))
                    if (IsDuplicateCycModSmell(instances, item.Instances))
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Treats both strings as sets of names split on a comma and space: they match only when
        /// both have the same number of parts and every part of the first occurs in the second.
        /// Example: A, B against B, A matches; A, B against A, C does not.
        /// </summary>
        private bool IsDuplicateCycModSmell(string instances1, string instances2)
        {
            string[] names1 = Regex.Split(instances1, ", ");
            string[] names2 = Regex.Split(instances2, ", ");

            if (names1.Length == names2.Length && names1.Length != 0)
            {
                foreach (string name1 in names1)
                {
                    bool isFound = false;
                    foreach (string name2 in names2)
                    {
                        if (name1.Equals(name2))
                        {
                            isFound = true;
                        }
                    }
                    if (!isFound)
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Follows prevType links from the end node back to the start and keeps each type once, so
        /// the start type, which appears at both ends of the chain, is listed once. Types come out
        /// from the end of the path backward: the cycle A to B to C to A gives A, C, B.
        /// </summary>
        private string GetTypesInCycleWithNs(ExType item)
        {
            List<SourceModel.SM_Type> typeList = new List<SourceModel.SM_Type>();
            while (item != null)
            {
                if (!typeList.Contains(item.type))
                    typeList.Add(item.type);
                item = item.prevType;
            }

            return Utils.GetFlatString(typeList);
        }

        /// <summary>
        /// Builds the same type list as GetTypesInCycleWithNs but formats it with
        /// GetFlatStringWithoutNs.
        /// </summary>
        private string GetTypesInCycle(ExType item)
        {
            List<SourceModel.SM_Type> typeList = new List<SourceModel.SM_Type>();
            while (item != null)
            {
                if (!typeList.Contains(item.type))
                    typeList.Add(item.type);
                item = item.prevType;
            }

            return Utils.GetFlatStringWithoutNs(typeList);
        }
        /// <summary>
        /// Both counts must reach their thresholds, associated types against HUB_MOD_Threshold and
        /// dependent types against HUB_MOD_Threshold2, so a type that is high in only one direction
        /// is not reported. The instance text lists dependent types as incoming and associated
        /// types as outgoing.
        /// </summary>
        private void DetectHubLikeModularization(SourceModel.SM_Type type, SmellThresholdDTO dto)
        {
            if (type.GetAssociatedTypeList().Count >= dto.HUB_MOD_Threshold && type.GetDependentTypeList().Count >= dto.HUB_MOD_Threshold2)
            {
                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Hub-like Modularization";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.HIGH_FANIN_FANOUT;
                smellItem.Instances = "Incoming dependecies: " + Utils.GetFlatString(type.GetDependentTypeList()) + "\n Outgoing dependencies: " + Utils.GetFlatString(type.GetAssociatedTypeList());
                _modularizationSmellsList.Add(smellItem);
                smellItem.Type = type;
            }
        }

        /// <summary>
        /// Runs three separate inclusive tests, and each adds its own item with a different cause:
        /// public method count against INS_MOD_Threshold, total method count against
        /// INS_MOD_Threshold2, and the GetWmc value against INS_MOD_Threshold3. One type can
        /// therefore receive up to three Insufficient Modularization items.
        /// </summary>
        private void DetectInsufficientModularizationSmell(SourceModel.SM_Type type, SmellThresholdDTO dto)
        {
            if (GetPublicMethods(type).Count >= dto.INS_MOD_Threshold)
            {
                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Insufficient Modularization";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.BLOATED_INTERFACE;
                smellItem.Instances = GetPublicMethods(type).Count.ToString() + " public methods";
                _modularizationSmellsList.Add(smellItem);
                smellItem.Type = type;
            }

            if (type.GetMethodList().Count >= dto.INS_MOD_Threshold2)
            {
                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Insufficient Modularization";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.LARGE_METHOD_COUNT;
                smellItem.Instances = type.GetMethodList().Count.ToString() + " methods";
                _modularizationSmellsList.Add(smellItem);
                smellItem.Type = type;
            }

            if (type.GetWmc() >= dto.INS_MOD_Threshold3)
            {
                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Insufficient Modularization";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.HIGH_COMPLEXITY;
                smellItem.Instances = type.GetWmc().ToString();
                _modularizationSmellsList.Add(smellItem);
                smellItem.Type = type;
            }
        }

        /// <summary>
        /// Keeps only methods whose accessibility is exactly PUBLIC; every other accessibility
        /// value is excluded.
        /// </summary>
        private List<SourceModel.SM_Method> GetPublicMethods(SourceModel.SM_Type type)
        {
            List<SourceModel.SM_Method> publicMethodList = new List<SourceModel.SM_Method>();
            foreach (SourceModel.SM_Method method in type.GetMethodList())
            {
                if (method.GetAccessibility() == SourceModel.Accessibility.PUBLIC)
                    publicMethodList.Add(method);
            }
            return publicMethodList;
        }

        /// <summary>
        /// Reports a type with no methods whose fields and properties together reach
        /// BRO_MOD_Threshold. For example, with a threshold of 5, two properties and three fields
        /// give 5 and are reported, while a type with even one method never is.
        /// </summary>
        private void DetectBrokenModularizationSmell(SourceModel.SM_Type type, SmellThresholdDTO dto)
        {
            if (type.GetMethodList().Count == 0 && type.GetFieldList().Count + type.GetPropertyList().Count >= dto.BRO_MOD_Threshold)
            {
                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Broken Modularization";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.ONLY_DATA_FIELDS;
                // Properties are listed first, and fields follow only when the type has any.
                if (type.GetFieldList().Count > 0)
                {
                    smellItem.Instances = Utils.GetFlatString(type.GetPropertyList()) + ", " + Utils.GetFlatString(type.GetFieldList());
                }
                else
                {
                    smellItem.Instances = Utils.GetFlatString(type.GetPropertyList());
                }
                _modularizationSmellsList.Add(smellItem);
                smellItem.Type = type;
            }
        }

        /// <summary>
        /// Returns the internal list itself, so the caller sees items added later and loses them
        /// when ClearAll runs.
        /// </summary>
        public List<DesignSmellItem> GetSmellList()
        {
            return this._modularizationSmellsList;
        }

        /// <summary>
        /// Empties both lists in place, which also empties any list references the getters returned
        /// earlier.
        /// </summary>
        public void ClearAll()
        {
            this._modularizationSmellsList.Clear();
            this._allCyclicDependencySmellsList.Clear();
        }

        public List<DesignSmellItem> GetAllCyclicDependencyList()
        {
            return this._allCyclicDependencySmellsList;
        }
    }
}
