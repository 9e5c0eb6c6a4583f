/*
 * Maps Roslyn symbols back to the model's SM_Type and SM_Method objects. It answers three
 * questions: which analysed types a declaration uses, which types a body tests at run time, and
 * which analysed methods a body calls. Register must run for every type before any lookup, because
 * each Find method returns only objects found in the two symbol maps. Semantic models are created
 * lazily, one per syntax tree, and reused for the binder's lifetime. Lookups that resolve to
 * symbols outside the registered set yield nothing, so types and methods from referenced libraries
 * never appear in the results.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace SourceModel
{
    // Resolves names in the source to the analysed types and methods, across every project of one SM_ProjectList.
    internal class SM_Binder
    {
        /// <summary>
        /// One compilation over the trees of all projects, so a name in one project can resolve to
        /// a type declared in another.
        /// </summary>
        private CSharpCompilation _compilation;
        /// <summary>
        /// Filled lazily by GetModel, one semantic model per syntax tree.
        /// </summary>
        private Dictionary<SyntaxTree, SemanticModel> _models = new Dictionary<SyntaxTree, SemanticModel>();
        /// <summary>
        /// Keyed with symbol equality, so a symbol obtained through any tree's semantic model finds
        /// the same entry.
        /// </summary>
        private Dictionary<ISymbol, SM_Type> _types = new Dictionary<ISymbol, SM_Type>(SymbolEqualityComparer.Default);
        private Dictionary<ISymbol, SM_Method> _methods = new Dictionary<ISymbol, SM_Method>(SymbolEqualityComparer.Default);

        internal SM_Binder(CSharpCompilation compilation)
        {
            _compilation = compilation;
        }

        private SemanticModel GetModel(SyntaxNode node)
        {
            if (!_models.TryGetValue(node.SyntaxTree, out SemanticModel model))
            {
                model = _compilation.GetSemanticModel(node.SyntaxTree);
                _models[node.SyntaxTree] = model;
            }
            return model;
        }

        internal void Register(SM_Type type)
        {
            // Only the first declaration is used, since all partial declarations of one type yield
            // the same symbol. A type registered before keeps its first entry, and its methods are
            // not registered again.
            INamedTypeSymbol symbol = GetDeclaredSymbol(type.GetDeclarations()[0]);
            if (symbol == null || _types.ContainsKey(symbol))
                return;
            _types[symbol] = type;
            foreach (SM_Method method in type.GetMethodList())
            {
                // Methods and constructors are keyed by their declared symbols, which
                // FindCalledMethods later looks up.
                ISymbol methodSymbol = GetModel(method.GetDeclaration()).GetDeclaredSymbol(method.GetDeclaration());
                if (methodSymbol != null)
                    _methods[methodSymbol] = method;
            }
        }

        internal INamedTypeSymbol GetDeclaredSymbol(TypeDeclarationSyntax declaration)
        {
            return GetModel(declaration).GetDeclaredSymbol(declaration);
        }

        internal SM_Type FindType(ITypeSymbol symbol)
        {
            if (symbol == null)
                return null;
            // OriginalDefinition turns a constructed generic such as Box<int> into the declared
            // Box<T>, which is the key Register stored.
            _types.TryGetValue(symbol.OriginalDefinition, out SM_Type type);
            return type;
        }

        private ISymbol GetSymbol(SyntaxNode node)
        {
            SymbolInfo info = GetModel(node).GetSymbolInfo(node);
            // When there is no single bound symbol, the first candidate is used, so an ambiguous
            // or partly resolved name can still match.
            return info.Symbol ?? info.CandidateSymbols.FirstOrDefault();
        }

        // Types named or whose members are used in the declaration; its base list and nested types left out.
        internal List<SM_Type> FindUsedTypes(TypeDeclarationSyntax declaration)
        {
            List<SM_Type> result = new List<SM_Type>();
            // The descend predicate stops at the base list and at nested type declarations, so
            // names inside them are not visited; attributes, member signatures and bodies are.
            IEnumerable<SimpleNameSyntax> names = declaration.DescendantNodes(n => n == declaration || !(n is BaseListSyntax || n is BaseTypeDeclarationSyntax))
                .OfType<SimpleNameSyntax>();
            foreach (SimpleNameSyntax name in names)
            {
                ISymbol symbol = GetSymbol(name);
                // A type name maps directly; a method, property, field or event maps to its
                // containing type, so a call Foo.Bar() records Foo. Locals, parameters and
                // namespaces map to nothing.
                SM_Type type = symbol is ITypeSymbol typeSymbol ? FindType(typeSymbol)
                    : symbol is IMethodSymbol || symbol is IPropertySymbol || symbol is IFieldSymbol || symbol is IEventSymbol ? FindType(symbol.ContainingType)
                    : null;
                // Duplicates are skipped, keeping the order of first use.
                if (type != null && !result.Contains(type))
                    result.Add(type);
            }
            return result;
        }

        // Types tested with is, as, typeof and type patterns.
        internal List<SM_Type> FindCheckedTypes(SyntaxNode body)
        {
            List<SM_Type> result = new List<SM_Type>();
            foreach (SyntaxNode node in body.DescendantNodes())
            {
                SyntaxNode typeNode = null;
                // For is and as the right operand is the type; an is with a pattern on the right
                // is a pattern node and is handled by the branches below.
                if (node is BinaryExpressionSyntax binary && (binary.IsKind(SyntaxKind.IsExpression) || binary.IsKind(SyntaxKind.AsExpression)))
                    typeNode = binary.Right;
                else if (node is TypeOfExpressionSyntax typeOf)
                    typeNode = typeOf.Type;
                else if (node is DeclarationPatternSyntax declarationPattern)
                    typeNode = declarationPattern.Type;
                else if (node is TypePatternSyntax typePattern)
                    typeNode = typePattern.Type;
                else if (node is RecursivePatternSyntax recursivePattern)
                    typeNode = recursivePattern.Type;
                else if (node is ConstantPatternSyntax constantPattern)
                    typeNode = constantPattern.Expression;
                SM_Type type = typeNode == null ? null : FindType(GetSymbol(typeNode) as ITypeSymbol);
                if (type != null && !result.Contains(type))
                    result.Add(type);
            }
            return result;
        }

        internal List<SM_Method> FindCalledMethods(SyntaxNode body)
        {
            List<SM_Method> result = new List<SM_Method>();
            foreach (InvocationExpressionSyntax invocation in body.DescendantNodes().OfType<InvocationExpressionSyntax>())
            {
                IMethodSymbol symbol = GetSymbol(invocation) as IMethodSymbol;
                // Invocations that resolve to no method are skipped.
                if (symbol == null)
                    continue;
                // ReducedFrom maps an extension call x.Ext() back to its static declaration, and
                // OriginalDefinition maps a generic instantiation to its definition, matching how
                // Register stored methods. Object creations are not invocations, so constructors
                // called with new are not found here.
                if (_methods.TryGetValue((symbol.ReducedFrom ?? symbol).OriginalDefinition, out SM_Method method) && !result.Contains(method))
                    result.Add(method);
            }
            return result;
        }
    }
}
