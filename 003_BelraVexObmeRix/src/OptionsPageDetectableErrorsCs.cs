/*
 * Exposes a C# options page of diagnostic switches, with one bool property per code, grouped by
 * category for a property grid. Each switch getter asks the inherited CodeIsEnabled with its code
 * string, and each setter hands the code and the new value to ChangeInErrors, so the switch state
 * is kept by the base class and not by fields here. Two group-level switches always read false,
 * and assigning to either of them only shows a message.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix
{
	/// <summary>
	/// The fixed GUID gives this page class a stable COM identity, so anything that finds the page
	/// by GUID keeps working only while this value stays the same.
	/// </summary>
	[Guid("B2C79415-BBF4-49C6-8032-CC6E7B17DFAC")]
	public class OptionsPageDetectableErrorsCs : OptionsPageDetectableErrors
	{
		#region PageRegion

		/// <summary>
		/// Supplies the fixed title string for this page when the base class asks for it.
		/// </summary>
		protected override
		string GetPageName() 
		{
			return "Detectable Errors (C#)";
		}

		#endregion
		/// <summary>
		/// Its AnalysisGroupCategory text is the same as the Category given to the V30xx switches
		/// below.
		/// </summary>
		[Description("Disable General Analysis (C#)")]
		[AnalysisGroupCategory("1. General Analysis")]
		public bool DisableGAAnalysis
		{
			// Returns false every time, so the general group always reads as not disabled.
			get { return false; }
			// Assigning true or false only shows the UnableToDisableGaCs message, and nothing is
			// stored, so the next read is false again.
			set { Classes.Utility.InformationMessage(Resources.UnableToDisableGaCs); }
		}

		/// <summary>
		/// Works like DisableGAAnalysis for the fails group, but Browsable(false) hides it from the
		/// property grid, so its setter can be reached only from code.
		/// </summary>
		[Description("Disable Fails")]
		[AnalysisGroupCategory("0. Fails")]
		[Browsable(false)]
		public bool DisableFailsAnalysis
		{
			get { return false; }
			set { Classes.Utility.InformationMessage(Resources.UnableToDisableFails); }
		}


		/// <summary>
		/// The code string must be the same in both accessors, because if the getter and setter
		/// literals differed, the row would show one entry while edits changed another. With no
		/// DisplayName attribute, the grid labels the row with the property name, V052.
		/// </summary>
		[Category("0. Fails")]
		[Description("A critical error had occurred.")]
		public bool V052 { get { return this.CodeIsEnabled("V052"); } set { this.ChangeInErrors("V052", value); } }



		/// <summary>
		/// Each switch below uses the Category '1. General Analysis', and its numeric prefix makes
		/// the grid's alphabetical category sort place this group after '0. Fails'.
		/// </summary>
		[Category("1. General Analysis")]
		[Description("There are identical sub-expressions to the left and to the right of the 'foo' operator.")]
		public bool V3001 { get { return this.CodeIsEnabled("V3001"); } set { this.ChangeInErrors("V3001", value); } }

		/// <summary>
		/// The setter forwards false as well as true, so clearing the value passes V3002 and false
		/// to ChangeInErrors rather than skipping the call.
		/// </summary>
		[Category("1. General Analysis")]
		[Description("The switch statement does not cover all values of the enum.")]
		public bool V3002 { get { return this.CodeIsEnabled("V3002"); } set { this.ChangeInErrors("V3002", value); } }

		/// <summary>
		/// The Description argument is two string literals joined with +, which the compiler folds
		/// into one constant, as attribute arguments require; the grid shows the joined sentence.
		/// </summary>
		[Category("1. General Analysis")]
		[Description(		"The use of 'if (A) {...} else if (A) {...}' pattern was "
							+"detected. There is a probability of logical error presence.")]
		public bool V3003 { get { return this.CodeIsEnabled("V3003"); } set { this.ChangeInErrors("V3003", value); } }

		[Category("1. General Analysis")]
		[Description(		"The 'then' statement is equivalent to the 'else' statement.")]
		public bool V3004 { get { return this.CodeIsEnabled("V3004"); } set { this.ChangeInErrors("V3004", value); } }

		[Category("1. General Analysis")]
		[Description("The 'x' variable is assigned to itself.")]
		public bool V3005 { get { return this.CodeIsEnabled("V3005"); } set { this.ChangeInErrors("V3005", value); } }

		/// <summary>
		/// Placeholder words such as 'x', 'Foo' or 'NN' in these descriptions are shown to the user
		/// exactly as written, because the grid does not fill them in.
		/// </summary>
		[Category("1. General Analysis")]
		[Description(		"The object was created but it is not being used. The 'throw' keyword "
							+"could be missing.")]
		public bool V3006 { get { return this.CodeIsEnabled("V3006"); } set { this.ChangeInErrors("V3006", value); } }

		[Category("1. General Analysis")]
		[Description("Odd semicolon ';' after 'if/for/while' operator.")]
		public bool V3007 { get { return this.CodeIsEnabled("V3007"); } set { this.ChangeInErrors("V3007", value); } }

		[Category("1. General Analysis")]
		[Description("The 'x' variable is assigned values twice successively. Perhaps this is a mistake.")]
		public bool V3008 { get { return this.CodeIsEnabled("V3008"); } set { this.ChangeInErrors("V3008", value); } }

		[Category("1. General Analysis")]
		[Description("It's odd that the method always returns one and the same value.")]
		public bool V3009 { get { return this.CodeIsEnabled("V3009"); } set { this.ChangeInErrors("V3009", value); } }

		[Category("1. General Analysis")]
		[Description("The return value of function 'Foo' is required to be utilized.")]
		public bool V3010 { get { return this.CodeIsEnabled("V3010"); } set { this.ChangeInErrors("V3010", value); } }

		[Category("1. General Analysis")]
		[Description("Two opposite conditions were encountered. The second condition is always false.")]
		public bool V3011 { get { return this.CodeIsEnabled("V3011"); } set { this.ChangeInErrors("V3011", value); } }

		[Category("1. General Analysis")]
		[Description("The '?:' operator, regardless of its conditional expression, always returns "
								+"one and the same value.")]
		public bool V3012 { get { return this.CodeIsEnabled("V3012"); } set { this.ChangeInErrors("V3012", value); } }

		[Category("1. General Analysis")]
		[Description("It is odd that the body of 'Foo_1' function is fully equivalent to the body of 'Foo_2' function.")]
		public bool V3013 { get { return this.CodeIsEnabled("V3013"); } set { this.ChangeInErrors("V3013", value); } }

		/// <summary>
		/// Declaration order does not set the row order, because in its default categorized view
		/// the grid sorts rows by name within each category, which puts V3014 between V3013 and
		/// V3015.
		/// </summary>
		[Category("1. General Analysis")]
		[Description("It is likely that a wrong variable is being incremented inside the 'for' operator.")]
		public bool V3014 { get { return this.CodeIsEnabled("V3014"); } set { this.ChangeInErrors("V3014", value); } }


		[Category("1. General Analysis")]
		[Description("It is likely that a wrong variable is being compared inside the 'for' operator.")]
		public bool V3015 { get { return this.CodeIsEnabled("V3015"); } set { this.ChangeInErrors("V3015", value); } }


		[Category("1. General Analysis")]
		[Description("The variable is being used for this loop and for the outer loop.")]
		public bool V3016 { get { return this.CodeIsEnabled("V3016"); } set { this.ChangeInErrors("V3016", value); } }


		[Category("1. General Analysis")]
		[Description("A pattern was detected: A || (A && ...). The expression is excessive or contains "
						+"a logical error.")]
		public bool V3017 { get { return this.CodeIsEnabled("V3017"); } set { this.ChangeInErrors("V3017", value); } }


		[Category("1. General Analysis")]
		[Description("Consider inspecting the application's logic. It's possible that 'else' keyword "
						+"is missing.")]
		public bool V3018 { get { return this.CodeIsEnabled("V3018"); } set { this.ChangeInErrors("V3018", value); } }

		[Category("1. General Analysis")]
		[Description(		"It is possible that an incorrect variable is compared with null after type conversion "
							+"using 'as' keyword.")]
		public bool V3019 { get { return this.CodeIsEnabled("V3019"); } set { this.ChangeInErrors("V3019", value); } }

		/// <summary>
		/// Each getter asks CodeIsEnabled afresh, so a change made to the base class state by
		/// another path appears here the next time the grid reads the property.
		/// </summary>
		[Category("1. General Analysis")]
		[Description("An unconditional 'break/continue/return/goto' within a loop.")]
		public bool V3020 { get { return this.CodeIsEnabled("V3020"); } set { this.ChangeInErrors("V3020", value); } }

		[Category("1. General Analysis")]
		[Description(		"There are two 'if' statements with identical conditional expressions. The first "
							+"'if' statement contains method return. This means that the second 'if' statement is senseless.")]
		public bool V3021 { get { return this.CodeIsEnabled("V3021"); } set { this.ChangeInErrors("V3021", value); } }

		[Category("1. General Analysis")]
		[Description("Expression is always true/false.")]
		public bool V3022 { get { return this.CodeIsEnabled("V3022"); } set { this.ChangeInErrors("V3022", value); } }

		[Category("1. General Analysis")]
		[Description("Consider inspecting this expression. The expression is excessive or contains a misprint.")]
		public bool V3023 { get { return this.CodeIsEnabled("V3023"); } set { this.ChangeInErrors("V3023", value); } }

		[Category("1. General Analysis")]
		[Description("An odd precise comparison. Consider using a comparison with "
						+"defined precision: Math.Abs(A - B) < Epsilon or Math.Abs(A - B) > Epsilon.")]
		public bool V3024 { get { return this.CodeIsEnabled("V3024"); } set { this.ChangeInErrors("V3024", value); } }

		/// <summary>
		/// To add a switch, copy one of these properties and change the code in the name, the
		/// getter and the setter together; the base methods take the code only as a string, so the
		/// compiler cannot catch a mismatch.
		/// </summary>
		[Category("1. General Analysis")]
		[Description("Incorrect format. Consider checking the N format items of the 'Foo' function.")]
		public bool V3025 { get { return this.CodeIsEnabled("V3025"); } set { this.ChangeInErrors("V3025", value); } }

		[Category("1. General Analysis")]
		[Description("The constant NN is being utilized. The resulting value could be "
						+"inaccurate. Consider using the KK constant.")]
		public bool V3026 { get { return this.CodeIsEnabled("V3026"); } set { this.ChangeInErrors("V3026", value); } }

		[Category("1. General Analysis")]
		[Description(		"The variable was utilized in the logical expression before it was "
							+"verified against null in the same logical expression. ")]
		public bool V3027 { get { return this.CodeIsEnabled("V3027"); } set { this.ChangeInErrors("V3027", value); } }

		[Category("1. General Analysis")]
		[Description(		"Consider inspecting the 'for' operator. Initial and final values of the iterator are "
							+"the same.")]
		public bool V3028 { get { return this.CodeIsEnabled("V3028"); } set { this.ChangeInErrors("V3028", value); } }

		[Category("1. General Analysis")]
		[Description(		"The conditional expressions of the 'if' operators situated alongside each other are identical.")]
		public bool V3029 { get { return this.CodeIsEnabled("V3029"); } set { this.ChangeInErrors("V3029", value); } }

		/// <summary>
		/// Category strings must match exactly, including the number and the period, or the grid
		/// shows the switch under a separate heading.
		/// </summary>
		[Category("1. General Analysis")]
		[Description("Recurring check. This condition was already verified in previous line.")]
		public bool V3030 { get { return this.CodeIsEnabled("V3030"); } set { this.ChangeInErrors("V3030", value); } }

		[Category("1. General Analysis")]
		[Description("An excessive check can be simplified. The '||' operator is surrounded by "
							+"opposite expressions 'x' and '!x'.")]
		public bool V3031 { get { return this.CodeIsEnabled("V3031"); } set { this.ChangeInErrors("V3031", value); } }

		[Category("1. General Analysis")]
		[Description("Waiting on this expression is unreliable, as compiler may optimize some "
							+"of the variables. Use volatile variable(s) or synchronization primitives to avoid this.")]
		public bool V3032 { get { return this.CodeIsEnabled("V3032"); } set { this.ChangeInErrors("V3032", value); } }

		[Category("1. General Analysis")]
		[Description("It is possible that this 'else' branch must apply to the previous 'if' statement.")]
		public bool V3033 { get { return this.CodeIsEnabled("V3033"); } set { this.ChangeInErrors("V3033", value); } }

		[Category("1. General Analysis")]
		[Description("Consider inspecting the expression. Probably '!=' or '== !' should "
						+"be used here.")]
		public bool V3034 { get { return this.CodeIsEnabled("V3034"); } set { this.ChangeInErrors("V3034", value); } }

		[Category("1. General Analysis")]
		[Description("Consider inspecting the expression. Probably '+=' should be used here.")]
		public bool V3035 { get { return this.CodeIsEnabled("V3035"); } set { this.ChangeInErrors("V3035", value); } }

		[Category("1. General Analysis")]
		[Description("Consider inspecting the expression. Probably '-=' should be used here.")]
		public bool V3036 { get { return this.CodeIsEnabled("V3036"); } set { this.ChangeInErrors("V3036", value); } }

		[Category("1. General Analysis")]
		[Description("An odd sequence of assignments of this kind: A = B; B = A;")]
		public bool V3037 { get { return this.CodeIsEnabled("V3037"); } set { this.ChangeInErrors("V3037", value); } }

		[Category("1. General Analysis")]
		[Description("The 'first' argument of 'Foo' function is equal to the 'second' argument.")]
		public bool V3038 { get { return this.CodeIsEnabled("V3038"); } set { this.ChangeInErrors("V3038", value); } }

		[Category("1. General Analysis")]
		[Description("Consider inspecting the 'Foo' function call. Defining an absolute path to the file or directory is considered a poor style.")]
		public bool V3039 { get { return this.CodeIsEnabled("V3039"); } set { this.ChangeInErrors("V3039", value); } }

		/// <summary>
		/// V3040 and V3041 carry identical Description text but different codes, so in the grid the
		/// two rows read the same while each one changes its own entry.
		/// </summary>
		[Category("1. General Analysis")]
		[Description("The expression was implicitly cast from integer type to real type. Consider utilizing an explicit type cast to avoid the loss of a fractional part.")]
		public bool V3040 { get { return this.CodeIsEnabled("V3040"); } set { this.ChangeInErrors("V3040", value); } }

		[Category("1. General Analysis")]
		[Description("The expression was implicitly cast from integer type to real type. Consider utilizing an explicit type cast to avoid the loss of a fractional part.")]
		public bool V3041 { get { return this.CodeIsEnabled("V3041"); } set { this.ChangeInErrors("V3041", value); } }
	}
}
