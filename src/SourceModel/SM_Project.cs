/*
 * Turns one MSBuild project file into model namespaces and types. LoadProject evaluates the file,
 * GenerateSourceModel parses every compiled C# file and sorts its type declarations, and
 * GenerateSourceModelSecondPass asks the owning SM_ProjectList to bind all projects together.
 * Binding uses the syntax trees kept here, so every project of the list should be generated before
 * the second pass and unloaded only after it. Load failures are recorded as an exception type,
 * help keyword and message rather than thrown. Progress goes through an optional BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Exceptions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace SourceModel
{
    public class SM_Project
    {
        private string _csprojPath;
        private SM_ProjectList _projectList;
        private ProjectCollection _projectCollection;
        private Project _msbuildProject;
        private BackgroundWorker _worker;
        private string _exceptionType = "";
        private string _errorHelpKeyword = "";
        private string _errorMessage = "";
        private List<SyntaxTree> _syntaxTrees = new List<SyntaxTree>();
        private Dictionary<string, SM_Namespace> _namespaces = new Dictionary<string, SM_Namespace>();
        private int _fileLoc;

        internal SM_Project(string csprojPath, SM_ProjectList projectList)
        {
            // Backslashes in the path are turned into the platform's separator, so Windows-style
            // paths also work elsewhere.
            _csprojPath = csprojPath.Replace('\\', Path.DirectorySeparatorChar);
            _projectList = projectList;
            // The file name without extension, e.g. "App" for App.csproj.
            Name = Path.GetFileNameWithoutExtension(_csprojPath);
        }

        public string Name { get; private set; }

        public bool IsReferencedProject { get; set; }

        public bool LoadProject()
        {
            try
            {
                _projectCollection = new ProjectCollection();
                _msbuildProject = _projectCollection.LoadProject(_csprojPath);
                return true;
            }
            catch (InvalidProjectFileException ex)
            {
                _exceptionType = "Exception_InvalidProject";
                // A null help keyword is stored as an empty string.
                _errorHelpKeyword = ex.HelpKeyword ?? "";
                _errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                // Any other failure is recorded under its type name, e.g. "Exception_IOException",
                // with no help keyword.
                _exceptionType = "Exception_" + ex.GetType().Name;
                _errorMessage = ex.Message;
            }
            // Reached only after a failure; GenerateSourceModel needs the project that a true
            // result leaves loaded.
            return false;
        }

        public string GetExceptionType()
        {
            return _exceptionType;
        }

        public string GetErrorHelpKeyword()
        {
            return _errorHelpKeyword;
        }

        public string GetErrorMessage()
        {
            return _errorMessage;
        }

        public void SetBackgroundWorker(BackgroundWorker worker)
        {
            _worker = worker;
        }

        public void GenerateSourceModel()
        {
            string projectDir = Path.GetDirectoryName(Path.GetFullPath(_csprojPath));
            // Compile items are the evaluated Include values resolved against the project's
            // folder; only existing .cs files are kept, each full path once.
            List<string> files = _msbuildProject.GetItems("Compile")
                .Select(item => Path.GetFullPath(Path.Combine(projectDir, item.EvaluatedInclude.Replace('\\', Path.DirectorySeparatorChar))))
                .Where(file => file.EndsWith(".cs") && File.Exists(file))
                .Distinct().ToList();

            Dictionary<string, SM_Type> typesByKey = new Dictionary<string, SM_Type>();
            for (int i = 0; i < files.Count; i++)
            {
                string text = File.ReadAllText(files[i]);
                // The path is stored with the tree so locations and line spans refer to the file.
                SyntaxTree tree = CSharpSyntaxTree.ParseText(text, path: files[i]);
                _syntaxTrees.Add(tree);
                // Counts every text line, blank and comment lines included, summed over all files.
                _fileLoc += tree.GetText().Lines.Count;
                SM_SourceFile sourceFile = new SM_SourceFile(files[i]);

                foreach (TypeDeclarationSyntax declaration in tree.GetRoot().DescendantNodes().OfType<TypeDeclarationSyntax>())
                {
                    string nsName = GetNamespaceName(declaration);
                    // The key joins the namespace with the chain of enclosing types and their
                    // generic arity, e.g. "A.B|Outer`1.Inner`0". Foo and Foo<T> therefore stay
                    // apart, while partial declarations of one type in several files share one
                    // SM_Type.
                    string key = nsName + "|" + string.Join(".", declaration.AncestorsAndSelf().OfType<TypeDeclarationSyntax>()
                        .Select(t => t.Identifier.Text + "`" + t.Arity).Reverse());
                    if (!typesByKey.TryGetValue(key, out SM_Type type))
                    {
                        if (!_namespaces.TryGetValue(nsName, out SM_Namespace ns))
                        {
                            ns = new SM_Namespace(nsName, this);
                            _namespaces[nsName] = ns;
                        }
                        // The type keeps the source file of its first declaration.
                        type = new SM_Type(declaration.Identifier.Text, ns, sourceFile);
                        ns.AddType(type);
                        typesByKey[key] = type;
                    }
                    // Every declaration, the first included, contributes its members to the type.
                    type.AddDeclaration(declaration);
                }

                if (_worker != null && _worker.WorkerReportsProgress)
                    _worker.ReportProgress((i + 1) * 100 / files.Count);
            }
        }

        private static string GetNamespaceName(SyntaxNode node)
        {
            // Nested namespace declarations are joined outermost first: namespace A { namespace
            // B.C { } } gives "A.B.C". File-scoped namespaces share the same base class and are
            // included.
            List<string> parts = node.Ancestors().OfType<BaseNamespaceDeclarationSyntax>().Select(ns => ns.Name.ToString()).Reverse().ToList();
            return parts.Count == 0 ? "<global>" : string.Join(".", parts);
        }

        public void GenerateSourceModelSecondPass()
        {
            // Binds every project of the list, not only this one, and does nothing if the list is
            // already bound.
            _projectList.BindAllProjects();
        }

        public void UnloadProject()
        {
            if (_projectCollection != null)
            {
                _projectCollection.UnloadAllProjects();
                _projectCollection.Dispose();
                _projectCollection = null;
            }
            _msbuildProject = null;
            // The trees are dropped here, so a later binding would not see this project's code.
            _syntaxTrees.Clear();
        }

        public List<SM_Namespace> GetAllNamespaces()
        {
            return _namespaces.Values.ToList();
        }

        public int GetFileLoc()
        {
            return _fileLoc;
        }

        public SM_ProjectList GetProjectList()
        {
            return _projectList;
        }

        internal List<SyntaxTree> GetSyntaxTrees()
        {
            return _syntaxTrees;
        }
    }
}
