/*
 * Finds abstraction design smells in every type of every namespace of a project. It uses the
 * stored smell thresholds and their on/off switches, the class metrics, and a clone-set list that
 * the caller supplies. Detect runs each enabled rule on each type, and every rule reports through
 * AddSmell into one list that GetSmellList returns by reference. Repeated Detect calls keep
 * appending until ClearAll empties the list. GetAllCyclicDependencyList returns a new empty list
 * on each call.
 */
using System.Collections.Generic;
using System.Linq;
using TelteRex.MetricsNS;
using TelteRex.Preferences;
using WellarexCodeCloneDetector;

namespace TelteRex.DesignSmellsNS
{
    internal class AbstractionDesignSmells : IDesignSmells
    {
        SourceModel.SM_Project _project;
        Metrics _metrics;
        List<CloneSet> _cloneSetList;
        List<DesignSmellItem> _abstractionSmellsList;

        public AbstractionDesignSmells(SourceModel.SM_Project project, Metrics metrics, List<CloneSet> cloneSetList)
        {
            this._project = project;
            this._metrics = metrics;
            this._cloneSetList = cloneSetList;
            _abstractionSmellsList = new List<DesignSmellItem>();
        }

        public void Detect()
        {
            // Thresholds are read once per Detect, so changing the stored preferences only takes
            // effect on the next run.
            SmellThresholdDTO dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();

            foreach (SourceModel.SM_Namespace nmsp in _project.GetAllNamespaces())
            {
                foreach (SourceModel.SM_Type type in nmsp.GetAllTypes())
                {
                    if (dto.UNN_ABS) DetectUnnecessaryAbstraction(type, dto);
                    if (dto.IMP_ABS) DetectImperativeAbstraction(type, dto);
                    if (dto.MUL_ABS) DetectMultifacetedAbstraction(type, dto);
                    if (dto.UNUT_ABS) DetectUnutilizedAbstraction(type);
                    if (dto.DUP_ABS) DetectDuplicateAbstraction(type);
                }
            }
        }

        private void DetectUnnecessaryAbstraction(SourceModel.SM_Type type, SmellThresholdDTO dto)
        {
            int dataMembers = type.GetFieldList().Count + type.GetPropertyList().Count;
            if (!type.IsInterface() && type.GetMethodList().Count == 0 && dataMembers > 0 && dataMembers < dto.UNN_ABS_Threshold)
            {
                string instances = Utils.GetFlatString(type.GetPropertyList());
                // Instances lists the properties first and then the fields, joined by ", ". The
                // separator is added only when both parts are non-empty.
                if (type.GetFieldList().Count > 0)
                    instances = instances.Length > 0 ? instances + ", " + Utils.GetFlatString(type.GetFieldList()) : Utils.GetFlatString(type.GetFieldList());
                AddSmell(type, SmellConstants.UNN_ABS, DSCause.FEW_DATA_FIELDS_ONLY, instances);
            }
        }

        private void DetectImperativeAbstraction(SourceModel.SM_Type type, SmellThresholdDTO dto)
        {
            // Constructors are dropped first, so a class with constructors and a single other
            // method still qualifies. That method must also be public and at least
            // IMP_ABS_Threshold lines long.
            List<SourceModel.SM_Method> methods = type.GetMethodList().Where(m => !m.IsConstructor()).ToList();
            if (!type.IsInterface() && methods.Count == 1 && type.GetPublicMethods().Contains(methods[0]) && methods[0].GetLoc() >= dto.IMP_ABS_Threshold)
            {
                AddSmell(type, SmellConstants.IMP_ABS, DSCause.ONLY_ONE_METHOD, methods[0].GetName());
            }
        }

        private void DetectMultifacetedAbstraction(SourceModel.SM_Type type, SmellThresholdDTO dto)
        {
            // The metrics entry is matched by reference to the same type object. A type with no
            // entry is skipped, not reported. All three thresholds (LCOM, fields, methods) must be
            // reached together.
            ClassMetricsItem metrics = _metrics.GetClassMetricsList().Find(item => item.Type == type);
            if (metrics != null && metrics.Lcom >= dto.MUL_ABS_Threshold && metrics.Nof >= dto.MUL_ABS_Threshold2 && metrics.Nom >= dto.MUL_ABS_Threshold3)
            {
                AddSmell(type, SmellConstants.MUL_ABS, DSCause.LCOM, metrics.Lcom.ToString());
            }
        }

        private void DetectUnutilizedAbstraction(SourceModel.SM_Type type)
        {
            // A type that no other type depends on and that has no subtypes is reported; the test
            // expects this for Engine but not for Shape or Wheel.
            if (type.GetDependentTypeList().Count == 0 && type.GetSubTypesList().Count == 0)
            {
                AddSmell(type, SmellConstants.UNUT_ABS, DSCause.UNUTILIZED_ABS, "");
            }
        }

        private void DetectDuplicateAbstraction(SourceModel.SM_Type type)
        {
            List<SourceModel.SM_Type> sameNameTypes = new List<SourceModel.SM_Type>();
            foreach (SourceModel.SM_Namespace nmsp in _project.GetAllNamespaces())
            {
                // The list includes the type itself, so a count above 1 means another type
                // somewhere in the project has the same name. Each of the same-named types gets
                // its own item when its turn comes, so a pair yields two items.
                sameNameTypes.AddRange(nmsp.GetAllTypes().Where(t => t.GetName().Equals(type.GetName())));
            }
            if (sameNameTypes.Count > 1)
            {
                AddSmell(type, SmellConstants.DUP_ABS, DSCause.DUPLICATENAMES_ABS, Utils.GetFlatString(sameNameTypes));
            }

            foreach (CloneSet aCloneSet in _cloneSetList)
            {
                // A clone set counts only if it holds a clone of this type and a clone of some
                // other type. Null clones are ignored, and a set whose clones all lie inside this
                // type adds nothing. One item is added per qualifying set.
                bool hasThisType = aCloneSet.clonesets.Any(c => c != null && c.typeObj == type);
                bool hasOtherType = aCloneSet.clonesets.Any(c => c != null && c.typeObj != type);
                if (hasThisType && hasOtherType)
                {
                    AddSmell(type, SmellConstants.DUP_ABS, DSCause.CLONES_ABS, Utils.GetFlatString(aCloneSet));
                }
            }
        }

        private void AddSmell(SourceModel.SM_Type type, string smellName, DSCause cause, string instances)
        {
            _abstractionSmellsList.Add(new DesignSmellItem(type, smellName, cause, instances));
        }

        public List<DesignSmellItem> GetSmellList()
        {
            return _abstractionSmellsList;
        }

        public void ClearAll()
        {
            _abstractionSmellsList.Clear();
        }

        public List<DesignSmellItem> GetAllCyclicDependencyList()
        {
            return new List<DesignSmellItem>();
        }
    }
}
