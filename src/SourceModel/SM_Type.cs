/*
 * Models one type, merged from all of its partial declarations. AddDeclaration collects fields,
 * properties and methods from each declaration, while inheritance and usage relations are filled
 * only by Bind during project binding. Each relation is written on both ends at once: supertype
 * with subtype, and associated type with dependent type. Inheritance walks over the supertype
 * graph guard against cycles. List getters return copies.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace SourceModel
{
    public class SM_Type : SM_SourceCodeArtifact
    {
        private SM_Namespace _namespace;
        private SM_SourceFile _sourceFile;
        /// <summary>
        /// The first entry is the first declaration seen; it supplies the symbol, the definition
        /// text and the interface check.
        /// </summary>
        private List<TypeDeclarationSyntax> _declarations = new List<TypeDeclarationSyntax>();
        private List<SM_Field> _fieldList = new List<SM_Field>();
        private List<SM_Property> _propertyList = new List<SM_Property>();
        private List<SM_Method> _methodList = new List<SM_Method>();
        private List<SM_Type> _superTypeList = new List<SM_Type>();
        private List<SM_Type> _subTypeList = new List<SM_Type>();
        private List<SM_Type> _associatedTypeList = new List<SM_Type>();
        private List<SM_Type> _dependentTypeList = new List<SM_Type>();

        internal SM_Type(string name, SM_Namespace ns, SM_SourceFile sourceFile) : base(name)
        {
            _namespace = ns;
            _sourceFile = sourceFile;
        }

        internal void AddDeclaration(TypeDeclarationSyntax declaration)
        {
            _declarations.Add(declaration);
            bool isInterface = declaration is InterfaceDeclarationSyntax;
            foreach (MemberDeclarationSyntax member in declaration.Members)
            {
                if (member is FieldDeclarationSyntax field)
                {
                    Accessibility accessibility = SM_Method.GetAccessibility(field.Modifiers, isInterface);
                    // A const field counts as static, and either const or readonly counts as
                    // constant.
                    bool isStatic = field.Modifiers.Any(SyntaxKind.StaticKeyword) || field.Modifiers.Any(SyntaxKind.ConstKeyword);
                    bool isConstant = field.Modifiers.Any(SyntaxKind.ConstKeyword) || field.Modifiers.Any(SyntaxKind.ReadOnlyKeyword);
                    // Each declarator becomes its own field, so "int a, b;" adds two fields with
                    // the same flags.
                    foreach (VariableDeclaratorSyntax variable in field.Declaration.Variables)
                        _fieldList.Add(new SM_Field(variable.Identifier.Text, accessibility, isStatic, isConstant));
                }
                else if (member is PropertyDeclarationSyntax property)
                {
                    // Properties keep only their names.
                    _propertyList.Add(new SM_Property(property.Identifier.Text));
                }
                else if (member is MethodDeclarationSyntax || member is ConstructorDeclarationSyntax)
                {
                    // Only methods and constructors become SM_Method. Operators, destructors,
                    // indexers and events are not kept, and nested types are separate SM_Type
                    // objects.
                    _methodList.Add(new SM_Method((BaseMethodDeclarationSyntax)member, this, isInterface));
                }
            }
        }

        internal List<TypeDeclarationSyntax> GetDeclarations()
        {
            return _declarations;
        }

        public SM_Namespace GetNamespace()
        {
            return _namespace;
        }

        public string GetFilename()
        {
            return _sourceFile.GetFilePath();
        }

        public SM_SourceFile GetSourceFile()
        {
            return _sourceFile;
        }

        public string GetDefinition()
        {
            return _declarations[0].ToString();
        }

        public int GetLoc()
        {
            // Partial declarations are summed, e.g. parts of 20 and 15 lines give 35.
            return _declarations.Sum(d => SM_Method.CountLines(d));
        }

        public bool IsInterface()
        {
            return _declarations[0] is InterfaceDeclarationSyntax;
        }

        public List<SM_Field> GetFieldList()
        {
            return new List<SM_Field>(_fieldList);
        }

        public List<SM_Property> GetPropertyList()
        {
            return new List<SM_Property>(_propertyList);
        }

        public List<SM_Method> GetMethodList()
        {
            return new List<SM_Method>(_methodList);
        }

        public List<SM_Method> GetPublicMethods()
        {
            return _methodList.Where(m => m.GetAccessibility() == Accessibility.PUBLIC).ToList();
        }

        public List<SM_Method> GetPublicNonStaticMethods()
        {
            return _methodList.Where(m => m.GetAccessibility() == Accessibility.PUBLIC && !m.IsStatic()).ToList();
        }

        public List<SM_Type> GetSuperTypesList()
        {
            return new List<SM_Type>(_superTypeList);
        }

        public List<SM_Type> GetSubTypesList()
        {
            return new List<SM_Type>(_subTypeList);
        }

        public List<SM_Type> GetAncestors()
        {
            List<SM_Type> ancestors = new List<SM_Type>();
            Queue<SM_Type> queue = new Queue<SM_Type>(_superTypeList);
            while (queue.Count > 0)
            {
                SM_Type type = queue.Dequeue();
                // Skipping the type itself and types already listed ends the walk even when
                // supertypes form a cycle.
                if (type == this || ancestors.Contains(type))
                    continue;
                ancestors.Add(type);
                foreach (SM_Type super in type._superTypeList)
                    queue.Enqueue(super);
            }
            return ancestors;
        }

        public bool IsInSameHierarchy(SM_Type other)
        {
            List<SM_Type> ancestors = GetAncestors();
            List<SM_Type> otherAncestors = other.GetAncestors();
            // True when either type is an ancestor of the other or both share an ancestor; two
            // types with no analysed supertypes are not in one hierarchy.
            return ancestors.Contains(other) || otherAncestors.Contains(this) || ancestors.Intersect(otherAncestors).Any();
        }

        public int GetDit()
        {
            return GetDit(new HashSet<SM_Type>());
        }

        private int GetDit(HashSet<SM_Type> visited)
        {
            // A type already on the current path adds nothing, which stops cycles; removing it
            // afterwards lets another path through it count again.
            if (!visited.Add(this))
                return 0;
            int dit = 0;
            foreach (SM_Type super in _superTypeList)
                dit = System.Math.Max(dit, 1 + super.GetDit(visited));
            visited.Remove(this);
            return dit;
        }

        public int GetNc()
        {
            // Direct subtypes only, known after binding.
            return _subTypeList.Count;
        }

        public int GetWmc()
        {
            // E.g. two methods of complexity 1 and 3 give 4.
            return _methodList.Sum(m => m.GetCc());
        }

        public List<SM_Type> GetAssociatedTypeList()
        {
            return new List<SM_Type>(_associatedTypeList);
        }

        public List<SM_Type> GetDependentTypeList()
        {
            return new List<SM_Type>(_dependentTypeList);
        }

        // An IS-A relation shows in at least one method that overrides or implements a method of a supertype.
        public bool isTypeFollowIS_A()
        {
            List<SM_Method> inherited = GetAncestors().SelectMany(t => t._methodList).ToList();
            // A method matches by name and parameter count against every method of every ancestor,
            // interfaces included, so implementing an interface method counts; parameter types are
            // not compared.
            return _methodList.Any(m => m.IsMethodOverridden() ||
                inherited.Any(s => s.GetName() == m.GetName() && s.GetParameterCount() == m.GetParameterCount()));
        }

        internal void ResetBinding()
        {
            // Clearing all four lists lets a new binding start fresh instead of adding repeats of
            // earlier links.
            _superTypeList.Clear();
            _subTypeList.Clear();
            _associatedTypeList.Clear();
            _dependentTypeList.Clear();
        }

        internal void Bind(SM_Binder binder)
        {
            INamedTypeSymbol symbol = binder.GetDeclaredSymbol(_declarations[0]);
            if (symbol != null)
            {
                // BaseType is null for interfaces, and FindType returns null for null or
                // unregistered symbols. Interfaces holds only the directly listed interfaces.
                foreach (INamedTypeSymbol super in new[] { symbol.BaseType }.Concat(symbol.Interfaces))
                {
                    SM_Type superType = binder.FindType(super);
                    if (superType != null && superType != this && !_superTypeList.Contains(superType))
                    {
                        _superTypeList.Add(superType);
                        // The subtype link is written on the supertype here, keeping both ends in
                        // step.
                        superType._subTypeList.Add(this);
                    }
                }
            }

            foreach (TypeDeclarationSyntax declaration in _declarations)
            {
                // Used types are gathered from every partial declaration and merged without
                // repeats, leaving out the type itself.
                foreach (SM_Type used in binder.FindUsedTypes(declaration))
                {
                    if (used != this && !_associatedTypeList.Contains(used))
                    {
                        _associatedTypeList.Add(used);
                        used._dependentTypeList.Add(this);
                    }
                }
            }

            foreach (SM_Method method in _methodList)
                method.Bind(binder);
        }
    }
}
