/*
 * Maps smell names and cause values to fixed English text. The string constants serve both as
 * display names and as the case labels that GetSmellDefinition matches, so a caller passes the
 * display text, such as the value of WID_HIE, to get that smell's definition.
 * GetSmellCauseDescription turns a DSCause into an explanatory sentence; all but two of these end
 * with a colon and a space, leaving room for a list of names or a number after them. Both methods
 * return an empty string for input they do not match instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelteRex.DesignSmellsNS
{
    /// <summary>
    /// Holds only constants and static methods, so nothing here needs an instance. Every smell
    /// constant is also a case label in GetSmellDefinition, and C# rejects duplicate case labels,
    /// so two constants given the same text would stop the switch from compiling.
    /// </summary>
    public class SmellConstants
    {
        //Design Smells
        public const string UNN_ABS = "Unnecessary Abstraction";
        public const string IMP_ABS = "Imperative Abstraction";
        public const string MUL_ABS = "Multifaceted Abstraction";
        public const string UNUT_ABS = "Unutilized Abstraction";
        public const string DUP_ABS = "Duplicate Abstraction";
        public const string DEF_ENC = "Deficient Encapsulation";
        public const string UXP_ENC = "Unexploited Encapsulation";
        public const string BRO_MOD = "Broken Modularization";
        public const string INS_MOD = "Insufficient Modularization";
        public const string HUB_MOD = "Hub-like Modularization";
        public const string CYC_MOD = "Cyclically-dependent Modularization";
        public const string WID_HIE = "Wide Hierarchy";
        public const string DEE_HIE = "Deep Hierarchy";
        public const string MUL_HIE = "Multipath Hierarchy";
        public const string CYC_HIE = "Cyclic Hierarchy";
        public const string REB_HIE = "Rebellious Hierarchy";
        public const string UNF_HIE = "Unfactored Hierarchy";
        public const string MIS_HIE = "Missing Hierarchy";
        public const string BRO_HIE = "Broken Hierarchy";

        /// <summary>
        /// Returns a one-sentence definition for a smell given by its display text. Matching is
        /// exact, case-sensitive string equality against the constants: "Wide Hierarchy" yields the
        /// wide-hierarchy definition, while "wide hierarchy" or the identifier text "WID_HIE" falls
        /// to the default. Each of the nineteen constants has a case here, so a new constant needs
        /// its own case or it gets an empty definition.
        /// </summary>
        public static string GetSmellDefinition(string smellName)
        {
            // A switch on a string accepts null; a null name matches no case and reaches the
            // default.
            switch (smellName)
            {
                // Case order differs from declaration order, which has no effect because each
                // label is a distinct constant.
                case DEF_ENC:
                    return "This smell occurs when the declared accessibility of one or more members of an "
						+ "abstraction is more permissive than actually required.";
                case BRO_MOD:
                    return "This smell arises when data and/or methods that ideally should have been localized into a "
						+ "single abstraction are separated and spread across multiple abstractions.";
                case UNN_ABS:
                    return "This smell occurs when an abstraction which is actually not needed (and thus could "
						+ "have been avoided) gets introduced in a software design.";
                case INS_MOD:
                    return "This smell arises when an abstraction exists that has not been completely decomposed "
						+ "and a further decomposition could reduce its size, implementation complexity, or both.";
                case IMP_ABS:
                    return "This smell arises when an operation is turned into a class.";
                case WID_HIE:
                    return "This smell arises when an inheritance hierarchy is \"too\" wide indicating that "
						+ "intermediate abstractions may be missing.";
                case DEE_HIE:
                    return "This smell arises when an inheritance hierarchy is \"excessively\" deep.";
                case MUL_ABS:
                    return "This smell arises when an abstraction has more than one responsibility assigned to it.";
                case MUL_HIE:
                    return "This smell arises when a subtype inherits both directly as well as indirectly from a "
						+ "supertype leading to unnecessary inheritance paths in the hierarchy.";
                case CYC_HIE:
                    return "This smell arises when a supertype in a hierarchy depends on any of its subtypes.";
                case REB_HIE:
                    return "This smell arises when a subtype rejects the methods provided by its supertype(s).";
                case HUB_MOD:
                    return "This smell arises when an abstraction has dependencies (both incoming and outgoing)"
						+ " with a large number of other abstractions.";
                case CYC_MOD:
                    return "This smell arises when two or more abstractions depend on each other directly or "
						+ "indirectly (creating a tight coupling between the abstractions).";
                case UNUT_ABS:
                    return "This smell arises when an abstraction is left unused (either not directly used or not reachable).";
                case DUP_ABS:
                    return "This smell arises when two or more abstractions have identical names "
						+ "or identical implementation or both.";
                case UNF_HIE:
                    return "This smell arises when there is unnecessary duplication among types in a hierarchy.";
                case UXP_ENC:
                    return "This smell arises when client code uses explicit type checks (using chained if-else or switch statements" +
						" that check for the type of the object) instead of exploiting the variation in types already encapsulated within a hierarchy.";
                case MIS_HIE:
                    return "This smell arises when a code segment uses conditional logic (typically in conjunction with “tagged types”) to explicitly manage variation in behavior where a hierarchy could have been created and used to encapsulate those variations.";
                case BRO_HIE:
                    return "This smell arises when a supertype and its subtype conceptually do not share an \"IS-A\" relationship resulting in broken substitutability.";
                // Unmatched input gives an empty string rather than an exception, so a caller that
                // must spot an unknown name has to test for empty text itself.
                default:
                    return "";
            }
        }

		/// <summary>
		/// Returns the explanation that goes with one DSCause. Most texts end in ": " so the
		/// specific items or a metric value can follow directly; for example, the LCOM text
		/// followed by 0.75 reads "...LCOM of this class is: 0.75". HIGH_FANIN_FANOUT ends with a
		/// full stop and a space instead, and UNUTILIZED_ABS is a complete message.
		/// </summary>
		public static string GetSmellCauseDescription(DSCause dsCause)
		{
			// Switching on an enum: any value without a case, including an integer cast to
			// DSCause, falls to the empty-string default.
			switch (dsCause)
			{
				// The field-related texts, here and for the data-member and global-field causes,
				// end by introducing a list of member names.
				case DSCause.PUBLIC_FIELDS:
					return "The tool detected the smell in this class because the class exposes fields belonging to it with public accessibility. Following fields are declared with public accessiblity: ";
				case DSCause.ONLY_DATA_FIELDS:
					return "The tool detected the smell in this class because it contains only data members without any method implementation. Following fields and properties are declared in this class: ";
				case DSCause.FEW_DATA_FIELDS_ONLY:
					return "The tool detected the smell in this class because the class contains only a few data members without any method implementation, that indicates that the abstraction might not be required. Following fields and properties are declared in this class: ";
				case DSCause.LARGE_METHOD_COUNT:
					return "The tool detected the smell in this class because the class contains large number of methods. Total methods in the class: ";
				case DSCause.BLOATED_INTERFACE:
					return "The tool detected the smell in this class becuase the class has bloated interface (large number of public methods). Total public methods in the class: ";
				case DSCause.GLOBAL_FIELDS:
					return "The tool detected the smell in this class because the class declares global (public static) fields. Following fields are declared with public static modifiers: ";
				// This text, like those for DEPTH_OF_INHERITANCE and LCOM, introduces a single
				// value rather than a list of names.
				case DSCause.HIGH_COMPLEXITY:
					return "The tool detected the smell in this class because the class is highly complex. The sum of cyclomatic complexity of all methods of this class (i.e., WMC) is: ";
				case DSCause.ONLY_ONE_METHOD:
					return "The tool detected the smell in this class because it looks like that an operation is turned into a class. This class contains only the following public method: ";
				case DSCause.NO_OF_CHILDREN:
					return "The tool detected the smell in this class because the number of children for the class is large. This class has following sub-classes: ";
				case DSCause.DEPTH_OF_INHERITANCE:
					return "The tool detected the smell in this class because the depth of inheritance for this class is more than recommended. The depth of inheritance for this class is: ";
				case DSCause.LCOM:
					return "The tool detected the smell in this class because the cohesion among the methods of this class is low. LCOM of this class is: ";
				case DSCause.REDUNDENT_INHERITANCE:
					return "The tool detected the smell in this class because the class inherits another class directly as well as indirectly. The redundant inherited supertype is: ";
				case DSCause.CYCLE_IN_INHERITANCE:
					return "The tool detected the smell in this class because the class depends on one of its subclasses (creating cycle in the hierarchy). The class is dependent on the following subclass: ";
				case DSCause.REFUSING_BEQUEST:
					return "The tool detected the smell in this class because method(s) of this class reject the methods provided by its supertypes. The method(s) that reject the suptertype's method are: ";
				// No colon follows here, so any text appended after it reads as a new sentence.
				case DSCause.HIGH_FANIN_FANOUT:
					return "The tool detected the smell in this class because this class has high number of incoming as well as outgoing dependencies. ";
				case DSCause.CYCLIC_DEPENDENCY:
					return "The tool detected the smell in this class because this class participates in a cyclic dependency. The participating classes in the cycle are: ";
				case DSCause.UNUTILIZED_ABS:
					// The two \n escapes put a blank line before the parenthetical note; the text
					// is already complete and has no trailing separator.
					return "The tool detected the smell in this class because this class is potentially unused.\n\n (Please ignore the smell if the reported class is auto-generated and/or used to serve a specific known purpose.)";
				case DSCause.DUPLICATENAMES_ABS:
					return "The tool detected the smell in this class because two or more abstractions have identical names. The abstractions with identical names are: ";
				case DSCause.CLONES_ABS:
					return "The tool detected the smell in this class because a set of code clones has been found and at least one of the clones found in this class. List of code clones with start and end line numbers are: ";
				case DSCause.UNF_HIE:
					return "The tool detected the smell because a set of code clones has been found where at least one pair of classes belong to the same inheritance hierarchy. List of classes with start and end line numbers where clones has been found are: ";
                case DSCause.UNEXPLOITED_ENC:
                    return "The tool detected the smell because a set of type checks are performed while those types belong to the same hierarchy. The participating types that were checked are: ";
                case DSCause.MISSING_HIE:
                    return "The tool detected the smell because a set of type checks are performed to explicitly manage variation in behavior where a hierarchy could have been formed consisting of these participating types. The participating types that were checked are: ";
                case DSCause.BROKEN_HIE:
                    return "The tool detected a potential instance of the smell because this type does not implement or override any method from it's supertype(s): ";
                default:
					return "";
            }
		}
    }
}
