/*
 * Exposes the C# detectable-error settings as one page of bool properties for a property grid,
 * adding the C# title and rule codes to the shared base page. None of the rule properties has a
 * field of its own. Each getter asks the base page's CodeIsEnabled about the rule code, and each
 * setter hands the new value to ChangeInErrors, so the stored state lives wherever the base page
 * keeps it. Two group switches, for fails and for general analysis, cannot be changed: they always
 * read false and their setters only show a message. Category attributes sort the rules into the
 * "0. Fails" and "1. General Analysis" groups, and each Description supplies the help text shown
 * for the selected rule.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BelraVex.ObmeRix
{
	/** <summary> <para>   Options page Detectable Errors (C#).</para> </summary> */
	[Guid("B2C79415-BBF4-49C6-8032-CC6E7B17DFAC")]
	public class OptionsPageDetectableErrorsCs : OptionsPageDetectableErrors
	{
		/// <summary>
		/// Gives this page its title by overriding the base page's GetPageName; the text is a
		/// literal, so no setting on the page changes it.
		/// </summary>
		protected override string GetPageName()
		{
			return "Detectable Errors (C#)";
		}

		/// <summary>
		/// The general-analysis switch is visible but fixed, and it is grouped with
		/// AnalysisGroupCategory rather than Category; whatever a user enters, it reads back as
		/// false.
		/// </summary>
		[Description("Disable General Analysis (C#)")]
		[AnalysisGroupCategory("1. General Analysis")]
		public bool DisableGAAnalysis
		{
			// Hard-coded false, so no stored value is consulted; ticking the switch in the grid
			// leaves no lasting effect.
			get { return false; }
			set
			{
				// Runs on every assignment, including an assignment of false, so even re-setting
				// the current value shows the message; the incoming value is never used.
				Utility.InformationMessage(Resources.UnableToDisableGaCs);
				return;
			}
		}

		/// <summary>
		/// Browsable(false) keeps this switch out of the property grid, so only code can reach it;
		/// there it behaves like DisableGAAnalysis, reading false and answering writes with a
		/// message.
		/// </summary>
		[Browsable(false)]
		[Description("Disable Fails")]
		[AnalysisGroupCategory("0. Fails")]
		public bool DisableFailsAnalysis
		{
			get { return false; }
			set
			{
				// Shows its own resource message, separate from the general-analysis one, and
				// likewise discards the assigned value.
				Utility.InformationMessage(Resources.UnableToDisableFails);
				return;
			}
		}


		/// <summary>
		/// Every rule property follows one pattern: the property name, the string passed to
		/// CodeIsEnabled and the string passed to ChangeInErrors are the same code. If a property
		/// is renamed, or copied without updating both strings, it would read one rule and write
		/// another.
		/// </summary>
		[Category("0. Fails")]
		[Description("A critical error had occurred.")]
		public bool V052
		{
			// Read fresh on every get rather than cached here, so the grid shows whatever the base
			// page reports for "V052" at that moment.
			get { return CodeIsEnabled("V052"); }
			// Both true and false are forwarded unchanged; for example, clearing this box in the
			// grid calls ChangeInErrors("V052", false).
			set { ChangeInErrors("V052", value); }
		}

		/// <summary>
		/// The general-analysis rules share the group text "1. General Analysis", the same text
		/// DisableGAAnalysis passes to AnalysisGroupCategory; the two attributes are separate, so
		/// the texts match only while both are edited together.
		/// </summary>
		[Description("There are identical sub-expressions to the left and to the right of the 'foo' operator.")]
		[Category("1. General Analysis")]
		public bool V3001
		{
			get { return CodeIsEnabled("V3001"); }
			set { ChangeInErrors("V3001", value); }
		}

		[Description("The switch statement does not cover all values of the enum.")]
		[Category("1. General Analysis")]
		public bool V3002
		{
			get { return CodeIsEnabled("V3002"); }
			set { ChangeInErrors("V3002", value); }
		}

		[Description("The use of 'if (A) {...} else if (A) {...}' pattern was detected. There is a probability of logical error presence.")]
		[Category("1. General Analysis")]
		public bool V3003
		{
			get { return CodeIsEnabled("V3003"); }
			set { ChangeInErrors("V3003", value); }
		}

		[Category("1. General Analysis")]
		[Description("The 'then' statement is equivalent to the 'else' statement.")]
		public bool V3004
		{
			get { return CodeIsEnabled("V3004"); }
			set { ChangeInErrors("V3004", value); }
		}

		[Description("The 'x' variable is assigned to itself.")]
		[Category("1. General Analysis")]
		public bool V3005
		{
			get { return CodeIsEnabled("V3005"); }
			set { ChangeInErrors("V3005", value); }
		}

		[Category("1. General Analysis")]
		[Description("The object was created but it is not being used. The 'throw' keyword could be missing.")]
		public bool V3006
		{
			get { return CodeIsEnabled("V3006"); }
			set { ChangeInErrors("V3006", value); }
		}

		[Category("1. General Analysis")]
		[Description("Odd semicolon ';' after 'if/for/while' operator.")]
		public bool V3007
		{
			get { return CodeIsEnabled("V3007"); }
			set { ChangeInErrors("V3007", value); }
		}

		[Description("The 'x' variable is assigned values twice successively. Perhaps this is a mistake.")]
		[Category("1. General Analysis")]
		public bool V3008
		{
			get { return CodeIsEnabled("V3008"); }
			set { ChangeInErrors("V3008", value); }
		}

		[Category("1. General Analysis")]
		[Description("It's odd that the method always returns one and the same value.")]
		public bool V3009
		{
			get { return CodeIsEnabled("V3009"); }
			set { ChangeInErrors("V3009", value); }
		}

		[Description("The return value of function 'Foo' is required to be utilized.")]
		[Category("1. General Analysis")]
		public bool V3010
		{
			get { return CodeIsEnabled("V3010"); }
			set { ChangeInErrors("V3010", value); }
		}

		[Category("1. General Analysis")]
		[Description("Two opposite conditions were encountered. The second condition is always false.")]
		public bool V3011
		{
			// Worked example of the pattern: setting V3011 to true calls ChangeInErrors("V3011",
			// true), and the next read returns whatever CodeIsEnabled("V3011") gives.
			get { return CodeIsEnabled("V3011"); }
			set { ChangeInErrors("V3011", value); }
		}

		[Category("1. General Analysis")]
		[Description("The '?:' operator, regardless of its conditional expression, always returns one and the same value.")]
		public bool V3012
		{
			get { return CodeIsEnabled("V3012"); }
			set { ChangeInErrors("V3012", value); }
		}

		[Category("1. General Analysis")]
		[Description("It is odd that the body of 'Foo_1' function is fully equivalent to the body of 'Foo_2' function.")]
		public bool V3013
		{
			get { return CodeIsEnabled("V3013"); }
			set { ChangeInErrors("V3013", value); }
		}

		[Category("1. General Analysis")]
		[Description("It is likely that a wrong variable is being incremented inside the 'for' operator.")]
		public bool V3014
		{
			get { return CodeIsEnabled("V3014"); }
			set { ChangeInErrors("V3014", value); }
		}

		[Description("It is likely that a wrong variable is being compared inside the 'for' operator.")]
		[Category("1. General Analysis")]
		public bool V3015
		{
			get { return CodeIsEnabled("V3015"); }
			set { ChangeInErrors("V3015", value); }
		}

		[Category("1. General Analysis")]
		[Description("The variable is being used for this loop and for the outer loop.")]
		public bool V3016
		{
			get { return CodeIsEnabled("V3016"); }
			set { ChangeInErrors("V3016", value); }
		}

		[Category("1. General Analysis")]
		[Description("A pattern was detected: A || (A && ...). The expression is excessive or contains a logical error.")]
		public bool V3017
		{
			get { return CodeIsEnabled("V3017"); }
			set { ChangeInErrors("V3017", value); }
		}

		[Description("Consider inspecting the application's logic. It's possible that 'else' keyword is missing.")]
		[Category("1. General Analysis")]
		public bool V3018
		{
			get { return CodeIsEnabled("V3018"); }
			set { ChangeInErrors("V3018", value); }
		}

		[Description("It is possible that an incorrect variable is compared with null after type conversion using 'as' keyword.")]
		[Category("1. General Analysis")]
		public bool V3019
		{
			get { return CodeIsEnabled("V3019"); }
			set { ChangeInErrors("V3019", value); }
		}

		[Description("An unconditional 'break/continue/return/goto' within a loop.")]
		[Category("1. General Analysis")]
		public bool V3020
		{
			get { return CodeIsEnabled("V3020"); }
			set { ChangeInErrors("V3020", value); }
		}

		[Description("There are two 'if' statements with identical conditional expressions. The first 'if' statement contains method return. This means that the second 'if' statement is senseless.")]
		[Category("1. General Analysis")]
		public bool V3021
		{
			get { return CodeIsEnabled("V3021"); }
			set { ChangeInErrors("V3021", value); }
		}

		/// <summary>
		/// Attribute order differs between properties, with Description sometimes before Category
		/// and sometimes after; C# attaches them the same way in either order.
		/// </summary>
		[Description("Expression is always true/false.")]
		[Category("1. General Analysis")]
		public bool V3022
		{
			get { return CodeIsEnabled("V3022"); }
			set { ChangeInErrors("V3022", value); }
		}

		[Description("Consider inspecting this expression. The expression is excessive or contains a misprint.")]
		[Category("1. General Analysis")]
		public bool V3023
		{
			get { return CodeIsEnabled("V3023"); }
			set { ChangeInErrors("V3023", value); }
		}

		[Category("1. General Analysis")]
		[Description("An odd precise comparison. Consider using a comparison with defined precision: Math.Abs(A - B) < Epsilon or Math.Abs(A - B) > Epsilon.")]
		public bool V3024
		{
			get { return CodeIsEnabled("V3024"); }
			set { ChangeInErrors("V3024", value); }
		}

		/// <summary>
		/// Description strings reach the user exactly as written, placeholders such as N and 'Foo'
		/// included; nothing here fills them in.
		/// </summary>
		[Description("Incorrect format. Consider checking the N format items of the 'Foo' function.")]
		[Category("1. General Analysis")]
		public bool V3025
		{
			get { return CodeIsEnabled("V3025"); }
			set { ChangeInErrors("V3025", value); }
		}

		[Description("The constant NN is being utilized. The resulting value could be inaccurate. Consider using the KK constant.")]
		[Category("1. General Analysis")]
		public bool V3026
		{
			get { return CodeIsEnabled("V3026"); }
			set { ChangeInErrors("V3026", value); }
		}

		[Description("The variable was utilized in the logical expression before it was verified against null in the same logical expression. ")]
		[Category("1. General Analysis")]
		public bool V3027
		{
			get { return CodeIsEnabled("V3027"); }
			set { ChangeInErrors("V3027", value); }
		}

		[Category("1. General Analysis")]
		[Description("Consider inspecting the 'for' operator. Initial and final values of the iterator are the same.")]
		public bool V3028
		{
			get { return CodeIsEnabled("V3028"); }
			set { ChangeInErrors("V3028", value); }
		}

		[Description("The conditional expressions of the 'if' operators situated alongside each other are identical.")]
		[Category("1. General Analysis")]
		public bool V3029
		{
			get { return CodeIsEnabled("V3029"); }
			set { ChangeInErrors("V3029", value); }
		}

		[Category("1. General Analysis")]
		[Description("Recurring check. This condition was already verified in previous line.")]
		public bool V3030
		{
			get { return CodeIsEnabled("V3030"); }
			set { ChangeInErrors("V3030", value); }
		}

		[Description("An excessive check can be simplified. The '||' operator is surrounded by opposite expressions 'x' and '!x'.")]
		[Category("1. General Analysis")]
		public bool V3031
		{
			get { return CodeIsEnabled("V3031"); }
			set { ChangeInErrors("V3031", value); }
		}

		[Description("Waiting on this expression is unreliable, as compiler may optimize some of the variables. Use volatile variable(s) or synchronization primitives to avoid this.")]
		[Category("1. General Analysis")]
		public bool V3032
		{
			get { return CodeIsEnabled("V3032"); }
			set { ChangeInErrors("V3032", value); }
		}

		[Category("1. General Analysis")]
		[Description("It is possible that this 'else' branch must apply to the previous 'if' statement.")]
		public bool V3033
		{
			get { return CodeIsEnabled("V3033"); }
			set { ChangeInErrors("V3033", value); }
		}
		
		[Description("Consider inspecting the expression. Probably '!=' or '== !' should be used here.")]
		[Category("1. General Analysis")]
		public bool V3034
		{
			get { return CodeIsEnabled("V3034"); }
			set { ChangeInErrors("V3034", value); }
		}

		[Category("1. General Analysis")]
		[Description("Consider inspecting the expression. Probably '+=' should be used here.")]
		public bool V3035
		{
			get { return CodeIsEnabled("V3035"); }
			set { ChangeInErrors("V3035", value); }
		}

		[Description("Consider inspecting the expression. Probably '-=' should be used here.")]
		[Category("1. General Analysis")]
		public bool V3036
		{
			get { return CodeIsEnabled("V3036"); }
			set { ChangeInErrors("V3036", value); }
		}

		[Category("1. General Analysis")]
		[Description("An odd sequence of assignments of this kind: A = B; B = A;")]
		public bool V3037
		{
			get { return CodeIsEnabled("V3037"); }
			set { ChangeInErrors("V3037", value); }
		}

		[Description("The 'first' argument of 'Foo' function is equal to the 'second' argument.")]
		[Category("1. General Analysis")]
		public bool V3038
		{
			get { return CodeIsEnabled("V3038"); }
			set { ChangeInErrors("V3038", value); }
		}

		[Category("1. General Analysis")]
		[Description("Consider inspecting the 'Foo' function call. Defining an absolute path to the file or directory is considered a poor style.")]
		public bool V3039
		{
			get { return CodeIsEnabled("V3039"); }
			set { ChangeInErrors("V3039", value); }
		}

		[Category("1. General Analysis")]
		[Description("The expression was implicitly cast from integer type to real type. Consider utilizing an explicit type cast to avoid the loss of a fractional part.")]
		public bool V3040
		{
			get { return CodeIsEnabled("V3040"); }
			set { ChangeInErrors("V3040", value); }
		}

		/// <summary>
		/// V3041 carries the same description text as V3040 but its own code, so each box still
		/// toggles a separate rule even though the grid shows identical help for both.
		/// </summary>
		[Description("The expression was implicitly cast from integer type to real type. Consider utilizing an explicit type cast to avoid the loss of a fractional part.")]
		[Category("1. General Analysis")]
		public bool V3041
		{
			// This is the last rule on the page; any rule added after it needs a property of the
			// same shape, with its code repeated in both accessor calls.
			get { return CodeIsEnabled("V3041"); }
			set { ChangeInErrors("V3041", value); }
		}

	}
}
