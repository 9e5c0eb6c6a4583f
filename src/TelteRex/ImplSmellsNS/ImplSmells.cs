/*
 * Finds implementation-level smells in an analysed project. Detect runs each detector whose flag
 * is set in the stored smell thresholds, in a fixed order. Every detector walks the project's
 * namespaces, then their types, then each type's methods. For each hit it builds an ImplSmellItem
 * and appends it to one shared list. GetImplSmells hands out that same list, and ClearAll empties
 * it. Items therefore pile up across Detect calls until ClearAll runs. ImpSmellConstants supplies
 * the smell names stored in SmellName and a one-sentence definition for each name.
 */
using TelteRex.DesignSmellsNS;
using TelteRex.MetricsNS;
using TelteRex.Preferences;
using WellarexCodeCloneDetector;
using SourceModel;
using System;
using System.Collections.Generic;

namespace TelteRex.ImplSmellsNS
{
    /// <summary>
    /// One reported smell, located by namespace, class, file and method. Identifiers found on
    /// fields have an empty method name and an empty parameter string, because ReportLongIdentifier
    /// sets both to "".
    /// </summary>
    public class ImplSmellItem
    {
        public string SmellName { get; set; }
        public string NamespaceName { get; set; }
        public string ClassName { get; set; }
        public string FileName { get; set; }
        public string MethodName { get; set; }
        public string MethodParameterListStr { get; internal set; }
        public string Description { get; set; }
        public SmellStatus SmellStatus { get; set; }

        public bool IsProcessed;

        // The same smell with another status, so that each version's trend list keeps its own.
        internal ImplSmellItem CopyWithStatus(SmellStatus status)
        {
            // MemberwiseClone makes a shallow copy: every string and the IsProcessed flag carry
            // over. Only the copy gets the new status, so the source item keeps its own.
            ImplSmellItem copy = (ImplSmellItem)MemberwiseClone();
            copy.SmellStatus = status;
            return copy;
        }
    }

    /// <summary>
    /// Holds the project and the threshold settings for the whole run. Each detector writes its
    /// results into _implSmellsList instead of returning them.
    /// </summary>
    public class ImplSmells
    {
        private SM_Project _project;
        private SmellThresholdDTO _smellDto;

        /// <summary>
        /// Shared by all detectors and never reset by Detect itself. A second Detect without
        /// ClearAll adds every smell again.
        /// </summary>
        private List<ImplSmellItem> _implSmellsList = new List<ImplSmellItem>();

        public ImplSmells(SM_Project project, Metrics metrics, List<CloneSet> cloneSetList)
        {
            _project = project;

            MetricThresholds.getInstance().getStoredMetricThresholdObject();
            // Detect reads both the per-smell enable flags and the numeric thresholds from the
            // object fetched here. Changes to stored settings only reach this instance if they
            // change this same object.
            _smellDto = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
        }

        /// <summary>
        /// Items land in the list in detector order: all long-method items first, then
        /// complex-method items, and so on down to missing-default items. A detector whose flag is
        /// false adds nothing.
        /// </summary>
        internal void Detect()
        {
            if (_smellDto.LNG_MTH)
            {
                DetectLongMethod();
            }
            if (_smellDto.CMP_MTH)
            {
                DetectComplexMethod();
            }
            if (_smellDto.LNG_PL)
            {
                DetectLongParameterList();
            }
            if (_smellDto.LNG_ID)
            {
                DetectLongIdentifier();
            }
            if (_smellDto.LNG_STMT)
            {
                DetectLongStatement();
            }
            if (_smellDto.CMP_COND)
            {
                DetectComplexConditional();
            }
            if (_smellDto.VIR_CON)
            {
                DetectVirtualCallFromConstructor();
            }
            if (_smellDto.EPT_CTCH)
            {
                DetectEmptyCatchBlock();
            }
            if (_smellDto.MGC_NO)
            {
                DetectMagicNumber();
            }
            if (_smellDto.DUP_COD)
            {
                DetectDuplicateCode();
            }
            if (_smellDto.MIS_DEF)
            {
                DetectMissingDefault();
            }
        }

        /// <summary>
        /// Adds one item per string that GetSwitchWithoutDefault returns for a method. Each
        /// description embeds that switch statement's text, so a method with two such switches gets
        /// two items.
        /// </summary>
        private void DetectMissingDefault()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        List<string> switchList = m.GetSwitchWithoutDefault();
                        foreach (string switchStmt in switchList)
                        {
                            ImplSmellItem impl = new ImplSmellItem();
                            impl.SmellName = ImpSmellConstants.MIS_DEF;
                            impl.NamespaceName = ns.GetName();
                            impl.ClassName = type.GetName();
                            impl.MethodName = m.GetName();
                            impl.MethodParameterListStr = m.ParameterListStr;
                            impl.FileName = type.GetFilename();
                            impl.Description = "The following switch statement is missing a default case:\n" + switchStmt;
                            _implSmellsList.Add(impl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one item per clone set found inside a single method. Each method is checked on its
        /// own definition text only, so this step compares no code across methods.
        /// </summary>
        private void DetectDuplicateCode()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        List<CloneSet> cloneSetList = GetCodeClonesInMethod(m);
                        foreach (CloneSet cloneSet in cloneSetList)
                        {
                            ImplSmellItem impl = new ImplSmellItem();
                            impl.SmellName = ImpSmellConstants.DUP_CODE;
                            impl.NamespaceName = ns.GetName();
                            impl.ClassName = type.GetName();
                            impl.MethodName = m.GetName();
                            impl.MethodParameterListStr = m.ParameterListStr;
                            impl.FileName = type.GetFilename();
                            impl.Description = "The method contains a code clone-set at the following line numbers (starting from the method definition):\n" + GetCloneLineNoString(cloneSet);
                            _implSmellsList.Add(impl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a bracketed list of (start, end) pairs. For clones spanning 3–7 and 12–16 it
        /// returns "((3, 7), (12, 16))". Null clones are skipped, so a set with no non-null clones
        /// gives "()". The empty-string test decides whether a separator goes before the next pair.
        /// </summary>
        private string GetCloneLineNoString(CloneSet cloneSet)
        {
            string s = "";
            foreach (Clone clone in cloneSet.clonesets)
            {
                if (clone != null)
                {
                    if (!s.Equals(""))
                    {
                        s += ", ";
                    }
                    s += ("(" + clone.StartLineNumber + ", " + clone.EndLineNumber + ")");
                }
            }
            return ("(" + s + ")");
        }

        private List<CloneSet> GetCodeClonesInMethod(SM_Method method)
        {
            int count = 0;
            // A new detector is made for each method. Its threshold comes straight from the stored
            // settings, not from _smellDto.
            DesigniteCloneDetector dcloneDetector = new DesigniteCloneDetector(SmellThresholds.getInstance().getStoredSmellThresholdDTO().DUP_ABS_Threshold);
            string methodDefinition = method.GetDefinition();
            // With no definition text, setData is skipped. getClones is still called on a detector
            // that was given no data.
            if (methodDefinition != null)
            {
                // count is passed by reference, but its value is not used after this call.
                dcloneDetector.setData(method.GetClass(), methodDefinition, ref count);
            }
            return dcloneDetector.getClones();
        }

        private void DetectMagicNumber()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        // One item per statement the method reports as holding a magic number. The
                        // statement text goes into the description.
                        List<string> magicStmtList = m.GetMagicNumberStmtList();
                        foreach (string magicStmt in magicStmtList)
                        {
                            ImplSmellItem impl = new ImplSmellItem();
                            impl.SmellName = ImpSmellConstants.MAGIC_NO;
                            impl.NamespaceName = ns.GetName();
                            impl.ClassName = type.GetName();
                            impl.MethodName = m.GetName();
                            impl.MethodParameterListStr = m.ParameterListStr;
                            impl.FileName = type.GetFilename();
                            impl.Description = "The following statement contains a magic number:\n" + magicStmt;
                            _implSmellsList.Add(impl);
                        }
                    }
                }
            }
        }

        private void DetectEmptyCatchBlock()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        foreach (SM_CatchBlock cb in m.GetCatchBlockList())
                        {
                            // Only catch blocks with zero statements count. A method with two
                            // empty catch blocks yields two items with the same description.
                            if (cb.StatementCount == 0)
                            {
                                ImplSmellItem impl = new ImplSmellItem();
                                impl.SmellName = ImpSmellConstants.EMTY_CATCH;
                                impl.NamespaceName = ns.GetName();
                                impl.ClassName = type.GetName();
                                impl.MethodName = m.GetName();
                                impl.MethodParameterListStr = m.ParameterListStr;
                                impl.FileName = type.GetFilename();
                                impl.Description = "The method has an empty catch block.";
                                _implSmellsList.Add(impl);
                            }
                        }
                    }
                }
            }
        }

        private void DetectVirtualCallFromConstructor()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        // Only constructors are inspected. Each virtual method in the
                        // constructor's called-method list adds its own item, naming both methods.
                        if (m.IsConstructor())
                        {
                            foreach (SM_Method calledMethod in m.GetCalledMethodList())
                            {
                                if (calledMethod.IsVirtual())
                                {
                                    ImplSmellItem impl = new ImplSmellItem();
                                    impl.SmellName = ImpSmellConstants.VIRTUAL_CALL;
                                    impl.NamespaceName = ns.GetName();
                                    impl.ClassName = type.GetName();
                                    impl.MethodName = m.GetName();
                                    impl.MethodParameterListStr = m.ParameterListStr;
                                    impl.FileName = type.GetFilename();
                                    impl.Description = "The constructor \"" + m.GetName() + "\" calls a virtual method \"" + calledMethod.GetName() + "\".";
                                    _implSmellsList.Add(impl);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void DetectComplexConditional()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        List<SM_ConditionInfo> condList = m.GetConditionalInfoList();
                        foreach (SM_ConditionInfo cond in condList)
                        {
                            // The threshold is inclusive. With a threshold of 3, a condition whose
                            // Count is 3 is reported and one with Count 2 is not.
                            if (cond.Count >= _smellDto.CMP_COND_Threshold)
                            {
                                ImplSmellItem impl = new ImplSmellItem();
                                impl.SmellName = ImpSmellConstants.COMP_COND;
                                impl.NamespaceName = ns.GetName();
                                impl.ClassName = type.GetName();
                                impl.MethodName = m.GetName();
                                impl.MethodParameterListStr = m.ParameterListStr;
                                impl.FileName = type.GetFilename();
                                impl.Description = "The conditional expression \n\"" + cond.Condition + "\"\n is complex.";
                                _implSmellsList.Add(impl);
                            }
                        }
                    }
                }
            }
        }

        private void DetectLongStatement()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        List<string> stmtList = m.GetStatementList();
                        foreach (string stmt in stmtList)
                        {
                            // Length is measured after trimming, so surrounding whitespace does
                            // not count. "  x = a + b;  " measures 10. The description shows the
                            // untrimmed text next to that trimmed length.
                            if (stmt.Trim().Length >= _smellDto.LNG_STMT_Threshold)
                            {
                                ImplSmellItem impl = new ImplSmellItem();
                                impl.SmellName = ImpSmellConstants.LONG_STMT;
                                impl.NamespaceName = ns.GetName();
                                impl.ClassName = type.GetName();
                                impl.MethodName = m.GetName();
                                impl.MethodParameterListStr = m.ParameterListStr;
                                impl.FileName = type.GetFilename();
                                impl.Description = "The length of the statement \n\"" + stmt + "\" is " + stmt.Trim().Length + ".";
                                _implSmellsList.Add(impl);
                            }
                        }
                    }
                }
            }
        }

        private void DetectLongIdentifier()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        // Parameters and locals are checked per method. Fields are checked once
                        // per type after its methods, with a null method so their items carry no
                        // method name.
                        IEnumerable<string> ids = GetIdentifiers(m.GetParameterList(), m.GetLocalVars());
                        foreach (string id in ids)
                        {
                            // Inclusive test: an identifier exactly as long as LNG_ID_Threshold is
                            // reported.
                            if (id.Length >= _smellDto.LNG_ID_Threshold)
                            {
                                ReportLongIdentifier(ns, type, m, id);
                            }
                        }
                    }

                    IEnumerable<string> fieldIds = GetIdentifiers(type.GetFieldList());
                    foreach (string id in fieldIds)
                    {
                        if (id.Length >= _smellDto.LNG_ID_Threshold)
                        {
                            ReportLongIdentifier(ns, type, null, id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Field counterpart of the parameter/local overload. It returns field names in list order.
        /// </summary>
        private IEnumerable<string> GetIdentifiers(List<SM_Field> list)
        {
            List<string> idList = new List<string>();
            foreach (SM_Field field in list)
            {
                idList.Add(field.GetName());
            }
            return idList;
        }

        private void ReportLongIdentifier(SM_Namespace ns, SM_Type type, SM_Method method, string id)
        {
            ImplSmellItem impl = new ImplSmellItem();
            impl.SmellName = ImpSmellConstants.LONG_ID;
            impl.NamespaceName = ns.GetName();
            impl.ClassName = type.GetName();
            // A null method marks a field-level identifier. Both method columns become empty
            // strings rather than null.
            if (method == null)
            {
                impl.MethodName = "";
                impl.MethodParameterListStr = "";
            }
            else
            {
                impl.MethodName = method.GetName();
                impl.MethodParameterListStr = method.ParameterListStr;
            }

            impl.FileName = type.GetFilename();
            impl.Description = "The length of the parameter " + id + " is " + id.Length + ".";
            _implSmellsList.Add(impl);
        }

        /// <summary>
        /// Parameters come first, then locals. Repeated names are kept, so each occurrence is
        /// tested and reported on its own.
        /// </summary>
        private List<string> GetIdentifiers(List<SM_Parameter> parameters, List<SM_LocalVar> locals)
        {
            List<string> idList = new List<string>();
            foreach (SM_Parameter param in parameters)
            {
                idList.Add(param.GetName());
            }
            foreach (SM_LocalVar local in locals)
            {
                idList.Add(local.GetName());
            }
            return idList;
        }

        private void DetectLongParameterList()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        int pcount = m.GetParameterCount();
                        // Inclusive: with a threshold of 5, a five-parameter method is reported.
                        if (pcount >= _smellDto.LNG_PL_Threshold)
                        {
                            ImplSmellItem impl = new ImplSmellItem();
                            impl.SmellName = ImpSmellConstants.LONG_PARAM_LIST;
                            impl.NamespaceName = ns.GetName();
                            impl.ClassName = type.GetName();
                            impl.MethodName = m.GetName();
                            impl.MethodParameterListStr = m.ParameterListStr;
                            impl.FileName = type.GetFilename();
                            impl.Description = "The method has " + pcount + " parameters. Parameters: " + GetSingleList(m.GetParameterList());
                            _implSmellsList.Add(impl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins parameter names with ", ". For a, b, c it returns "a, b, c", and an empty list
        /// gives "". The first name is detected by the result still being empty.
        /// </summary>
        private string GetSingleList(List<SM_Parameter> list)
        {
            string s = "";
            foreach (SM_Parameter param in list)
            {
                if (s.Equals(""))
                {
                    s = param.GetName();
                }
                else
                {
                    s += ", " + param.GetName();
                }
            }
            return s;
        }

        private void DetectComplexMethod()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        // Uses the method's cyclomatic complexity as reported by GetCc. Reaching
                        // CMP_MTH_Threshold is enough to report it.
                        int cc = m.GetCc();
                        if (cc >= _smellDto.CMP_MTH_Threshold)
                        {
                            ImplSmellItem impl = new ImplSmellItem();
                            impl.SmellName = ImpSmellConstants.COMP_MTD;
                            impl.NamespaceName = ns.GetName();
                            impl.ClassName = type.GetName();
                            impl.MethodName = m.GetName();
                            impl.MethodParameterListStr = m.ParameterListStr;
                            impl.FileName = type.GetFilename();
                            impl.Description = "Cyclomatic complexity of the method is " + cc;
                            _implSmellsList.Add(impl);
                        }
                    }
                }
            }
        }

        private void DetectLongMethod()
        {
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    foreach (SM_Method m in type.GetMethodList())
                    {
                        // Uses the method's line count from GetLoc. A method with exactly
                        // LNG_MTH_Threshold lines is reported.
                        int loc = m.GetLoc();
                        if (loc >= _smellDto.LNG_MTH_Threshold)
                        {
                            ImplSmellItem impl = new ImplSmellItem();
                            impl.SmellName = ImpSmellConstants.LONG_MTD;
                            impl.NamespaceName = ns.GetName();
                            impl.ClassName = type.GetName();
                            impl.MethodName = m.GetName();
                            impl.MethodParameterListStr = m.ParameterListStr;
                            impl.FileName = type.GetFilename();
                            impl.Description = "The method has " + loc + " lines of code.";
                            _implSmellsList.Add(impl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. A later ClearAll also empties the list a caller
        /// already holds.
        /// </summary>
        internal List<ImplSmellItem> GetImplSmells()
        {
            return _implSmellsList;
        }

        /// <summary>
        /// Call before running Detect again on the same instance, or every smell appears twice.
        /// </summary>
        internal void ClearAll()
        {
            _implSmellsList.Clear();
        }
    }

    /// <summary>
    /// Each constant is a value stored in ImplSmellItem.SmellName, and GetSmellDefinition switches
    /// on these same strings.
    /// </summary>
    public static class ImpSmellConstants
    {
        public const string LONG_MTD = "Long Method";
        public const string COMP_MTD = "Complex Method";
        public const string LONG_PARAM_LIST = "Long Parameter List";
        public const string LONG_ID = "Long Identifier";
        public const string LONG_STMT = "Long Statement";
        public const string COMP_COND = "Complex Conditional";
        public const string VIRTUAL_CALL = "Virtual Method Call from Constructor";
        public const string EMTY_CATCH = "Empty Catch Block";
        public const string MAGIC_NO = "Magic Number";
        public const string DUP_CODE = "Duplicate Code";
        public const string MIS_DEF = "Missing Default";

        /// <summary>
        /// Maps a smell name to its one-sentence definition. Any name not listed, including null,
        /// gives "".
        /// </summary>
        public static string GetSmellDefinition(string smellName)
        {
            switch (smellName)
            {
                case LONG_MTD:
                    return "The smell arises when a method is long.";
                case COMP_MTD:
                    return "The smell arises when a method is complex (in terms of cyclomatic complexity).";
                case LONG_PARAM_LIST:
                    return "The smell arises when a method has a long list of parameters.";
                case LONG_ID:
                    return "The smell arises when an identifier is long.";
                case LONG_STMT:
                    return "The smell arises when a statement is long.";
                case COMP_COND:
                    return "The smell arises when a conditional expression is complex.";
                case VIRTUAL_CALL:
                    return "The smell arises when a constructor calls a virtual method.";
                case EMTY_CATCH:
                    return "The smell arises when a catch block is empty.";
                case MAGIC_NO:
                    return "The smell arises when a potentially unexplained literal is used in an expression.";
                case DUP_CODE:
                    return "The smell arises when a method has a code clone-set.";
                case MIS_DEF:
                    return "The smell arises when a switch statement does not contain a default case.";
                default:
                    return "";
            }
        }
    }
}
