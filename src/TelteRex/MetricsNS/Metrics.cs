/*
 * Computes per-type and per-method metrics for one project and keeps them in two lists for later
 * reading. Compute walks every namespace and every type in it. For each type it adds one class
 * item, plus one method item per method of that type. The getters then return those same lists.
 * Compute clears both lists first, so calling it again replaces earlier results rather than
 * appending to them, and ClearAll can empty them on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SourceModel;

namespace TelteRex.MetricsNS
{
    public class ClassMetricsItem
    {
        public SM_Type Type { get; set; }
        public string Name { get; set; }
        public int Nof { get; set; }
        public int Nom { get; set; }
        public int Nop { get; set; }
        /// <summary>
        /// Counted from the same field list as Nof but only where accessibility is PUBLIC, so it
        /// never exceeds Nof.
        /// </summary>
        public int Nopf { get; set; }
        public int Nopm { get; set; }
        public int Loc { get; set; }
        public int Wmc { get; set; }
        public int Nc { get; set; }
        public int Dit { get; set; }
        /// <summary>
        /// A double rounded to two places, unlike the integer metrics around it; see ComputeLcom
        /// for how it is derived.
        /// </summary>
        public double Lcom { get; set; }
        public int FanIn { get; set; }
        public int FanOut { get; set; }
    }

    public class MethodMetricsItem
    {
        /// <summary>
        /// Built as type name, a dot, then method name, for example "Foo.Bar"; constructors get an
        /// item as well.
        /// </summary>
        public string Name { get; set; }
        public int LOC { get; set; }
        public int CC { get; set; }
        public int PC { get; set; }
    }

    public class MetricVoilation
    {
        public MetricVoilation(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public int Value { get; set; }
    }

    public class Metrics
    {
        private SM_Project _project;
        /// <summary>
        /// Both lists are handed out by reference from the getters, so a later Compute or ClearAll
        /// changes what callers already hold.
        /// </summary>
        private List<ClassMetricsItem> _classMetricsList = new List<ClassMetricsItem>();
        private List<MethodMetricsItem> _methodMetricsList = new List<MethodMetricsItem>();

        public Metrics(SM_Project project)
        {
            _project = project;
        }

        public void Compute()
        {
            ClearAll();
            foreach (SM_Namespace ns in _project.GetAllNamespaces())
            {
                foreach (SM_Type type in ns.GetAllTypes())
                {
                    // Constructors stay in this list for Nom and for the method items; they are
                    // filtered out only for the Lcom input.
                    List<SM_Method> methods = type.GetMethodList();
                    List<SM_Field> fields = type.GetFieldList();
                    _classMetricsList.Add(new ClassMetricsItem
                    {
                        Type = type,
                        Name = type.GetName(),
                        Nof = fields.Count,
                        Nom = methods.Count,
                        Nop = type.GetPropertyList().Count,
                        Nopf = fields.Count(f => f.GetAccessibility() == Accessibility.PUBLIC),
                        Nopm = type.GetPublicMethods().Count,
                        Loc = type.GetLoc(),
                        Wmc = type.GetWmc(),
                        Nc = type.GetNc(),
                        Dit = type.GetDit(),
                        Lcom = ComputeLcom(methods.Where(m => !m.IsConstructor()).ToList(), fields.Count),
                        FanIn = type.GetDependentTypeList().Count,
                        FanOut = type.GetAssociatedTypeList().Count
                    });

                    foreach (SM_Method method in methods)
                    {
                        _methodMetricsList.Add(new MethodMetricsItem
                        {
                            Name = type.GetName() + "." + method.GetName(),
                            LOC = method.GetLoc(),
                            CC = method.GetCc(),
                            PC = method.GetParameterCount()
                        });
                    }
                }
            }
        }

        // 1 - (field accesses of the methods) / (methods x fields): 0 when every method uses every field, 1 when none does.
        private static double ComputeLcom(List<SM_Method> methods, int fieldCount)
        {
            // Without methods or fields the ratio would have a zero denominator, so such types
            // report 0.
            if (methods.Count == 0 || fieldCount == 0)
                return 0;
            // Example: 3 methods and 4 fields, with 2, 1 and 3 field accesses, give 6 / 12, so
            // Lcom = 1 - 0.5 = 0.5.
            int accesses = methods.Sum(m => m.GetAccessedFieldList().Count);
            // The cast to double avoids integer division, which would make the ratio 0 whenever
            // accesses are fewer than methods x fields.
            return Math.Round(1 - (double)accesses / (methods.Count * fieldCount), 2);
        }

        public List<ClassMetricsItem> GetClassMetricsList()
        {
            return _classMetricsList;
        }

        public List<MethodMetricsItem> GetMethodMetricsList()
        {
            return _methodMetricsList;
        }

        public void ClearAll()
        {
            _classMetricsList.Clear();
            _methodMetricsList.Clear();
        }
    }
}
