/*
 * Turns lists of source-model items into comma-separated display strings, with one overload per
 * item kind. The list overloads return an empty string for an empty list and put ", " between
 * entries. The clone-set overload uses a newline layout, and GetFlatStringWithoutNs returns null
 * for an empty list.
 */
using System.Collections.Generic;
using WellarexCodeCloneDetector;
using SourceModel;
using System;

namespace TelteRex {
    class Utils {
        /// <summary>
        /// Qualifies each type with its namespace: types Foo in NsA and Bar in NsB give "NsA.Foo,
        /// NsB.Bar".
        /// </summary>
        internal static string GetFlatString(List<SM_Type> typeList) {
            string result = "";
            foreach (var type in typeList) {
                if (result.Equals("")) {
                    result = type.GetNamespace().GetName() + "." + type.GetName();
                }
                else {
                    result = result + ", " + type.GetNamespace().GetName() + "." + type.GetName();
                }
            }
            return result;
        }

        internal static string GetFlatString(List<string> nsList) {
            string result = "";
            foreach (var ns in nsList) {
                if (string.IsNullOrEmpty(result)) {
                    result = ns;
                }
                else {
                    result = result + ", " + ns;
                }
            }
            return result;
        }

        internal static string GetFlatString(List<SM_Namespace> referencedNsList) {
            string result = "";
            foreach (var ns in referencedNsList) {
                if (string.IsNullOrEmpty(result)) {
                    result = ns.GetName();
                }
                else {
                    result = result + ", " + ns.GetName();
                }
            }
            return result;
        }

        internal static string GetFlatString(List<SM_Field> list) {
            string result = "";
            foreach (var item in list) {
                if (result.Length > 0)
                {
                    result += ", ";
                }
                result += item.GetName();
            }
            return result;
        }

        internal static string GetFlatString(List<SM_Property> list) {
            string result = "";
            foreach (var item in list)
            {
                if (result.Length > 0)
                {
                    result += ", ";
                }
                result += item.GetName();
            }
            return result;
        }

        /// <summary>
        /// Skips null entries and starts with a newline, putting each clone on its own line. Two
        /// clones give "\nA (a.cs, [10, 20]),\nB (b.cs, [30, 40])", with start and end line numbers
        /// in brackets.
        /// </summary>
        internal static string GetFlatString(CloneSet aCloneSet) {
            string result = "";
            foreach (var clone in aCloneSet.clonesets)
            {
                if(clone != null) {
                    if (result.Length > 0)
                    {
                        result += ",\n";
                    }
                    else
                    {
                        result = "\n";
                    }
                    result += clone.typeObj.GetName() + " (" + clone.typeObj.GetFilename() + ", [" + clone.StartLineNumber + ", "
                        + clone.EndLineNumber + "])";
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the overloads above, starts from null, so an empty list returns null rather than
        /// an empty string. Concatenating onto null treats it as empty, so the first name is stored
        /// alone. The prev flag places the separator by position, not by what result holds.
        /// </summary>
        internal static string GetFlatStringWithoutNs(List<SM_Type> list)
        {
            string result = null;
            bool prev = true;
            foreach (var item in list)
            {
                if (prev)
                {
                    prev = false;
                }
                else
                {
                    result += ", ";
                }
                result += item.GetName();
            }
            return result;
        }
    }
}
