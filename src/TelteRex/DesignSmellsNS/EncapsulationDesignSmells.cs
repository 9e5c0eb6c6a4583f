/*
 * Finds encapsulation design smells: exposed public fields, and methods that check for several
 * types of one hierarchy. Detect walks every type of every namespace and runs each rule that the
 * stored thresholds enable. Results build up in one list until ClearAll.
 */
using System.Collections.Generic;
using System.Linq;
using TelteRex.Preferences;

namespace TelteRex.DesignSmellsNS
{
    internal class EncapsulationDesignSmells : IDesignSmells
    {
        SourceModel.SM_Project _project;
        List<DesignSmellItem> _encapsulationSmellsList;

        public EncapsulationDesignSmells(SourceModel.SM_Project project)
        {
            this._project = project;
            _encapsulationSmellsList = new List<DesignSmellItem>();
        }

        public void Detect()
        {
            SmellThresholdDTO dto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();

            foreach (SourceModel.SM_Namespace nmsp in _project.GetAllNamespaces())
            {
                foreach (SourceModel.SM_Type type in nmsp.GetAllTypes())
                {
                    if (dto.DEF_ENC) DetectDeficientEncapsulation(type);
                    if (dto.UXP_ENC) DetectUnexploitedEncapsulation(type);
                }
            }
        }

        private void DetectDeficientEncapsulation(SourceModel.SM_Type type)
        {
            // Constants are excluded. The remaining public fields are split into instance fields
            // (PUBLIC_FIELDS) and static fields (GLOBAL_FIELDS), so one type can get two items;
            // the test expects "PUBLIC_FIELDS: Size | GLOBAL_FIELDS: Made" for Wheel.
            List<SourceModel.SM_Field> publicFields = type.GetFieldList().Where(f => f.GetAccessibility() == SourceModel.Accessibility.PUBLIC && !f.IsConstant()).ToList();

            List<SourceModel.SM_Field> instanceFields = publicFields.Where(f => !f.IsStatic()).ToList();
            if (instanceFields.Count > 0)
                AddSmell(type, DSCause.PUBLIC_FIELDS, Utils.GetFlatString(instanceFields));

            List<SourceModel.SM_Field> globalFields = publicFields.Where(f => f.IsStatic()).ToList();
            if (globalFields.Count > 0)
                AddSmell(type, DSCause.GLOBAL_FIELDS, Utils.GetFlatString(globalFields));
        }

        // A method checks for two or more types of one hierarchy instead of letting the hierarchy vary the behaviour.
        private void DetectUnexploitedEncapsulation(SourceModel.SM_Type type)
        {
            foreach (SourceModel.SM_Method method in type.GetMethodList())
            {
                List<SourceModel.SM_Type> checkedTypes = method.GetCheckedTypeList();
                // A checked type is kept when some other entry of the list, compared by reference,
                // is in its hierarchy. Checking Circle and Shape keeps both and gives a count of
                // 2. One type listed twice on its own keeps neither.
                List<SourceModel.SM_Type> sameHierarchyTypes = checkedTypes.Where(t => checkedTypes.Any(other => other != t && t.IsInSameHierarchy(other))).ToList();
                // Each qualifying method gives its own item, with the method and class named in
                // the instances text.
                if (sameHierarchyTypes.Count >= 2)
                {
                    AddSmell(type, DSCause.UNEXPLOITED_ENC, Utils.GetFlatStringWithoutNs(sameHierarchyTypes)
                        + " (in method \"" + method.GetName() + "\" of class \"" + type.GetName() + "\").");
                }
            }
        }

        private void AddSmell(SourceModel.SM_Type type, DSCause cause, string instances)
        {
            // The smell name follows from the cause: UNEXPLOITED_ENC maps to the unexploited
            // smell, and every other cause maps to deficient encapsulation.
            string smellName = cause == DSCause.UNEXPLOITED_ENC ? SmellConstants.UXP_ENC : SmellConstants.DEF_ENC;
            _encapsulationSmellsList.Add(new DesignSmellItem(type, smellName, cause, instances));
        }

        public List<DesignSmellItem> GetSmellList()
        {
            return _encapsulationSmellsList;
        }

        public void ClearAll()
        {
            _encapsulationSmellsList.Clear();
        }

        public List<DesignSmellItem> GetAllCyclicDependencyList()
        {
            return new List<DesignSmellItem>();
        }
    }
}
