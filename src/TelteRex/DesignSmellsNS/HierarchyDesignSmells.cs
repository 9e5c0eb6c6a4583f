/*
 * Scans every type of every namespace in a project for hierarchy design smells and collects one
 * DesignSmellItem per finding in a shared list. Detect reads the stored threshold settings, then
 * for each type runs only the detectors whose flags are set. Each detector appends directly to
 * _hierarchySmellsList, which GetSmellList returns and ClearAll empties. The clone sets passed to
 * the constructor are shared state: the unfactored-hierarchy check marks a set as processed when
 * it reports it, so no later type reports that set again. Two helpers remove entries from the
 * lists passed to them.
 */
using WellarexCodeCloneDetector;
using TelteRex.Preferences;
using System;
using System.Collections.Generic;

namespace TelteRex.DesignSmellsNS
{
    internal class HierarchyDesignSmells : IDesignSmells
    {
        SourceModel.SM_Project _project;
        List<DesignSmellItem> _hierarchySmellsList;
        /// <summary>
        /// Clone sets from the clone detector, each holding Clone entries whose typeObj is the type
        /// the clone belongs to; their isProcessed flags are set during detection.
        /// </summary>
        List<CloneSet> _cloneSetList;

        public HierarchyDesignSmells(SourceModel.SM_Project project, List<CloneSet> cloneSetList)
        {
            this._project = project;
            this._cloneSetList = cloneSetList;
            _hierarchySmellsList = new List<DesignSmellItem>();
        }

        public void Detect()
        {
            // The same settings object decides which detectors run and supplies their threshold
            // values for every type in this pass.
            SmellThresholdDTO dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();

            foreach (SourceModel.SM_Namespace nmsp in _project.GetAllNamespaces())
            {
                foreach (SourceModel.SM_Type type in nmsp.GetAllTypes())
                {
                    // The detectors are independent, so one type can receive several items, and
                    // the order of these calls fixes the order of items in the result list.
                    if (dto.WID_HIE) DetectWideHierarchySmell(type, dto);
                    if (dto.DEE_HIE) DetectDeepHierarchySmell(type, dto);
                    if (dto.MUL_HIE) DetectMultipathHierarchySmell(type);
                    if (dto.CYC_HIE) DetectCyclicHierarchySmell(type);
                    if (dto.REB_HIE) DetectRebelliousHierarchy(type);
                    if (dto.UNF_HIE) DetectUnfactoredHierarchy(type);
                    if (dto.MIS_HIE) DetectMissingHierarchy(type, dto);
                    if (dto.BRO_HIE) DetectBrokenHierarchy(type);
                }
            }
        }

        /// <summary>
        /// Reports a type that passes IsPreconditionOk but for which isTypeFollowIS_A returns
        /// false; the instance string lists all of its supertypes.
        /// </summary>
        private void DetectBrokenHierarchy(SourceModel.SM_Type type)
        {
            if (!IsPreconditionOk(type))
                return;

            if (!type.isTypeFollowIS_A())
            {
                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Broken Hierarchy";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.BROKEN_HIE;
                smellItem.Instances = Utils.GetFlatString(type.GetSuperTypesList());
                _hierarchySmellsList.Add(smellItem);
                smellItem.Type = type;
            }
        }

        /// <summary>
        /// Returns true only when the type is not an interface, has at least one supertype, and its
        /// supertypes together expose at least one public non-static method. Example: supertypes
        /// with 0 and 3 such methods sum to 3, so the check passes; two supertypes with 0 each sum
        /// to 0 and the type is skipped.
        /// </summary>
        private bool IsPreconditionOk(SourceModel.SM_Type type)
        {
            if (type.GetSuperTypesList().Count == 0) //OR type has no parent
                return false;

            if (type.IsInterface()) //or type is interface
                return false;

            int sum = 0;
            foreach (SourceModel.SM_Type superType in type.GetSuperTypesList())
            {
                sum += superType.GetPublicNonStaticMethods().Count;
            }

            if (sum == 0) //AND supertype has no inheritable method
                return false;

            return true;
        }

        /// <summary>
        /// For each method, takes the types that method checks and reports each group of at least
        /// MIS_HIE_Threshold of them that share no ancestor with the group's first type. The outer
        /// count test only skips methods whose list could never reach the threshold.
        /// </summary>
        private void DetectMissingHierarchy(SourceModel.SM_Type type, SmellThresholdDTO dto)
        {
            foreach (SourceModel.SM_Method method in type.GetMethodList())
            {
                List<SourceModel.SM_Type> tempCheckedTypeList = method.GetCheckedTypeList();
                if (tempCheckedTypeList.Count >= dto.MIS_HIE_Threshold)
                {
                    // The bound is re-read on every pass because GetTypesNotFromSameHierarchy
                    // removes grouped types from this same list, so a type already placed in a
                    // group never starts one. Example with threshold 2 and [A, B, C], where A and
                    // B share no ancestor but A and C do: i = 0 yields [A, B], which is reported,
                    // and B is dropped, leaving [A, C]; i = 1 yields [C] alone, which is not
                    // reported.
                    for (int i = 0; i < tempCheckedTypeList.Count; i++)
                    {
                        List<SourceModel.SM_Type> typeCheckedList = GetTypesNotFromSameHierarchy(tempCheckedTypeList, i);

                        if (typeCheckedList.Count >= dto.MIS_HIE_Threshold)
                        {
                            DesignSmellItem smellItem = new DesignSmellItem();
                            smellItem.SmellName = "Missing Hierarchy";
                            smellItem.NamespaceName = type.GetNamespace().GetName();
                            smellItem.ClassName = type.GetName();
                            smellItem.FileName = type.GetFilename();
                            smellItem.Cause = DSCause.MISSING_HIE;
                            smellItem.Instances = PrepareInstanceString(typeCheckedList, method);
                            _hierarchySmellsList.Add(smellItem);
                            smellItem.Type = type;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins the type names with a comma and space and appends the method and its class, so [A,
        /// B] in method Foo of class Bar gives: A, B (in method "Foo" of class "Bar"). An empty
        /// list yields an empty string with no suffix.
        /// </summary>
        private string PrepareInstanceString(List<SourceModel.SM_Type> tempCheckedTypeList, SourceModel.SM_Method method)
        {
            string instanceString = "";
            foreach (SourceModel.SM_Type typeCheckList in tempCheckedTypeList)
            {
                if (!instanceString.Equals(""))
                    instanceString += ", ";
                instanceString += typeCheckList.GetName();
            }
            if (!instanceString.Equals(""))
                instanceString = instanceString + " (in method \"" + method.GetName() + "\" of class \"" + method.GetClass().GetName() + "\").";

            return instanceString;
        }

        /// <summary>
        /// Starts a group with the type at index i and adds each later type whose ancestor list has
        /// nothing in common with that of the type at i, so two types with empty ancestor lists
        /// always group. Only the type at i is compared, not the other members already in the
        /// group. Each added type is removed from the caller's list, and j is decremented so the
        /// element that shifts into slot j is not skipped.
        /// </summary>
        private List<SourceModel.SM_Type> GetTypesNotFromSameHierarchy(List<SourceModel.SM_Type> typeCheckedList, int i)
        {
            List<SourceModel.SM_Type> result = new List<SourceModel.SM_Type>();
            result.Add(typeCheckedList[i]);
            for (int j = i + 1; j < typeCheckedList.Count; j++)
            {
                if (Intersect(typeCheckedList[i].GetAncestors(), typeCheckedList[j].GetAncestors()).Count == 0)
                {
                    result.Add(typeCheckedList[j]);
                    typeCheckedList.Remove(typeCheckedList[j]);
                    j--;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the items of list1 that list2 also contains, in list1's order; callers here use
        /// only the Count, where zero means the two ancestor lists are disjoint.
        /// </summary>
        private List<SourceModel.SM_Type> Intersect(List<SourceModel.SM_Type> list1, List<SourceModel.SM_Type> list2)
        {
            List<SourceModel.SM_Type> result = new List<SourceModel.SM_Type>();
            foreach (SourceModel.SM_Type item in list1)
            {
                if (list2.Contains(item))
                    result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Reports each unprocessed clone set that contains a clone of this type and passes
        /// CheckUnfactoredHierarchyCondition; the qualifying pair need not include this type.
        /// Marking the set processed attributes it to the first type, in namespace and type order,
        /// that reaches it, and later types skip it.
        /// </summary>
        private void DetectUnfactoredHierarchy(SourceModel.SM_Type type)
        {
            foreach (CloneSet aCloneSet in this._cloneSetList)
            {
                if (aCloneSet.isProcessed)
                    continue;

                if (!IsTypeHasClone(aCloneSet, type))
                    continue;

                if (!CheckUnfactoredHierarchyCondition(aCloneSet))
                    continue;

                aCloneSet.isProcessed = true;

                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Unfactored Hierarchy";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.UNF_HIE;
                smellItem.Instances = Utils.GetFlatString(aCloneSet);
                _hierarchySmellsList.Add(smellItem);
                smellItem.Type = type;
            }
        }

        /// <summary>
        /// Returns true at the first pair of distinct, non-null clones that belong to different
        /// types which IsInSameHierarchy reports as related. Each pair is visited in both orders,
        /// so a set of n clones takes up to n*n comparisons.
        /// </summary>
        private bool CheckUnfactoredHierarchyCondition(CloneSet aCloneSet)
        {
            foreach (Clone clone1 in aCloneSet.clonesets)
            {
                foreach (Clone clone2 in aCloneSet.clonesets)
                {
                    if (clone1 != null && clone2 != null)
                        if (clone1 != clone2)
                            if (clone1.typeObj != clone2.typeObj)
                                if (clone1.typeObj.IsInSameHierarchy(clone2.typeObj))
                                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True if any non-null clone in the set belongs to the given type.
        /// </summary>
        private bool IsTypeHasClone(CloneSet aCloneSet, SourceModel.SM_Type type)
        {
            foreach (Clone clone in aCloneSet.clonesets)
            {
                if (clone != null)
                    if (clone.typeObj == type)
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Collects the names of methods that are both overridden and refusing bequest into one
        /// comma-separated string and emits a single item per type. Instances stays null, and
        /// nothing is reported, when no method qualifies.
        /// </summary>
        private void DetectRebelliousHierarchy(SourceModel.SM_Type type)
        {
            string instances = null;

            foreach (SourceModel.SM_Method method in type.GetMethodList())
            {
                if (method.IsMethodOverridden())
                {
                    if (method.IsMethodRefusingBequest())
                    {
                        if (instances == null)
                        {
                            instances = method.GetName();
                        }
                        else
                        {
                            instances += ", " + method.GetName();
                        }
                    }
                }
            }

            if (instances != null)
            {
                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Rebellious Hierarchy";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.REFUSING_BEQUEST;
                smellItem.Instances = instances;
                _hierarchySmellsList.Add(smellItem);
                smellItem.Type = type;
            }
        }

        /// <summary>
        /// Reports each descendant of this type that the type also lists among its associated
        /// types, one item per match, with the descendant's name as the instance.
        /// </summary>
        private void DetectCyclicHierarchySmell(SourceModel.SM_Type type)
        {
            List<SourceModel.SM_Type> associateTypeList = type.GetAssociatedTypeList();

            foreach (SourceModel.SM_Type descendant in GetAllDescendents(type))
            {
                if (associateTypeList.Contains(descendant))
                {
                    DesignSmellItem smellItem = new DesignSmellItem();
                    smellItem.SmellName = "Cyclic Hierarchy";
                    smellItem.NamespaceName = type.GetNamespace().GetName();
                    smellItem.ClassName = type.GetName();
                    smellItem.FileName = type.GetFilename();
                    smellItem.Cause = DSCause.CYCLE_IN_INHERITANCE;
                    smellItem.Instances = descendant.GetName();
                    _hierarchySmellsList.Add(smellItem);
                    smellItem.Type = type;
                }
            }
        }

        /// <summary>
        /// Returns all direct subtypes first, then, for each subtype in turn, its own descendants
        /// by recursion; for A with subtypes B and C, where B has D, the result is [B, C, D]. A
        /// type with no subtypes returns an empty list, which ends the recursion.
        /// </summary>
        private List<SourceModel.SM_Type> GetAllDescendents(SourceModel.SM_Type type)
        {
            List<SourceModel.SM_Type> result = new List<SourceModel.SM_Type>();
            List<SourceModel.SM_Type> subTypeList = type.GetSubTypesList();
            if (subTypeList.Count == 0)
                return result;

            result.AddRange(subTypeList);

            foreach (SourceModel.SM_Type subType in subTypeList)
            {
                result.AddRange(GetAllDescendents(subType));
            }

            return result;
        }

        /// <summary>
        /// Flags a direct supertype that is also an ancestor of one of the direct supertypes, so
        /// the type inherits it both directly and through another parent. Example: C extends A and
        /// B, and B extends A; the ancestors of C's parents include A, so A is reported for C.
        /// </summary>
        private void DetectMultipathHierarchySmell(SourceModel.SM_Type type)
        {
            List<SourceModel.SM_Type> superTypeList = GetSuperTypeListWithoutSelf(type.GetSuperTypesList(), type);
            if (superTypeList.Count == 0)
                return;

            List<SourceModel.SM_Type> listOfParentsAncestors = GetAllAncestorsOfParents(superTypeList);

            foreach (SourceModel.SM_Type superType in superTypeList)
            {
                if (listOfParentsAncestors.Contains(superType))
                {
                    DesignSmellItem smellItem = new DesignSmellItem();
                    smellItem.SmellName = "Multipath Hierarchy";
                    smellItem.NamespaceName = type.GetNamespace().GetName();
                    smellItem.ClassName = type.GetName();
                    smellItem.FileName = type.GetFilename();
                    smellItem.Cause = DSCause.REDUNDENT_INHERITANCE;
                    smellItem.Instances = superType.GetName();
                    _hierarchySmellsList.Add(smellItem);
                    smellItem.Type = type;
                }
            }
        }

        /// <summary>
        /// Walks upward recursively, adding for each type its direct supertypes other than itself
        /// and then all of their ancestors. Duplicates are kept, which does not matter because the
        /// result is only queried with Contains.
        /// </summary>
        private List<SourceModel.SM_Type> GetAllAncestorsOfParents(List<SourceModel.SM_Type> typeList)
        {
            List<SourceModel.SM_Type> result = new List<SourceModel.SM_Type>();
            if (typeList.Count == 0)
                return result;

            foreach (SourceModel.SM_Type type in typeList)
            {
                List<SourceModel.SM_Type> list = GetSuperTypeListWithoutSelf(type.GetSuperTypesList(), type);
                result.AddRange(list);
                result.AddRange(GetAllAncestorsOfParents(list));
            }

            return result;
        }

        /// <summary>
        /// Removes the given type from the list it is handed, if present, and returns that same
        /// list object, so the removal applies to the list that GetSuperTypesList returned to the
        /// caller. Dropping a self-reference keeps GetAllAncestorsOfParents from recursing on a
        /// type that names itself as a supertype.
        /// </summary>
        private List<SourceModel.SM_Type> GetSuperTypeListWithoutSelf(List<SourceModel.SM_Type> list, SourceModel.SM_Type type)
        {
            if (list.Contains(type))
            {
                list.Remove(type);
            }
            return list;
        }

        /// <summary>
        /// The test is inclusive: with DEE_HIE_Threshold 6, a GetDit value of 6 is reported, and
        /// that value is stored as the instance.
        /// </summary>
        private void DetectDeepHierarchySmell(SourceModel.SM_Type type, SmellThresholdDTO dto)
        {
            if (type.GetDit() >= dto.DEE_HIE_Threshold)
            {
                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Deep Hierarchy";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.DEPTH_OF_INHERITANCE;
                smellItem.Instances = type.GetDit().ToString();
                _hierarchySmellsList.Add(smellItem);
                smellItem.Type = type;
            }
        }

        /// <summary>
        /// Reports types whose GetNc value reaches WID_HIE_Threshold, inclusive, and lists their
        /// direct subtypes as instances.
        /// </summary>
        private void DetectWideHierarchySmell(SourceModel.SM_Type type, SmellThresholdDTO dto)
        {
            if (type.GetNc() >= dto.WID_HIE_Threshold)
            {
                DesignSmellItem smellItem = new DesignSmellItem();
                smellItem.SmellName = "Wide Hierarchy";
                smellItem.NamespaceName = type.GetNamespace().GetName();
                smellItem.ClassName = type.GetName();
                smellItem.FileName = type.GetFilename();
                smellItem.Cause = DSCause.NO_OF_CHILDREN;
                smellItem.Instances = Utils.GetFlatString(type.GetSubTypesList());
                _hierarchySmellsList.Add(smellItem);
                smellItem.Type = type;
            }
        }

        /// <summary>
        /// Returns the field itself, so the caller sees items added by later Detect calls and loses
        /// them after ClearAll.
        /// </summary>
        public List<DesignSmellItem> GetSmellList()
        {
            return _hierarchySmellsList;
        }

        public void ClearAll()
        {
            _hierarchySmellsList.Clear();
        }

        /// <summary>
        /// Hierarchy checks produce no cyclic-dependency items, so each call returns a new empty
        /// list.
        /// </summary>
        public List<DesignSmellItem> GetAllCyclicDependencyList()
        {
            return new List<DesignSmellItem>();
        }
    }
}
