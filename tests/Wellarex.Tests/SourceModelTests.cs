/*
 * Loads the Core and Legacy sample projects once into one SM_ProjectList and offers path and
 * lookup helpers to the other test classes. Its own tests cover load failures, namespaces from
 * both project styles, cross-project inheritance, overrides and constructors. Every project
 * finishes its first pass before any second pass runs, so Legacy's references to Core types can be
 * bound.
 */
using System;
using System.IO;
using System.Linq;
using SourceModel;
using Xunit;

namespace Wellarex.Tests
{
    public class SourceModelTests
    {
        internal static string Sample(string relativePath)
        {
            // Samples are resolved under the test output folder, so they have to be copied there
            // when the tests are built.
            return Path.Combine(AppContext.BaseDirectory, "Samples", relativePath);
        }

        // Core (SDK-style) and Legacy (old-style, with a subfolder), loaded into one list and bound together.
        internal static readonly Lazy<SM_ProjectList> CoreAndLegacy = new Lazy<SM_ProjectList>(() =>
        {
            SM_ProjectList list = new SM_ProjectList();
            foreach (string path in new[] { "Core/Core.csproj", "Legacy/Legacy.csproj" })
            {
                SM_Project project = list.CreateProject(Sample(path));
                // A failed load throws inside the Lazy factory, and the Lazy then rethrows that
                // same failure to every test that uses it.
                Assert.True(project.LoadProject(), project.GetErrorMessage());
                project.GenerateSourceModel();
            }
            // The second pass runs only after both first passes, so that Ring's base class Circle
            // already exists.
            foreach (SM_Project project in list.GetAllProjectList())
                project.GenerateSourceModelSecondPass();
            return list;
        });

        internal static SM_Type Type(string name)
        {
            // Single throws when a name matches no type or more than one type across both
            // projects, so sample type names must be unique.
            return CoreAndLegacy.Value.GetAllProjectList().SelectMany(p => p.GetAllNamespaces()).SelectMany(ns => ns.GetAllTypes()).Single(t => t.GetName() == name);
        }

        internal static SM_Method Method(string typeName, string methodName)
        {
            // Constructors are found by their class name, as with Circle, and overloaded names
            // would make Single throw.
            return Type(typeName).GetMethodList().Single(m => m.GetName() == methodName);
        }

        [Fact]
        public void ProjectImportingMissingFileFailsWithMSBuildKeyword()
        {
            SM_Project project = new SM_ProjectList().CreateProject(Sample("Broken/Broken.csproj"));
            Assert.False(project.LoadProject());
            Assert.Equal("Exception_InvalidProject", project.GetExceptionType());
            // The sample project imports a file that does not exist.
            Assert.Equal("MSBuild.ImportedProjectNotFound", project.GetErrorHelpKeyword());
        }

        [Fact]
        public void MissingProjectFileFailsAsInvalidProject()
        {
            SM_Project project = new SM_ProjectList().CreateProject(Sample("Nowhere/Nothing.csproj"));
            Assert.False(project.LoadProject());
            Assert.Equal("Exception_InvalidProject", project.GetExceptionType());
            // The message names the project file that could not be found.
            Assert.Contains("Nothing.csproj", project.GetErrorMessage());
        }

        [Fact]
        public void CompileItemsOfBothStylesBecomeNamespacesAndTypes()
        {
            SM_Project core = CoreAndLegacy.Value.GetAllProjectList()[0];
            SM_Project legacy = CoreAndLegacy.Value.GetAllProjectList()[1];
            Assert.Equal(new[] { "Core.Logic", "Core.Parts", "Core.Shapes" }, core.GetAllNamespaces().Select(ns => ns.GetName()).OrderBy(n => n));
            Assert.Equal(new[] { "Legacy", "Legacy.Sub" }, legacy.GetAllNamespaces().Select(ns => ns.GetName()).OrderBy(n => n));
            // Legacy.Sub comes from the Legacy project's subfolder.
            Assert.Equal("Square", legacy.GetAllNamespaces().Single(ns => ns.GetName() == "Legacy.Sub").GetAllTypes().Single().GetName());
        }

        [Fact]
        public void InheritanceIsBoundAcrossProjects()
        {
            SM_Type ring = Type("Ring");
            Assert.Equal(new[] { "Circle" }, ring.GetSuperTypesList().Select(t => t.GetName()));
            // Ancestors are listed nearest first.
            Assert.Equal(new[] { "Circle", "Shape" }, ring.GetAncestors().Select(t => t.GetName()));
            // The depth of inheritance is 2 because of the chain Ring, Circle, Shape.
            Assert.Equal(2, ring.GetDit());
            // Shape's direct children are Circle and Square, and Ring is only a grandchild.
            Assert.Equal(2, Type("Shape").GetNc());
            // Ring and Square meet at Shape.
            Assert.True(ring.IsInSameHierarchy(Type("Square")));
            Assert.False(ring.IsInSameHierarchy(Type("Calculator")));
        }

        [Fact]
        public void OverridesAndConstructorsAreRecognised()
        {
            SM_Method ctor = Method("Circle", "Circle");
            Assert.True(ctor.IsConstructor());
            // A constructor is not counted as overriding anything.
            Assert.False(ctor.IsMethodOverridden());
            Assert.True(Method("Circle", "Area").IsMethodOverridden());
            Assert.True(Method("Shape", "Describe").IsVirtual());
        }
    }
}
