/*
 * Holds the simple model elements that types and methods keep: accessibility levels, a source file
 * record, fields with their flags, named properties, parameters and local variables, and
 * per-condition and per-catch-block measurements. Constructors set the values and getters read
 * them back unchanged. The only state that changes later is the source file's clone-analysis flag,
 * which can be set but not cleared.
 */
namespace SourceModel
{
    public enum Accessibility
    {
        PUBLIC, PROTECTED_INTERNAL, PROTECTED, INTERNAL, PRIVATE_PROTECTED, PRIVATE
    }

    public class SM_SourceFile
    {
        private string _filePath;
        private bool _isFileProcessedForCloneAnalysis;

        internal SM_SourceFile(string filePath)
        {
            _filePath = filePath;
        }

        public string GetFilePath()
        {
            return _filePath;
        }

        public bool IsFileProcessedForCloneAnalysis()
        {
            return _isFileProcessedForCloneAnalysis;
        }

        /// <summary>
        /// One-way: nothing resets the flag to false.
        /// </summary>
        public void SetIsFileProcessedForCloneAnalysis()
        {
            _isFileProcessedForCloneAnalysis = true;
        }
    }

    public class SM_Field : SM_SourceCodeArtifact
    {
        private Accessibility _accessibility;
        /// <summary>
        /// True for const fields as well as static ones, as SM_Type.AddDeclaration computes it.
        /// </summary>
        private bool _isStatic;
        private bool _isConstant;

        internal SM_Field(string name, Accessibility accessibility, bool isStatic, bool isConstant) : base(name)
        {
            _accessibility = accessibility;
            _isStatic = isStatic;
            _isConstant = isConstant;
        }

        public Accessibility GetAccessibility()
        {
            return _accessibility;
        }

        public bool IsStatic()
        {
            return _isStatic;
        }

        // const or readonly
        public bool IsConstant()
        {
            return _isConstant;
        }
    }

    public class SM_Property : SM_SourceCodeArtifact
    {
        internal SM_Property(string name) : base(name)
        {
        }
    }

    public class SM_Parameter : SM_SourceCodeArtifact
    {
        internal SM_Parameter(string name) : base(name)
        {
        }
    }

    public class SM_LocalVar : SM_SourceCodeArtifact
    {
        internal SM_LocalVar(string name) : base(name)
        {
        }
    }

    public class SM_ConditionInfo
    {
        internal SM_ConditionInfo(string condition, int count)
        {
            Condition = condition;
            Count = count;
        }

        /// <summary>
        /// The condition's source text as written, e.g. "a &gt; 0 &amp;&amp; b", whose Count is 2.
        /// </summary>
        public string Condition { get; private set; }

        // the number of sub-conditions joined by && or ||
        public int Count { get; private set; }
    }

    public class SM_CatchBlock
    {
        internal SM_CatchBlock(int statementCount)
        {
            StatementCount = statementCount;
        }

        /// <summary>
        /// Only direct statements of the catch block count: catch { Log(); if (x) throw; } gives 2,
        /// whatever the if contains.
        /// </summary>
        public int StatementCount { get; private set; }
    }
}
