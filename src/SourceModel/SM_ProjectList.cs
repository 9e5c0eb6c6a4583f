/*
 * Owns a set of projects and binds them as one unit. Every project's syntax trees go into one
 * compilation, so types and methods resolve across project boundaries. Adding or removing a
 * project marks the list unbound, so the next second pass rebinds everything.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.Locator;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace SourceModel
{
    public class SM_ProjectList
    {
        private List<SM_Project> _projectList = new List<SM_Project>();
        /// <summary>
        /// Set by BindAllProjects and cleared whenever the project set changes.
        /// </summary>
        private bool _isBound;

        static SM_ProjectList()
        {
            // MSBuild's own assemblies come from the installed SDK; this must run before any Microsoft.Build type is loaded.
            if (!MSBuildLocator.IsRegistered)
                MSBuildLocator.RegisterDefaults();
        }

        public bool IsDenseStructureComputed { get; set; }

        public SM_Project CreateProject(string csprojPath)
        {
            SM_Project project = new SM_Project(csprojPath, this);
            _projectList.Add(project);
            _isBound = false;
            return project;
        }

        public void RemoveProject(SM_Project project)
        {
            _projectList.Remove(project);
            _isBound = false;
        }

        public List<SM_Project> GetAllProjectList()
        {
            return new List<SM_Project>(_projectList);
        }

        // Binds supertypes, used types, called methods and checked types across every project of the list, once.
        internal void BindAllProjects()
        {
            if (_isBound)
                return;
            _isBound = true;

            List<SM_Type> allTypes = _projectList.SelectMany(p => p.GetAllNamespaces()).SelectMany(ns => ns.GetAllTypes()).ToList();
            // Only the core library is referenced; the binder ignores every symbol that is not
            // registered, so only names resolving to analysed code matter.
            CSharpCompilation compilation = CSharpCompilation.Create("Wellarex.Analysis",
                _projectList.SelectMany(p => p.GetSyntaxTrees()),
                new[] { MetadataReference.CreateFromFile(typeof(object).Assembly.Location) });

            SM_Binder binder = new SM_Binder(compilation);
            foreach (SM_Type type in allTypes)
                binder.Register(type);
            // All relations are cleared before any type binds, because Bind also writes into other
            // types' subtype and dependent lists. Clearing inside the bind loop would erase
            // entries that earlier types had added.
            foreach (SM_Type type in allTypes)
                type.ResetBinding();
            foreach (SM_Type type in allTypes)
                type.Bind(binder);
        }
    }
}
