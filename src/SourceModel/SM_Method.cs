/*
 * Models one method or constructor from its syntax. The constructor takes name, accessibility,
 * parameters, locals and cyclomatic complexity once; lines, statements, conditions, catch blocks,
 * switches without default, numeric literals and accessed fields are recomputed from the syntax on
 * each call. Checked types and called methods need semantic information and stay empty until Bind
 * fills them from an SM_Binder, which SM_Type.Bind does during project binding. Every list getter
 * returns a new list. Most results include code in nested lambdas and local functions, because
 * they walk all descendants of the declaration.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace SourceModel
{
    public class SM_Method : SM_SourceCodeArtifact
    {
        /// <summary>
        /// Kept for the method's lifetime; the syntax-based getters read it again on every call.
        /// </summary>
        private BaseMethodDeclarationSyntax _declaration;
        private SM_Type _class;
        private Accessibility _accessibility;
        private List<SM_Parameter> _parameterList;
        private List<SM_LocalVar> _localVarList;
        private int _cc;
        private List<SM_Type> _checkedTypeList = new List<SM_Type>();
        private List<SM_Method> _calledMethodList = new List<SM_Method>();

        internal SM_Method(BaseMethodDeclarationSyntax declaration, SM_Type type, bool isInInterface)
            : base(declaration is ConstructorDeclarationSyntax ctor ? ctor.Identifier.Text : ((MethodDeclarationSyntax)declaration).Identifier.Text)
        {
            _declaration = declaration;
            _class = type;
            _accessibility = GetAccessibility(declaration.Modifiers, isInInterface);
            // The parameter list as written, parentheses included, e.g. "(int a, string b =
            // null)".
            ParameterListStr = declaration.ParameterList.ToString();
            _parameterList = declaration.ParameterList.Parameters.Select(p => new SM_Parameter(p.Identifier.Text)).ToList();
            // Locals are the names of variable declarators anywhere in the declaration, including
            // for and using declarations, plus foreach loop variables. Names introduced by
            // patterns, out arguments or deconstructing foreach are not collected.
            _localVarList = declaration.DescendantNodes().OfType<VariableDeclaratorSyntax>().Select(v => v.Identifier.Text)
                .Concat(declaration.DescendantNodes().OfType<ForEachStatementSyntax>().Select(f => f.Identifier.Text))
                .Select(name => new SM_LocalVar(name)).ToList();
            // Complexity is 1 plus every decision point. For example, one if whose condition is a
            // && b plus one ?? gives 1 + 1 + 1 + 1 = 4. Decision points inside nested lambdas and
            // local functions count toward this method.
            _cc = 1 + declaration.DescendantNodesAndSelf().Count(IsDecisionPoint);
        }

        private static bool IsDecisionPoint(SyntaxNode node)
        {
            switch (node.Kind())
            {
                case SyntaxKind.IfStatement:
                case SyntaxKind.WhileStatement:
                case SyntaxKind.DoStatement:
                case SyntaxKind.ForStatement:
                case SyntaxKind.ForEachStatement:
                case SyntaxKind.ForEachVariableStatement:
                case SyntaxKind.CaseSwitchLabel:
                case SyntaxKind.CasePatternSwitchLabel:
                case SyntaxKind.CatchClause:
                case SyntaxKind.LogicalAndExpression:
                case SyntaxKind.LogicalOrExpression:
                case SyntaxKind.ConditionalExpression:
                case SyntaxKind.CoalesceExpression:
                    return true;
                default:
                    return false;
            }
        }

        internal static Accessibility GetAccessibility(SyntaxTokenList modifiers, bool isInInterface)
        {
            bool isPrivate = modifiers.Any(SyntaxKind.PrivateKeyword);
            bool isProtected = modifiers.Any(SyntaxKind.ProtectedKeyword);
            bool isInternal = modifiers.Any(SyntaxKind.InternalKeyword);
            // Public wins over anything else; protected combined with internal or private is
            // checked before plain protected.
            if (modifiers.Any(SyntaxKind.PublicKeyword))
                return Accessibility.PUBLIC;
            if (isProtected && isInternal)
                return Accessibility.PROTECTED_INTERNAL;
            if (isProtected && isPrivate)
                return Accessibility.PRIVATE_PROTECTED;
            if (isProtected)
                return Accessibility.PROTECTED;
            if (isInternal)
                return Accessibility.INTERNAL;
            if (isPrivate)
                return Accessibility.PRIVATE;
            // No modifier means public inside an interface and private elsewhere.
            return isInInterface ? Accessibility.PUBLIC : Accessibility.PRIVATE;
        }

        internal static int CountLines(SyntaxNode node)
        {
            FileLinePositionSpan span = node.GetLocation().GetLineSpan();
            return span.EndLinePosition.Line - span.StartLinePosition.Line + 1;
        }

        // The text of a statement up to its first nested statement, e.g. "if (x > 2)" for a whole if statement.
        private static string GetStatementHead(SyntaxNode statement)
        {
            // The first nested statement or switch section in document order marks where the head
            // ends; a statement with neither is returned whole.
            SyntaxNode inner = statement.DescendantNodes().FirstOrDefault(n => n is StatementSyntax || n is SwitchSectionSyntax);
            if (inner == null)
                return statement.ToString();
            // For "if (x > 2) { ... }" the nested block starts at the brace, leaving "if (x > 2)".
            // For a switch, the first section comes after the opening brace, which TrimEnd('{')
            // removes.
            return statement.SyntaxTree.GetText().ToString(TextSpan.FromBounds(statement.SpanStart, inner.SpanStart)).Trim().TrimEnd('{').Trim();
        }

        public SM_Type GetClass()
        {
            return _class;
        }

        public Accessibility GetAccessibility()
        {
            return _accessibility;
        }

        public string ParameterListStr { get; set; }

        public List<SM_Parameter> GetParameterList()
        {
            return new List<SM_Parameter>(_parameterList);
        }

        public int GetParameterCount()
        {
            return _parameterList.Count;
        }

        public List<SM_LocalVar> GetLocalVars()
        {
            return new List<SM_LocalVar>(_localVarList);
        }

        public int GetLoc()
        {
            // Measured on demand from the declaration's span, so attributes and the signature are
            // included.
            return CountLines(_declaration);
        }

        public int GetCc()
        {
            return _cc;
        }

        public string GetDefinition()
        {
            return _declaration.ToString();
        }

        // Statements that hold no other statement: blocks, loops and branches are represented by what they contain.
        public List<string> GetStatementList()
        {
            // An if with a block is left out because the block is its child statement; the block
            // is left out by type, and its inner statements appear instead. For "if (x) return;"
            // only "return;" is listed.
            return _declaration.DescendantNodes().OfType<StatementSyntax>()
                .Where(s => !(s is BlockSyntax) && !s.ChildNodes().Any(c => c is StatementSyntax || c is SwitchSectionSyntax))
                .Select(s => s.ToString()).ToList();
        }

        public List<SM_ConditionInfo> GetConditionalInfoList()
        {
            List<ExpressionSyntax> conditions = new List<ExpressionSyntax>();
            // Conditions come only from if, while, do, for and ?:. A for with no condition is
            // skipped, and switches add nothing here.
            foreach (SyntaxNode node in _declaration.DescendantNodes())
            {
                if (node is IfStatementSyntax ifStmt) conditions.Add(ifStmt.Condition);
                else if (node is WhileStatementSyntax whileStmt) conditions.Add(whileStmt.Condition);
                else if (node is DoStatementSyntax doStmt) conditions.Add(doStmt.Condition);
                else if (node is ForStatementSyntax forStmt && forStmt.Condition != null) conditions.Add(forStmt.Condition);
                else if (node is ConditionalExpressionSyntax conditional) conditions.Add(conditional.Condition);
            }
            // Count is 1 plus the && and || nodes in the condition: "a && b || c" has two such
            // nodes and gives 3.
            return conditions.Select(c => new SM_ConditionInfo(c.ToString(),
                1 + c.DescendantNodesAndSelf().Count(n => n.IsKind(SyntaxKind.LogicalAndExpression) || n.IsKind(SyntaxKind.LogicalOrExpression)))).ToList();
        }

        public List<SM_CatchBlock> GetCatchBlockList()
        {
            // One entry per catch clause in document order, catches of nested try statements
            // included; an empty catch gives 0.
            return _declaration.DescendantNodes().OfType<CatchClauseSyntax>().Select(c => new SM_CatchBlock(c.Block.Statements.Count)).ToList();
        }

        public List<string> GetSwitchWithoutDefault()
        {
            // Only switch statements are examined, since switch expressions are a different node
            // type. Each entry is the head text, e.g. "switch (kind)".
            return _declaration.DescendantNodes().OfType<SwitchStatementSyntax>()
                .Where(s => !s.Sections.SelectMany(section => section.Labels).Any(l => l is DefaultSwitchLabelSyntax))
                .Select(s => GetStatementHead(s)).ToList();
        }

        // Statements with a numeric literal other than 0 and 1 (-1 is the literal 1), constant declarations left out.
        public List<string> GetMagicNumberStmtList()
        {
            List<string> result = new List<string>();
            foreach (LiteralExpressionSyntax literal in _declaration.DescendantNodes().OfType<LiteralExpressionSyntax>())
            {
                if (!literal.IsKind(SyntaxKind.NumericLiteralExpression))
                    continue;
                // Token.Value is the number in its own type (int, long, double and so on).
                // Converting to double lets 0, 0L and 0.0 all be skipped.
                double value = System.Convert.ToDouble(literal.Token.Value);
                if (value == 0 || value == 1)
                    continue;
                // The nearest enclosing statement is reported, so a literal in a nested statement
                // reports that inner statement. A literal with no enclosing statement, as in an
                // expression body or a default parameter value, is skipped.
                StatementSyntax statement = literal.FirstAncestorOrSelf<StatementSyntax>();
                if (statement == null || (statement is LocalDeclarationStatementSyntax local && local.IsConst))
                    continue;
                // E.g. a literal in "if (retries > 3) { ... }" reports "if (retries > 3)", and
                // each head is listed once however many literals it holds.
                string text = GetStatementHead(statement);
                if (!result.Contains(text))
                    result.Add(text);
            }
            return result;
        }

        // The fields of its class that the method names.
        public List<SM_Field> GetAccessedFieldList()
        {
            // Matching is by spelling only: every simple name in the declaration is collected, and
            // any identifier with a field's name makes that field count.
            HashSet<string> names = new HashSet<string>(_declaration.DescendantNodes().OfType<IdentifierNameSyntax>().Select(n => n.Identifier.Text));
            // Only fields of the owning type are considered, gathered across all its partial
            // declarations.
            return _class.GetFieldList().Where(f => names.Contains(f.GetName())).ToList();
        }

        public List<SM_Type> GetCheckedTypeList()
        {
            return new List<SM_Type>(_checkedTypeList);
        }

        public List<SM_Method> GetCalledMethodList()
        {
            return new List<SM_Method>(_calledMethodList);
        }

        public bool IsConstructor()
        {
            return _declaration is ConstructorDeclarationSyntax;
        }

        public bool IsStatic()
        {
            return _declaration.Modifiers.Any(SyntaxKind.StaticKeyword);
        }

        public bool IsVirtual()
        {
            SyntaxTokenList modifiers = _declaration.Modifiers;
            // An override stays overridable unless it is also sealed; abstract methods count as
            // virtual.
            return modifiers.Any(SyntaxKind.VirtualKeyword) || modifiers.Any(SyntaxKind.AbstractKeyword)
                || (modifiers.Any(SyntaxKind.OverrideKeyword) && !modifiers.Any(SyntaxKind.SealedKeyword));
        }

        public bool IsMethodOverridden()
        {
            return _declaration.Modifiers.Any(SyntaxKind.OverrideKeyword);
        }

        // An override whose body is empty or only throws.
        public bool IsMethodRefusingBequest()
        {
            if (!IsMethodOverridden())
                return false;
            // An expression-bodied override qualifies only when its expression is a throw, e.g. =>
            // throw new NotSupportedException().
            if (_declaration.ExpressionBody != null)
                return _declaration.ExpressionBody.Expression is ThrowExpressionSyntax;
            // An override without any body, such as an abstract override, does not qualify.
            if (_declaration.Body == null)
                return false;
            SyntaxList<StatementSyntax> statements = _declaration.Body.Statements;
            // A block body qualifies when it is empty or its single statement is a throw.
            return statements.Count == 0 || (statements.Count == 1 && statements[0] is ThrowStatementSyntax);
        }

        internal BaseMethodDeclarationSyntax GetDeclaration()
        {
            return _declaration;
        }

        internal void Bind(SM_Binder binder)
        {
            // Both lists are replaced, not appended to, so binding again does not pile up entries.
            _checkedTypeList = binder.FindCheckedTypes(_declaration);
            _calledMethodList = binder.FindCalledMethods(_declaration);
        }
    }
}
