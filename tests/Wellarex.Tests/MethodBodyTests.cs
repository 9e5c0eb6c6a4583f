/*
 * Checks the method- and type-level metrics the source model builds for the Core and Legacy
 * samples that SourceModelTests loads once. These cover complexity, conditions, empty catches,
 * switches without default, magic numbers, checked types, calls, dependencies, namespace
 * instability and cohesion, and refused bequest. Types and methods are looked up by simple name,
 * so every expected value is traced from the sample sources.
 */
using System.Linq;
using SourceModel;
using Xunit;
using static Wellarex.Tests.SourceModelTests;

namespace Wellarex.Tests
{
    public class MethodBodyTests
    {
        [Fact]
        public void CyclomaticComplexityCountsEveryKindOfBranch()
        {
            // if, &&, ||, for, foreach, while, do, two cases, catch, ?? and ?:
            Assert.Equal(13, Method("Calculator", "Evaluate").GetCc());
            // Square has no branch, so only the base value 1 remains.
            Assert.Equal(1, Method("Calculator", "Square").GetCc());
            // The sum is Classify 3 (base plus two ifs), Evaluate 13 and Square 1.
            Assert.Equal(3 + 13 + 1, Type("Calculator").GetWmc());
        }

        [Fact]
        public void ConditionsCountTheirSubConditions()
        {
            var conditions = Method("Calculator", "Evaluate").GetConditionalInfoList();
            Assert.Equal("values.Length > 0 && text != null || total < -1", conditions[0].Condition);
            // The count 3 comes from the three comparisons joined by && and ||.
            Assert.Equal(3, conditions[0].Count);
            Assert.All(conditions.Skip(1), c => Assert.Equal(1, c.Count));
        }

        [Fact]
        public void EmptyCatchAndSwitchWithoutDefaultAreFound()
        {
            SM_Method evaluate = Method("Calculator", "Evaluate");
            // The only catch block is the empty one around the ?? assignment.
            Assert.Equal(0, evaluate.GetCatchBlockList().Single().StatementCount);
            Assert.Equal(new[] { "switch (total)" }, evaluate.GetSwitchWithoutDefault());
        }

        [Fact]
        public void MagicNumbersLeaveOutZeroOneMinusOneAndConstants()
        {
            // 99 is a const and 0, 1 and -1 are left out, which leaves the statement with 42 and
            // the switch with its case 2.
            Assert.Equal(new[] { "total = total * 42;", "switch (total)" }, Method("Calculator", "Evaluate").GetMagicNumberStmtList());
            // The single statement is the one multiplying by 3.14.
            Assert.Single(Method("Circle", "Area").GetMagicNumberStmtList());
            Assert.Empty(Method("Calculator", "Square").GetMagicNumberStmtList());
        }

        [Fact]
        public void CheckedTypesComeFromIsAndTypeof()
        {
            // Classify's is-test gives Circle and its typeof gives Shape.
            Assert.Equal(new[] { "Circle", "Shape" }, Method("Calculator", "Classify").GetCheckedTypeList().Select(t => t.GetName()));
        }

        [Fact]
        public void CallsAndDependenciesCrossNamespacesAndProjects()
        {
            // Legacy.Sub.Square.Area calls Calculator.Square, crossing both a namespace and a
            // project boundary.
            Assert.Contains(Method("Calculator", "Square"), Method("Square", "Area").GetCalledMethodList());
            Assert.Contains(Method("Circle", "Describe"), Method("Circle", "Circle").GetCalledMethodList());
            // Calculator uses Shape and Circle in Classify, while Circle.Area and Square.Area
            // depend on Calculator.
            Assert.Equal(new[] { "Circle", "Shape" }, Type("Calculator").GetAssociatedTypeList().Select(t => t.GetName()).OrderBy(n => n));
            Assert.Equal(new[] { "Circle", "Square" }, Type("Calculator").GetDependentTypeList().Select(t => t.GetName()).OrderBy(n => n));

            SM_Namespace logic = Type("Calculator").GetNamespace();
            Assert.Equal(new[] { "Circle", "Square" }, logic.getCa_incomingDependencies().Select(t => t.GetName()).OrderBy(n => n));
            Assert.Equal(new[] { "Circle", "Shape" }, logic.getCe_outgoingDependencies().Select(t => t.GetName()).OrderBy(n => n));
            // There are two outgoing and two incoming types, so 2 / (2 + 2) = 0.5.
            Assert.Equal(0.5, logic.GetInstabilityMetric());
            Assert.Equal(new[] { "Core.Shapes" }, logic.GetAssociatedNamespaces().Select(ns => ns.GetName()));
            // Nothing depends on Legacy.Sub, so instability is Ce / (0 + Ce) = 1.0.
            Assert.Equal(1.0, Type("Square").GetNamespace().GetInstabilityMetric());
            Assert.Empty(Type("Ring").GetNamespace().getCa_incomingDependencies());
        }

        [Fact]
        public void LccOfNamespaceWithTwoUnconnectedGroups()
        {
            SM_Namespace parts = Type("Engine").GetNamespace();
            // Four types form six pairs, and only Engine-Wheel and Pump-Valve are linked, so 2 / 6
            // = 1/3, compared to three decimals.
            Assert.Equal(1.0 / 3, parts.GetLcc(), 3);
            Assert.Equal("[Engine, Wheel], [Pump, Valve]", parts.GetDisconnectedSubGraphComponents());
            Assert.Equal(2, parts.getResponsibleClasses_FC_LCC(0.3).Count);
            Assert.Empty(parts.getResponsibleClasses_FC_LCC(0.5));
            // Core.Logic holds only Calculator.
            Assert.Equal(0, Type("Calculator").GetNamespace().GetLcc());
        }

        [Fact]
        public void RefusedBequestAndIsA()
        {
            // Circle.Describe overrides a virtual body with a method that only throws
            // NotSupportedException.
            Assert.True(Method("Circle", "Describe").IsMethodRefusingBequest());
            // Area overrides an abstract member, so there is no inherited body to refuse.
            Assert.False(Method("Circle", "Area").IsMethodRefusingBequest());
            Assert.True(Type("Circle").isTypeFollowIS_A());
            Assert.False(Type("Ring").isTypeFollowIS_A());
        }
    }
}
