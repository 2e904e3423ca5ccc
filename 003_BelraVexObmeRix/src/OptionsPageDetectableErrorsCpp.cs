/*
 * Defines the C++ page of detectable-error options: an object whose public properties become grid
 * rows, each switching one diagnostic code, grouped by their Category strings. Each code property
 * is a thin pass-through. Its getter asks the inherited CodeIsEnabled about a code string equal to
 * the property's own name, and its setter hands the new value and that string to the inherited
 * ChangeInErrors, so this class keeps no per-code state. Four group switches read and write flags
 * on the shared SettingsManager.Instance.Settings object. The fifth, for the fails group, is
 * hidden, always reads false and only shows a message when set. GetPageName overrides the base
 * class to return this page's fixed name.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System;

namespace BelraVex.ObmeRix
{
  /// <summary>
  /// Represents the dialog box page that will be shown for C++ projects in Visual Studio's "options" window.
  /// </summary>
  public class OptionsPageDetectableErrorsCpp : OptionsPageDetectableErrors
  {
    /// <summary>
    /// Equals the number of properties in the "4. Customer Specific" category below (V2001 through
    /// V2013, 13 in all); adding or removing one there leaves this value out of step unless it is
    /// changed with them.
    /// </summary>
    public const int CSNum = 13;

    /// <summary>
    /// Override of the base-class hook for the page name; the returned text is a constant and does
    /// not depend on any setting or state.
    /// </summary>
    protected override String GetPageName()
    {
      return "Detectable Errors (C++)";
    }

    #region Disables groups
    /// <summary>
    /// Browsable(false) keeps this switch out of the grid, and its accessors make it inert: the
    /// getter always returns false and the setter only shows a message, so the fails group cannot
    /// be switched off through this property.
    /// </summary>
    [Description("Disable Fails")]
    [AnalysisGroupCategory("0. Fails")]
    [Browsable(false)]
    public Boolean DisableFailsAnalysis
    {
      get
      {
        return false;
      }
      set
      {
        // The incoming value is not stored anywhere; assigning true or false gives the same
        // message, and a later read still returns false.
        Utility.InformationMessage(Resources.UnableToDisableFails);
      }
    }

    /// <summary>
    /// Unlike the fails switch, this one is browsable and has no state of its own here; its
    /// AnalysisGroupCategory carries the same text as the Category of V501 to V735.
    /// </summary>
    [Description("Disable General Analysis (C++)")]
    [AnalysisGroupCategory("1. General Analysis")]
    public Boolean DisableGAAnalysis
    {
      get
      {
        // Reads through SettingsManager.Instance.Settings on every call, so the page holds no copy
        // of the flag.
        return SettingsManager.Instance.Settings.DisableGAAnalysis;
      }
      set
      {
        // Assigns straight onto the settings object; no validation, message or ChangeInErrors call
        // goes with the group switch.
        SettingsManager.Instance.Settings.DisableGAAnalysis = value;
      }
    }

    /// <summary>
    /// The Description spells "Optimisation" while the group text is "2. Optimization"; only the
    /// group text matches the Category of V801 to V815.
    /// </summary>
    [Description("Disable Optimisation")]
    [AnalysisGroupCategory("2. Optimization")]
    public Boolean DisableOPAnalysis
    {
      get
      {
        return SettingsManager.Instance.Settings.DisableOPAnalysis;
      }
      set
      {
        SettingsManager.Instance.Settings.DisableOPAnalysis = value;
      }
    }

    /// <summary>
    /// Group text "3. 64-bit" matches the Category of V101 to V303, which are declared after the
    /// optimization codes; placement in the grid follows the category text, not declaration order.
    /// </summary>
    [Description("Disable 64-bit")]
    [AnalysisGroupCategory("3. 64-bit")]
    public Boolean Disable64BitAnalysis
    {
      get
      {
        return SettingsManager.Instance.Settings.Disable64BitAnalysis;
      }
      set
      {
        SettingsManager.Instance.Settings.Disable64BitAnalysis = value;
      }
    }

    /// <summary>
    /// Group text matches the Category of V2001 to V2013, the 13 properties that CSNum counts.
    /// </summary>
    [Description("Disable Customer Specific")]
    [AnalysisGroupCategory("4. Customer Specific")]
    public Boolean DisableCSAnalysis
    {
      get
      {
        return SettingsManager.Instance.Settings.DisableCSAnalysis;
      }
      set
      {
        SettingsManager.Instance.Settings.DisableCSAnalysis = value;
      }
    }
    #endregion

    /// <summary>
    /// The eight Fails codes share "0. Fails" with the hidden DisableFailsAnalysis switch, so they
    /// can be set one by one even though the group as a whole cannot be disabled here.
    /// </summary>
    [Category("0. Fails")]
    [Description("A code fragment from 'file' cannot be analyzed.")]
    public bool V001
    {
      get
      {
        // No backing field: the value shown is whatever the inherited CodeIsEnabled returns for
        // "V001" each time the grid reads it.
        return CodeIsEnabled("V001");
      }
      set
      {
        // The new value goes to the inherited ChangeInErrors with the code; this string must stay
        // equal to the getter's, or the row would write one code and show another.
        ChangeInErrors("V001", value);
      }
    }

    /// <summary>
    /// No field backs V002; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("0. Fails")]
    [Description("Some diagnostic messages may contain incorrect line number.")]
    public bool V002
    {
      get
      {
        return CodeIsEnabled("V002");
      }
      set
      {
        ChangeInErrors("V002", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V003", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("0. Fails")]
    [Description("Unrecognized error found...")]
    public bool V003
    {
      get
      {
        return CodeIsEnabled("V003");
      }
      set
      {
        ChangeInErrors("V003", value);
      }
    }

    /// <summary>
    /// Although its text concerns the 64-bit rule set, V004 is grouped under "0. Fails", not "3.
    /// 64-bit", because only the Category string places it.
    /// </summary>
    [Category("0. Fails")]
    [Description("Diagnostics from the 64-bit rule set are not entirely accurate without the appropriate 64-bit compiler. Consider utilizing 64-bit compiler if possible.")]
    public bool V004
    {
      get
      {
        return CodeIsEnabled("V004");
      }
      set
      {
        ChangeInErrors("V004", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V005; the text is fixed and not built from
    /// settings.
    /// </summary>
    [Category("0. Fails")]
    [Description("Cannot determine active configuration for project. Please check projects and solution configurations.")]
    public bool V005
    {
      get
      {
        return CodeIsEnabled("V005");
      }
      set
      {
        ChangeInErrors("V005", value);
      }
    }

    /// <summary>
    /// V006 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("0. Fails")]
    [Description("File cannot be processed. Analysis aborted by timeout.")]
    public bool V006
    {
      get
      {
        return CodeIsEnabled("V006");
      }
      set
      {
        ChangeInErrors("V006", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V007 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("0. Fails")]
    [Description("Verification of CLR projects is not implemented. Incorrect diagnostics are possible.")]
    public bool V007
    {
      get
      {
        return CodeIsEnabled("V007");
      }
      set
      {
        ChangeInErrors("V007", value);
      }
    }

    /// <summary>
    /// Last of the eight Fails codes; all of them sit beside the hidden switch whose setter only
    /// shows a message.
    /// </summary>
    [Category("0. Fails")]
    [Description("Unable to start the analysis on this file.")]
    public bool V008
    {
      get
      {
        return CodeIsEnabled("V008");
      }
      set
      {
        ChangeInErrors("V008", value);
      }
    }

    /// <summary>
    /// First of the "1. General Analysis" codes, the group that DisableGAAnalysis names; every code
    /// down to V735 repeats this same get and set shape with its own code string.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("There are identical sub-expressions to the left and to the right of the 'foo' operator.")]
    public bool V501
    {
      get
      {
        return CodeIsEnabled("V501");
      }
      set
      {
        ChangeInErrors("V501", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V502", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Perhaps the '?:' operator works in a different way than it was expected. The '?:' operator has a lower priority than the 'foo' operator.")]
    public bool V502
    {
      get
      {
        return CodeIsEnabled("V502");
      }
      set
      {
        ChangeInErrors("V502", value);
      }
    }

    /// <summary>
    /// No field backs V503; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("This is a nonsensical comparison: pointer < 0.")]
    public bool V503
    {
      get
      {
        return CodeIsEnabled("V503");
      }
      set
      {
        ChangeInErrors("V503", value);
      }
    }

    /// <summary>
    /// Writing V504 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is highly probable that the semicolon ';' is missing after 'return' keyword.")]
    public bool V504
    {
      get
      {
        return CodeIsEnabled("V504");
      }
      set
      {
        ChangeInErrors("V504", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V505 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'alloca' function is used inside the loop. This can quickly overflow stack.")]
    public bool V505
    {
      get
      {
        return CodeIsEnabled("V505");
      }
      set
      {
        ChangeInErrors("V505", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V506; placeholder words such as 'X' stay
    /// literal.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Pointer to local variable 'X' is stored outside the scope of this variable. Such a pointer will become invalid.")]
    public bool V506
    {
      get
      {
        return CodeIsEnabled("V506");
      }
      set
      {
        ChangeInErrors("V506", value);
      }
    }

    /// <summary>
    /// V507 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Pointer to local array 'X' is stored outside the scope of this array. Such a pointer will become invalid.")]
    public bool V507
    {
      get
      {
        return CodeIsEnabled("V507");
      }
      set
      {
        ChangeInErrors("V507", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V508 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The use of 'new type(n)' pattern was detected. Probably meant: 'new type[n]'.")]
    public bool V508
    {
      get
      {
        return CodeIsEnabled("V508");
      }
      set
      {
        ChangeInErrors("V508", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V509 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'throw' operator inside the destructor should be placed within the try..catch block. Raising exception inside the destructor is illegal.")]
    public bool V509
    {
      get
      {
        return CodeIsEnabled("V509");
      }
      set
      {
        ChangeInErrors("V509", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V510", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'Foo' function is not expected to receive class-type variable as 'N' actual argument.")]
    public bool V510
    {
      get
      {
        return CodeIsEnabled("V510");
      }
      set
      {
        ChangeInErrors("V510", value);
      }
    }

    /// <summary>
    /// No field backs V511; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The sizeof() operator returns size of the pointer, and not of the array, in given expression.")]
    public bool V511
    {
      get
      {
        return CodeIsEnabled("V511");
      }
      set
      {
        ChangeInErrors("V511", value);
      }
    }

    /// <summary>
    /// Writing V512 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A call of the 'Foo' function will lead to a buffer overflow or underflow.")]
    public bool V512
    {
      get
      {
        return CodeIsEnabled("V512");
      }
      set
      {
        ChangeInErrors("V512", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V513 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Use _beginthreadex/_endthreadex functions instead of CreateThread/ExitThread functions.")]
    public bool V513
    {
      get
      {
        return CodeIsEnabled("V513");
      }
      set
      {
        ChangeInErrors("V513", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V514; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Dividing sizeof a pointer by another value. There is a probability of logical error presence.")]
    public bool V514
    {
      get
      {
        return CodeIsEnabled("V514");
      }
      set
      {
        ChangeInErrors("V514", value);
      }
    }

    /// <summary>
    /// V515 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'delete' operator is applied to non-pointer.")]
    public bool V515
    {
      get
      {
        return CodeIsEnabled("V515");
      }
      set
      {
        ChangeInErrors("V515", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V516 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting an odd expression. Non-null function pointer is compared to null.")]
    public bool V516
    {
      get
      {
        return CodeIsEnabled("V516");
      }
      set
      {
        ChangeInErrors("V516", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V517 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The use of 'if (A) {...} else if (A) {...}' pattern was detected. There is a probability of logical error presence.")]
    public bool V517
    {
      get
      {
        return CodeIsEnabled("V517");
      }
      set
      {
        ChangeInErrors("V517", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V518", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'malloc' function allocates strange amount of memory calculated by 'strlen(expr)'. Perhaps the correct variant is strlen(expr) + 1.")]
    public bool V518
    {
      get
      {
        return CodeIsEnabled("V518");
      }
      set
      {
        ChangeInErrors("V518", value);
      }
    }

    /// <summary>
    /// No field backs V519; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'x' variable is assigned values twice successively. Perhaps this is a mistake.")]
    public bool V519
    {
      get
      {
        return CodeIsEnabled("V519");
      }
      set
      {
        ChangeInErrors("V519", value);
      }
    }

    /// <summary>
    /// Writing V520 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The comma operator ',' in array index expression.")]
    public bool V520
    {
      get
      {
        return CodeIsEnabled("V520");
      }
      set
      {
        ChangeInErrors("V520", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V521 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Such expressions using the ',' operator are dangerous. Make sure the expression is correct.")]
    public bool V521
    {
      get
      {
        return CodeIsEnabled("V521");
      }
      set
      {
        ChangeInErrors("V521", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V522; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Dereferencing of the null pointer might take place.")]
    public bool V522
    {
      get
      {
        return CodeIsEnabled("V522");
      }
      set
      {
        ChangeInErrors("V522", value);
      }
    }

    /// <summary>
    /// V523 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'then' statement is equivalent to the 'else' statement.")]
    public bool V523
    {
      get
      {
        return CodeIsEnabled("V523");
      }
      set
      {
        ChangeInErrors("V523", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V524 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is odd that the body of 'Foo_1' function is fully equivalent to the body of 'Foo_2' function.")]
    public bool V524
    {
      get
      {
        return CodeIsEnabled("V524");
      }
      set
      {
        ChangeInErrors("V524", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V525 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The code containing the collection of similar blocks. Check items X, Y, Z, ... in lines N1, N2, N3, ...")]
    public bool V525
    {
      get
      {
        return CodeIsEnabled("V525");
      }
      set
      {
        ChangeInErrors("V525", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V526", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'strcmp' function returns 0 if corresponding strings are equal. Consider examining the condition for mistakes.")]
    public bool V526
    {
      get
      {
        return CodeIsEnabled("V526");
      }
      set
      {
        ChangeInErrors("V526", value);
      }
    }

    /// <summary>
    /// No field backs V527; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is odd that the 'zero' value is assigned to pointer. Probably meant: *ptr = zero.")]
    public bool V527
    {
      get
      {
        return CodeIsEnabled("V527");
      }
      set
      {
        ChangeInErrors("V527", value);
      }
    }

    /// <summary>
    /// Writing V528 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is odd that pointer is compared with the 'zero' value. Probably meant: *ptr != zero.")]
    public bool V528
    {
      get
      {
        return CodeIsEnabled("V528");
      }
      set
      {
        ChangeInErrors("V528", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V529 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Odd semicolon ';' after 'if/for/while' operator.")]
    public bool V529
    {
      get
      {
        return CodeIsEnabled("V529");
      }
      set
      {
        ChangeInErrors("V529", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V530; the word 'Foo' appears as written.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The return value of function 'Foo' is required to be utilized.")]
    public bool V530
    {
      get
      {
        return CodeIsEnabled("V530");
      }
      set
      {
        ChangeInErrors("V530", value);
      }
    }

    /// <summary>
    /// V531 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is odd that a sizeof() operator is multiplied by sizeof().")]
    public bool V531
    {
      get
      {
        return CodeIsEnabled("V531");
      }
      set
      {
        ChangeInErrors("V531", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V532 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the statement of '*pointer++' pattern. Probably meant: '(*pointer)++'.")]
    public bool V532
    {
      get
      {
        return CodeIsEnabled("V532");
      }
      set
      {
        ChangeInErrors("V532", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V533 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is likely that a wrong variable is being incremented inside the 'for' operator. Consider reviewing 'X'.")]
    public bool V533
    {
      get
      {
        return CodeIsEnabled("V533");
      }
      set
      {
        ChangeInErrors("V533", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V534", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is likely that a wrong variable is being compared inside the 'for' operator. Consider reviewing 'X'.")]
    public bool V534
    {
      get
      {
        return CodeIsEnabled("V534");
      }
      set
      {
        ChangeInErrors("V534", value);
      }
    }

    /// <summary>
    /// No field backs V535; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The variable 'X' is being used for this loop and for the outer loop.")]
    public bool V535
    {
      get
      {
        return CodeIsEnabled("V535");
      }
      set
      {
        ChangeInErrors("V535", value);
      }
    }

    /// <summary>
    /// Writing V536 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Be advised that the utilized constant value is represented by an octal form.")]
    public bool V536
    {
      get
      {
        return CodeIsEnabled("V536");
      }
      set
      {
        ChangeInErrors("V536", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V537 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider reviewing the correctness of 'X' item's usage.")]
    public bool V537
    {
      get
      {
        return CodeIsEnabled("V537");
      }
      set
      {
        ChangeInErrors("V537", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V538; "0x0B" here is plain text, not an escape.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The line contains control character 0x0B (vertical tabulation).")]
    public bool V538
    {
      get
      {
        return CodeIsEnabled("V538");
      }
      set
      {
        ChangeInErrors("V538", value);
      }
    }

    /// <summary>
    /// V539 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting iterators which are being passed as arguments to function 'Foo'.")]
    public bool V539
    {
      get
      {
        return CodeIsEnabled("V539");
      }
      set
      {
        ChangeInErrors("V539", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V540 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Member 'x' should point to string terminated by two 0 characters.")]
    public bool V540
    {
      get
      {
        return CodeIsEnabled("V540");
      }
      set
      {
        ChangeInErrors("V540", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V541 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is dangerous to print the string into itself.")]
    public bool V541
    {
      get
      {
        return CodeIsEnabled("V541");
      }
      set
      {
        ChangeInErrors("V541", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V542", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting an odd type cast: 'Type1' to ' Type2'.")]
    public bool V542
    {
      get
      {
        return CodeIsEnabled("V542");
      }
      set
      {
        ChangeInErrors("V542", value);
      }
    }

    /// <summary>
    /// No field backs V543; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is odd that value 'X' is assigned to the variable 'Y' of HRESULT type.")]
    public bool V543
    {
      get
      {
        return CodeIsEnabled("V543");
      }
      set
      {
        ChangeInErrors("V543", value);
      }
    }

    /// <summary>
    /// Writing V544 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is odd that the value 'X' of HRESULT type is compared with 'Y'.")]
    public bool V544
    {
      get
      {
        return CodeIsEnabled("V544");
      }
      set
      {
        ChangeInErrors("V544", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V545 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Such conditional expression of 'if' operator is incorrect for the HRESULT type value 'Foo'. The SUCCEEDED or FAILED macro should be used instead.")]
    public bool V545
    {
      get
      {
        return CodeIsEnabled("V545");
      }
      set
      {
        ChangeInErrors("V545", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V546; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Member of a class is initialized by itself: 'Foo(Foo)'.")]
    public bool V546
    {
      get
      {
        return CodeIsEnabled("V546");
      }
      set
      {
        ChangeInErrors("V546", value);
      }
    }

    /// <summary>
    /// V547 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Expression is always true/false.")]
    public bool V547
    {
      get
      {
        return CodeIsEnabled("V547");
      }
      set
      {
        ChangeInErrors("V547", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V548 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider reviewing type casting. TYPE X[][] in not equivalent to TYPE **X.")]
    public bool V548
    {
      get
      {
        return CodeIsEnabled("V548");
      }
      set
      {
        ChangeInErrors("V548", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V549 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'first' argument of 'Foo' function is equal to the 'second' argument.")]
    public bool V549
    {
      get
      {
        return CodeIsEnabled("V549");
      }
      set
      {
        ChangeInErrors("V549", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V550", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An odd precise comparison. It's probably better to use a comparison with defined precision: fabs(A - B) < Epsilon or fabs(A - B) > Epsilon.")]
    public bool V550
    {
      get
      {
        return CodeIsEnabled("V550");
      }
      set
      {
        ChangeInErrors("V550", value);
      }
    }

    /// <summary>
    /// No field backs V551; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The code under this 'case' label is unreachable.")]
    public bool V551
    {
      get
      {
        return CodeIsEnabled("V551");
      }
      set
      {
        ChangeInErrors("V551", value);
      }
    }

    /// <summary>
    /// Writing V552 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A bool type variable is being incremented. Perhaps another variable should be incremented instead.")]
    public bool V552
    {
      get
      {
        return CodeIsEnabled("V552");
      }
      set
      {
        ChangeInErrors("V552", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V553 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The length of function's body or class's declaration is more than 2000 lines long. You should consider refactoring the code.")]
    public bool V553
    {
      get
      {
        return CodeIsEnabled("V553");
      }
      set
      {
        ChangeInErrors("V553", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V554; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Incorrect use of smart pointer.")]
    public bool V554
    {
      get
      {
        return CodeIsEnabled("V554");
      }
      set
      {
        ChangeInErrors("V554", value);
      }
    }

    /// <summary>
    /// V555 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The expression of the 'A - B > 0' kind will work as 'A != B'.")]
    public bool V555
    {
      get
      {
        return CodeIsEnabled("V555");
      }
      set
      {
        ChangeInErrors("V555", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V556 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The values of different enum types are compared.")]
    public bool V556
    {
      get
      {
        return CodeIsEnabled("V556");
      }
      set
      {
        ChangeInErrors("V556", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V557 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Array overrun is possible.")]
    public bool V557
    {
      get
      {
        return CodeIsEnabled("V557");
      }
      set
      {
        ChangeInErrors("V557", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V558", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Function returns the pointer/reference to temporary local object.")]
    public bool V558
    {
      get
      {
        return CodeIsEnabled("V558");
      }
      set
      {
        ChangeInErrors("V558", value);
      }
    }

    /// <summary>
    /// No field backs V559; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Suspicious assignment inside the condition expression of 'if/while/for' operator.")]
    public bool V559
    {
      get
      {
        return CodeIsEnabled("V559");
      }
      set
      {
        ChangeInErrors("V559", value);
      }
    }

    /// <summary>
    /// Writing V560 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A part of conditional expression is always true/false.")]
    public bool V560
    {
      get
      {
        return CodeIsEnabled("V560");
      }
      set
      {
        ChangeInErrors("V560", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V561 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It's probably better to assign value to 'foo' variable than to declare it anew.")]
    public bool V561
    {
      get
      {
        return CodeIsEnabled("V561");
      }
      set
      {
        ChangeInErrors("V561", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V562; 'N' appears as written.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It's odd to compare a bool type value with a value of N.")]
    public bool V562
    {
      get
      {
        return CodeIsEnabled("V562");
      }
      set
      {
        ChangeInErrors("V562", value);
      }
    }

    /// <summary>
    /// V563 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is possible that this 'else' branch must apply to the previous 'if' statement.")]
    public bool V563
    {
      get
      {
        return CodeIsEnabled("V563");
      }
      set
      {
        ChangeInErrors("V563", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V564 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The '&' or '|' operator is applied to bool type value. You've probably forgotten to include parentheses or intended to use the '&&' or '||' operator.")]
    public bool V564
    {
      get
      {
        return CodeIsEnabled("V564");
      }
      set
      {
        ChangeInErrors("V564", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V565 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An empty exception handler. Silent suppression of exceptions can hide the presence of bugs in source code during testing.")]
    public bool V565
    {
      get
      {
        return CodeIsEnabled("V565");
      }
      set
      {
        ChangeInErrors("V565", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V566", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The integer constant is converted to pointer. Possibly an error or a bad coding style.")]
    public bool V566
    {
      get
      {
        return CodeIsEnabled("V566");
      }
      set
      {
        ChangeInErrors("V566", value);
      }
    }

    /// <summary>
    /// No field backs V567; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Undefined behavior. The variable is modified while being used twice between sequence points.")]
    public bool V567
    {
      get
      {
        return CodeIsEnabled("V567");
      }
      set
      {
        ChangeInErrors("V567", value);
      }
    }

    /// <summary>
    /// Writing V568 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It's odd that the argument of sizeof() operator is the expression.")]
    public bool V568
    {
      get
      {
        return CodeIsEnabled("V568");
      }
      set
      {
        ChangeInErrors("V568", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V569 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Truncation of constant value.")]
    public bool V569
    {
      get
      {
        return CodeIsEnabled("V569");
      }
      set
      {
        ChangeInErrors("V569", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V570; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The variable is assigned to itself.")]
    public bool V570
    {
      get
      {
        return CodeIsEnabled("V570");
      }
      set
      {
        ChangeInErrors("V570", value);
      }
    }

    /// <summary>
    /// V571 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Recurring check. This condition was already verified in previous line.")]
    public bool V571
    {
      get
      {
        return CodeIsEnabled("V571");
      }
      set
      {
        ChangeInErrors("V571", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V572 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is odd that the object which was created using 'new' operator is immediately cast to another type.")]
    public bool V572
    {
      get
      {
        return CodeIsEnabled("V572");
      }
      set
      {
        ChangeInErrors("V572", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V573 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Uninitialized variable 'Foo' was used. The variable was used to initialize itself.")]
    public bool V573
    {
      get
      {
        return CodeIsEnabled("V573");
      }
      set
      {
        ChangeInErrors("V573", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V574", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The pointer is used simultaneously as an array and as a pointer to single object.")]
    public bool V574
    {
      get
      {
        return CodeIsEnabled("V574");
      }
      set
      {
        ChangeInErrors("V574", value);
      }
    }

    /// <summary>
    /// No field backs V575; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Function receives an odd argument.")]
    public bool V575
    {
      get
      {
        return CodeIsEnabled("V575");
      }
      set
      {
        ChangeInErrors("V575", value);
      }
    }

    /// <summary>
    /// Writing V576 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Incorrect format. Consider checking the N actual argument of the 'Foo' function.")]
    public bool V576
    {
      get
      {
        return CodeIsEnabled("V576");
      }
      set
      {
        ChangeInErrors("V576", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V577 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Label is present inside a switch(). It is possible that these are misprints and 'default:' operator should be used instead.")]
    public bool V577
    {
      get
      {
        return CodeIsEnabled("V577");
      }
      set
      {
        ChangeInErrors("V577", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V578; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An odd bitwise operation detected. Consider verifying it.")]
    public bool V578
    {
      get
      {
        return CodeIsEnabled("V578");
      }
      set
      {
        ChangeInErrors("V578", value);
      }
    }

    /// <summary>
    /// V579 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'Foo' function receives the pointer and its size as arguments. It is possibly a mistake. Inspect the N argument.")]
    public bool V579
    {
      get
      {
        return CodeIsEnabled("V579");
      }
      set
      {
        ChangeInErrors("V579", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V580 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An odd explicit type casting. Consider verifying it.")]
    public bool V580
    {
      get
      {
        return CodeIsEnabled("V580");
      }
      set
      {
        ChangeInErrors("V580", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V581 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The conditional expressions of the 'if' operators situated alongside each other are identical.")]
    public bool V581
    {
      get
      {
        return CodeIsEnabled("V581");
      }
      set
      {
        ChangeInErrors("V581", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V582", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider reviewing the source code which operates the container.")]
    public bool V582
    {
      get
      {
        return CodeIsEnabled("V582");
      }
      set
      {
        ChangeInErrors("V582", value);
      }
    }

    /// <summary>
    /// No field backs V583; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The '?:' operator, regardless of its conditional expression, always returns one and the same value.")]
    public bool V583
    {
      get
      {
        return CodeIsEnabled("V583");
      }
      set
      {
        ChangeInErrors("V583", value);
      }
    }

    /// <summary>
    /// Writing V584 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The same value is present on both sides of the operator. The expression is incorrect or it can be simplified.")]
    public bool V584
    {
      get
      {
        return CodeIsEnabled("V584");
      }
      set
      {
        ChangeInErrors("V584", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V585 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An attempt to release the memory in which the 'Foo' local variable is stored.")]
    public bool V585
    {
      get
      {
        return CodeIsEnabled("V585");
      }
      set
      {
        ChangeInErrors("V585", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V586; 'Foo' appears as written.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'Foo' function is called twice for deallocation of the same resource.")]
    public bool V586
    {
      get
      {
        return CodeIsEnabled("V586");
      }
      set
      {
        ChangeInErrors("V586", value);
      }
    }

    /// <summary>
    /// V587 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An odd sequence of assignments of this kind: A = B; B = A;.")]
    public bool V587
    {
      get
      {
        return CodeIsEnabled("V587");
      }
      set
      {
        ChangeInErrors("V587", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V588 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The expression of the 'A =+ B' kind is utilized. Consider reviewing it, as it is possible that 'A += B' was meant.")]
    public bool V588
    {
      get
      {
        return CodeIsEnabled("V588");
      }
      set
      {
        ChangeInErrors("V588", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V589 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The expression of the 'A =- B' kind is utilized. Consider reviewing it, as it is possible that 'A -= B' was meant.")]
    public bool V589
    {
      get
      {
        return CodeIsEnabled("V589");
      }
      set
      {
        ChangeInErrors("V589", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V590", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting this expression. The expression is excessive or contains a misprint.")]
    public bool V590
    {
      get
      {
        return CodeIsEnabled("V590");
      }
      set
      {
        ChangeInErrors("V590", value);
      }
    }

    /// <summary>
    /// No field backs V591; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Non-void function should return a value.")]
    public bool V591
    {
      get
      {
        return CodeIsEnabled("V591");
      }
      set
      {
        ChangeInErrors("V591", value);
      }
    }

    /// <summary>
    /// Writing V592 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The expression was enclosed by parentheses twice: ((expression)). One pair of parentheses is unnecessary or misprint is present.")]
    public bool V592
    {
      get
      {
        return CodeIsEnabled("V592");
      }
      set
      {
        ChangeInErrors("V592", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V593 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider reviewing the expression of the 'A = B == C' kind. The expression is calculated as following: 'A = (B == C)'.")]
    public bool V593
    {
      get
      {
        return CodeIsEnabled("V593");
      }
      set
      {
        ChangeInErrors("V593", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V594; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The pointer steps out of array's bounds.")]
    public bool V594
    {
      get
      {
        return CodeIsEnabled("V594");
      }
      set
      {
        ChangeInErrors("V594", value);
      }
    }

    /// <summary>
    /// V595 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The pointer was utilized before it was verified against nullptr.")]
    public bool V595
    {
      get
      {
        return CodeIsEnabled("V595");
      }
      set
      {
        ChangeInErrors("V595", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V596 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The object was created but it is not being used. The 'throw' keyword could be missing.")]
    public bool V596
    {
      get
      {
        return CodeIsEnabled("V596");
      }
      set
      {
        ChangeInErrors("V596", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V597 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The compiler could delete the 'memset' function call, which is used to flush 'Foo' buffer. The RtlSecureZeroMemory() function should be used to erase the private data.")]
    public bool V597
    {
      get
      {
        return CodeIsEnabled("V597");
      }
      set
      {
        ChangeInErrors("V597", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V598", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'memset/memcpy' function is used to nullify/copy the fields of 'Foo' class. Virtual table pointer will be damaged by this.")]
    public bool V598
    {
      get
      {
        return CodeIsEnabled("V598");
      }
      set
      {
        ChangeInErrors("V598", value);
      }
    }

    /// <summary>
    /// No field backs V599; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The virtual destructor is not present, although the 'Foo' class contains virtual functions.")]
    public bool V599
    {
      get
      {
        return CodeIsEnabled("V599");
      }
      set
      {
        ChangeInErrors("V599", value);
      }
    }

    /// <summary>
    /// Writing V600 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the condition. The 'Foo' pointer is always not equal to NULL.")]
    public bool V600
    {
      get
      {
        return CodeIsEnabled("V600");
      }
      set
      {
        ChangeInErrors("V600", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V601 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An odd implicit type casting.")]
    public bool V601
    {
      get
      {
        return CodeIsEnabled("V601");
      }
      set
      {
        ChangeInErrors("V601", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V602; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting this expression. '<' possibly should be replaced with '<<'.")]
    public bool V602
    {
      get
      {
        return CodeIsEnabled("V602");
      }
      set
      {
        ChangeInErrors("V602", value);
      }
    }

    /// <summary>
    /// V603 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The object was created but it is not being used. If you wish to call constructor, 'this->Foo::Foo(....)' should be used.")]
    public bool V603
    {
      get
      {
        return CodeIsEnabled("V603");
      }
      set
      {
        ChangeInErrors("V603", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V604 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is odd that the number of iterations in the loop equals to the size of the pointer.")]
    public bool V604
    {
      get
      {
        return CodeIsEnabled("V604");
      }
      set
      {
        ChangeInErrors("V604", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V605 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider verifying the expression. An unsigned value is compared to the number -NN.")]
    public bool V605
    {
      get
      {
        return CodeIsEnabled("V605");
      }
      set
      {
        ChangeInErrors("V605", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V606", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Ownerless token 'Foo'.")]
    public bool V606
    {
      get
      {
        return CodeIsEnabled("V606");
      }
      set
      {
        ChangeInErrors("V606", value);
      }
    }

    /// <summary>
    /// No field backs V607; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Ownerless expression 'Foo'.")]
    public bool V607
    {
      get
      {
        return CodeIsEnabled("V607");
      }
      set
      {
        ChangeInErrors("V607", value);
      }
    }

    /// <summary>
    /// Writing V608 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Recurring sequence of explicit type casts.")]
    public bool V608
    {
      get
      {
        return CodeIsEnabled("V608");
      }
      set
      {
        ChangeInErrors("V608", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V609 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Divide or mod by zero.")]
    public bool V609
    {
      get
      {
        return CodeIsEnabled("V609");
      }
      set
      {
        ChangeInErrors("V609", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V610; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Undefined behavior. Check the shift operator.")]
    public bool V610
    {
      get
      {
        return CodeIsEnabled("V610");
      }
      set
      {
        ChangeInErrors("V610", value);
      }
    }

    /// <summary>
    /// V611 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The memory allocation and deallocation methods are incompatible.")]
    public bool V611
    {
      get
      {
        return CodeIsEnabled("V611");
      }
      set
      {
        ChangeInErrors("V611", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V612 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An unconditional 'break/continue/return/goto' within a loop.")]
    public bool V612
    {
      get
      {
        return CodeIsEnabled("V612");
      }
      set
      {
        ChangeInErrors("V612", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V613 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Strange pointer arithmetic with 'malloc/new'.")]
    public bool V613
    {
      get
      {
        return CodeIsEnabled("V613");
      }
      set
      {
        ChangeInErrors("V613", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V614", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Uninitialized variable 'Foo' used.")]
    public bool V614
    {
      get
      {
        return CodeIsEnabled("V614");
      }
      set
      {
        ChangeInErrors("V614", value);
      }
    }

    /// <summary>
    /// No field backs V615; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An odd explicit conversion from 'float *' type to 'double *' type.")]
    public bool V615
    {
      get
      {
        return CodeIsEnabled("V615");
      }
      set
      {
        ChangeInErrors("V615", value);
      }
    }

    /// <summary>
    /// Writing V616 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'Foo' named constant with the value of 0 is used in the bitwise operation.")]
    public bool V616
    {
      get
      {
        return CodeIsEnabled("V616");
      }
      set
      {
        ChangeInErrors("V616", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V617 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the condition. An argument of the '|' bitwise operation always contains a non-zero value.")]
    public bool V617
    {
      get
      {
        return CodeIsEnabled("V617");
      }
      set
      {
        ChangeInErrors("V617", value);
      }
    }

    /// <summary>
    /// In this Description the \" escapes put literal double quotes around %s in the help text, so
    /// it reads printf("%s", str).
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It's dangerous to call the 'Foo' function in such a manner, as the line being passed could contain format specification. The example of the safe code: printf(\"%s\", str);")]
    public bool V618
    {
      get
      {
        return CodeIsEnabled("V618");
      }
      set
      {
        ChangeInErrors("V618", value);
      }
    }

    /// <summary>
    /// V619 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An array is being utilized as a pointer to single object.")]
    public bool V619
    {
      get
      {
        return CodeIsEnabled("V619");
      }
      set
      {
        ChangeInErrors("V619", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V620 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It's unusual that the expression of sizeof(T)*N kind is being summed with the pointer to T type.")]
    public bool V620
    {
      get
      {
        return CodeIsEnabled("V620");
      }
      set
      {
        ChangeInErrors("V620", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V621 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the 'for' operator. It's possible that the loop will be executed incorrectly or won't be executed at all.")]
    public bool V621
    {
      get
      {
        return CodeIsEnabled("V621");
      }
      set
      {
        ChangeInErrors("V621", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V622", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the 'switch' statement. It's possible that the first 'case' operator is missing.")]
    public bool V622
    {
      get
      {
        return CodeIsEnabled("V622");
      }
      set
      {
        ChangeInErrors("V622", value);
      }
    }

    /// <summary>
    /// No field backs V623; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the '?:' operator. A temporary object is being created and subsequently destroyed.")]
    public bool V623
    {
      get
      {
        return CodeIsEnabled("V623");
      }
      set
      {
        ChangeInErrors("V623", value);
      }
    }

    /// <summary>
    /// Writing V624 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The constant NN is being utilized. The resulting value could be inaccurate. Consider using the M_NN constant from <math.h>.")]
    public bool V624
    {
      get
      {
        return CodeIsEnabled("V624");
      }
      set
      {
        ChangeInErrors("V624", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V625 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the 'for' operator. Initial and final values of the iterator are the same.")]
    public bool V625
    {
      get
      {
        return CodeIsEnabled("V625");
      }
      set
      {
        ChangeInErrors("V625", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V626; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider checking for misprints. It's possible that ',' should be replaced by ';'.")]
    public bool V626
    {
      get
      {
        return CodeIsEnabled("V626");
      }
      set
      {
        ChangeInErrors("V626", value);
      }
    }

    /// <summary>
    /// V627 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the expression. The argument of sizeof() is the macro which expands to a number.")]
    public bool V627
    {
      get
      {
        return CodeIsEnabled("V627");
      }
      set
      {
        ChangeInErrors("V627", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V628 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It's possible that the line was commented out improperly, thus altering the program's operation logics.")]
    public bool V628
    {
      get
      {
        return CodeIsEnabled("V628");
      }
      set
      {
        ChangeInErrors("V628", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V629 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the expression. Bit shifting of the 32-bit value with a subsequent expansion to the 64-bit type.")]
    public bool V629
    {
      get
      {
        return CodeIsEnabled("V629");
      }
      set
      {
        ChangeInErrors("V629", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V630", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'malloc' function is used to allocate memory for an array of objects which are classes containing constructors/destructors.")]
    public bool V630
    {
      get
      {
        return CodeIsEnabled("V630");
      }
      set
      {
        ChangeInErrors("V630", value);
      }
    }

    /// <summary>
    /// No field backs V631; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the 'Foo' function call. Defining an absolute path to the file or directory is considered a poor style.")]
    public bool V631
    {
      get
      {
        return CodeIsEnabled("V631");
      }
      set
      {
        ChangeInErrors("V631", value);
      }
    }

    /// <summary>
    /// Writing V632 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the NN argument of the 'Foo' function. It is odd that the argument is of the 'T' type.")]
    public bool V632
    {
      get
      {
        return CodeIsEnabled("V632");
      }
      set
      {
        ChangeInErrors("V632", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V633 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the expression. Probably the '!=' should be used here.")]
    public bool V633
    {
      get
      {
        return CodeIsEnabled("V633");
      }
      set
      {
        ChangeInErrors("V633", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V634; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The priority of the '+' operation is higher than that of the '<<' operation. It's possible that parentheses should be used in the expression.")]
    public bool V634
    {
      get
      {
        return CodeIsEnabled("V634");
      }
      set
      {
        ChangeInErrors("V634", value);
      }
    }

    /// <summary>
    /// V635 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the expression. The length should probably be multiplied by the sizeof(wchar_t).")]
    public bool V635
    {
      get
      {
        return CodeIsEnabled("V635");
      }
      set
      {
        ChangeInErrors("V635", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V636 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The expression was implicitly cast from integer type to real type. Consider utilizing an explicit type cast to avoid overflow or loss of a fractional part.")]
    public bool V636
    {
      get
      {
        return CodeIsEnabled("V636");
      }
      set
      {
        ChangeInErrors("V636", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V637 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Two opposite conditions were encountered. The second condition is always false.")]
    public bool V637
    {
      get
      {
        return CodeIsEnabled("V637");
      }
      set
      {
        ChangeInErrors("V637", value);
      }
    }

    /// <summary>
    /// Each doubled backslash in this C# literal yields one backslash, so the help text shows \0xNN
    /// and \xNN.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A terminal null is present inside a string. The '\\0xNN' characters were encountered. Probably meant: '\\xNN'.")]
    public bool V638
    {
      get
      {
        return CodeIsEnabled("V638");
      }
      set
      {
        ChangeInErrors("V638", value);
      }
    }

    /// <summary>
    /// No field backs V639; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the expression for function call. It is possible that one of the closing ')' brackets was positioned incorrectly.")]
    public bool V639
    {
      get
      {
        return CodeIsEnabled("V639");
      }
      set
      {
        ChangeInErrors("V639", value);
      }
    }

    /// <summary>
    /// Writing V640 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The code's operational logic does not correspond with its formatting.")]
    public bool V640
    {
      get
      {
        return CodeIsEnabled("V640");
      }
      set
      {
        ChangeInErrors("V640", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V641 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The size of the allocated memory buffer is not a multiple of the element size.")]
    public bool V641
    {
      get
      {
        return CodeIsEnabled("V641");
      }
      set
      {
        ChangeInErrors("V641", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V642; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Saving the function result inside the 'byte' type variable is inappropriate. The significant bits could be lost breaking the program's logic.")]
    public bool V642
    {
      get
      {
        return CodeIsEnabled("V642");
      }
      set
      {
        ChangeInErrors("V642", value);
      }
    }

    /// <summary>
    /// V643 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Unusual pointer arithmetic. The value of the 'char' type is being added to the string pointer.")]
    public bool V643
    {
      get
      {
        return CodeIsEnabled("V643");
      }
      set
      {
        ChangeInErrors("V643", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V644 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A suspicious function declaration. It is possible that the T type object was meant to be created.")]
    public bool V644
    {
      get
      {
        return CodeIsEnabled("V644");
      }
      set
      {
        ChangeInErrors("V644", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V645 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The function call could lead to the buffer overflow. The bounds should not contain the size of the buffer, but a number of characters it can hold.")]
    public bool V645
    {
      get
      {
        return CodeIsEnabled("V645");
      }
      set
      {
        ChangeInErrors("V645", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V646", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the application's logic. It's possible that 'else' keyword is missing.")]
    public bool V646
    {
      get
      {
        return CodeIsEnabled("V646");
      }
      set
      {
        ChangeInErrors("V646", value);
      }
    }

    /// <summary>
    /// No field backs V647; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The value of 'A' type is assigned to the pointer of 'B' type.")]
    public bool V647
    {
      get
      {
        return CodeIsEnabled("V647");
      }
      set
      {
        ChangeInErrors("V647", value);
      }
    }

    /// <summary>
    /// Writing V648 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Priority of the '&&' operation is higher than that of the '||' operation.")]
    public bool V648
    {
      get
      {
        return CodeIsEnabled("V648");
      }
      set
      {
        ChangeInErrors("V648", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V649 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("There are two 'if' statements with identical conditional expressions. The first 'if' statement contains function return. This means that the second 'if' statement is senseless.")]
    public bool V649
    {
      get
      {
        return CodeIsEnabled("V649");
      }
      set
      {
        ChangeInErrors("V649", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V650; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Type casting operation is utilized 2 times in succession. Next, the '+' operation is executed. Probably meant: (T1)((T2)a + b).")]
    public bool V650
    {
      get
      {
        return CodeIsEnabled("V650");
      }
      set
      {
        ChangeInErrors("V650", value);
      }
    }

    /// <summary>
    /// V651 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An odd operation of the 'sizeof(X)/sizeof(T)' kind is performed, where 'X' is of the 'class' type.")]
    public bool V651
    {
      get
      {
        return CodeIsEnabled("V651");
      }
      set
      {
        ChangeInErrors("V651", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V652 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The operation is executed 3 or more times in succession.")]
    public bool V652
    {
      get
      {
        return CodeIsEnabled("V652");
      }
      set
      {
        ChangeInErrors("V652", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V653 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A suspicious string consisting of two parts is used for array initialization. It is possible that a comma is missing.")]
    public bool V653
    {
      get
      {
        return CodeIsEnabled("V653");
      }
      set
      {
        ChangeInErrors("V653", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V654", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The condition of loop is always true/false.")]
    public bool V654
    {
      get
      {
        return CodeIsEnabled("V654");
      }
      set
      {
        ChangeInErrors("V654", value);
      }
    }

    /// <summary>
    /// No field backs V655; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The strings were concatenated but are not utilized. Consider inspecting the expression.")]
    public bool V655
    {
      get
      {
        return CodeIsEnabled("V655");
      }
      set
      {
        ChangeInErrors("V655", value);
      }
    }

    /// <summary>
    /// Writing V656 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Variables are initialized through the call to the same function. It's probably an error or un-optimized code.")]
    public bool V656
    {
      get
      {
        return CodeIsEnabled("V656");
      }
      set
      {
        ChangeInErrors("V656", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V657 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It's odd that this function always returns one and the same value of NN.")]
    public bool V657
    {
      get
      {
        return CodeIsEnabled("V657");
      }
      set
      {
        ChangeInErrors("V657", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V658; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A value is being subtracted from the unsigned variable. This can result in an overflow. In such a case, the comparison operation can potentially behave unexpectedly.")]
    public bool V658
    {
      get
      {
        return CodeIsEnabled("V658");
      }
      set
      {
        ChangeInErrors("V658", value);
      }
    }

    /// <summary>
    /// V659 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Declarations of functions with 'Foo' name differ in the 'const' keyword only, but the bodies of these functions have different composition. This is suspicious and can possibly be an error.")]
    public bool V659
    {
      get
      {
        return CodeIsEnabled("V659");
      }
      set
      {
        ChangeInErrors("V659", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V660 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The program contains an unused label and a function call: 'CC:AA()'. It's possible that the following was intended: 'CC::AA()'.")]
    public bool V660
    {
      get
      {
        return CodeIsEnabled("V660");
      }
      set
      {
        ChangeInErrors("V660", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V661 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A suspicious expression 'A[B < C]'. Probably meant 'A[B] < C'.")]
    public bool V661
    {
      get
      {
        return CodeIsEnabled("V661");
      }
      set
      {
        ChangeInErrors("V661", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V662", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the loop expression. Different containers are utilized for setting up initial and final values of the iterator.")]
    public bool V662
    {
      get
      {
        return CodeIsEnabled("V662");
      }
      set
      {
        ChangeInErrors("V662", value);
      }
    }

    /// <summary>
    /// No field backs V663; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Infinite loop is possible. The 'cin.eof()' condition is insufficient to break from the loop. Consider adding the 'cin.fail()' function call to the conditional expression.")]
    public bool V663
    {
      get
      {
        return CodeIsEnabled("V663");
      }
      set
      {
        ChangeInErrors("V663", value);
      }
    }

    /// <summary>
    /// Writing V664 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The pointer is being dereferenced on the initialization list before it is verified against null inside the body of the constructor function.")]
    public bool V664
    {
      get
      {
        return CodeIsEnabled("V664");
      }
      set
      {
        ChangeInErrors("V664", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V665 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Possibly, the usage of '#pragma warning(default: X)' is incorrect in this context. The '#pragma warning(push/pop)' should be used instead.")]
    public bool V665
    {
      get
      {
        return CodeIsEnabled("V665");
      }
      set
      {
        ChangeInErrors("V665", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V666; 'NN' and 'YY' appear as written.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting NN argument of the function 'Foo'. It is possible that the value does not correspond with the length of a string which was passed with the YY argument.")]
    public bool V666
    {
      get
      {
        return CodeIsEnabled("V666");
      }
      set
      {
        ChangeInErrors("V666", value);
      }
    }

    /// <summary>
    /// V667 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'throw' operator does not possess any arguments and is not situated within the 'catch' block.")]
    public bool V667
    {
      get
      {
        return CodeIsEnabled("V667");
      }
      set
      {
        ChangeInErrors("V667", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V668 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("There is no sense in testing the pointer against null, as the memory was allocated using the 'new' operator. The exception will be generated in the case of memory allocation error.")]
    public bool V668
    {
      get
      {
        return CodeIsEnabled("V668");
      }
      set
      {
        ChangeInErrors("V668", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V669 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The argument is a non-constant reference. The analyzer is unable to determine the position at which this argument is being modified. It is possible that the function contains an error.")]
    public bool V669
    {
      get
      {
        return CodeIsEnabled("V669");
      }
      set
      {
        ChangeInErrors("V669", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V670", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An uninitialized class member is used to initialize another member. Remember that members are initialized in the order of their declarations inside a class.")]
    public bool V670
    {
      get
      {
        return CodeIsEnabled("V670");
      }
      set
      {
        ChangeInErrors("V670", value);
      }
    }

    /// <summary>
    /// No field backs V671; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is possible that the 'swap' function interchanges a variable with itself.")]
    public bool V671
    {
      get
      {
        return CodeIsEnabled("V671");
      }
      set
      {
        ChangeInErrors("V671", value);
      }
    }

    /// <summary>
    /// Writing V672 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("There is probably no need in creating a new variable here. One of the function's arguments possesses the same name and this argument is a reference.")]
    public bool V672
    {
      get
      {
        return CodeIsEnabled("V672");
      }
      set
      {
        ChangeInErrors("V672", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V673 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("More than N bits are required to store the value, but the expression evaluates to the T type which can only hold K bits.")]
    public bool V673
    {
      get
      {
        return CodeIsEnabled("V673");
      }
      set
      {
        ChangeInErrors("V673", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V674; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The expression contains a suspicious mix of integer and real types.")]
    public bool V674
    {
      get
      {
        return CodeIsEnabled("V674");
      }
      set
      {
        ChangeInErrors("V674", value);
      }
    }

    /// <summary>
    /// V675 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Writing into the read-only memory.")]
    public bool V675
    {
      get
      {
        return CodeIsEnabled("V675");
      }
      set
      {
        ChangeInErrors("V675", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V676 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is incorrect to compare the variable of BOOL type with TRUE.")]
    public bool V676
    {
      get
      {
        return CodeIsEnabled("V676");
      }
      set
      {
        ChangeInErrors("V676", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V677 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Custom declaration of a standard type. The declaration from system header files should be used instead.")]
    public bool V677
    {
      get
      {
        return CodeIsEnabled("V677");
      }
      set
      {
        ChangeInErrors("V677", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V678", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An object is used as an argument to its own method. Consider checking the first actual argument of the 'Foo' function.")]
    public bool V678
    {
      get
      {
        return CodeIsEnabled("V678");
      }
      set
      {
        ChangeInErrors("V678", value);
      }
    }

    /// <summary>
    /// No field backs V679; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'X' variable was not initialized. This variable is passed by a reference to the 'Foo' function in which its value will be utilized.")]
    public bool V679
    {
      get
      {
        return CodeIsEnabled("V679");
      }
      set
      {
        ChangeInErrors("V679", value);
      }
    }

    /// <summary>
    /// Writing V680 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'delete A, B' expression only destroys the 'A' object. Then the ',' operator returns a resulting value from the right side of the expression.")]
    public bool V680
    {
      get
      {
        return CodeIsEnabled("V680");
      }
      set
      {
        ChangeInErrors("V680", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V681 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The language standard does not define an order in which the 'Foo' functions will be called during evaluation of arguments.")]
    public bool V681
    {
      get
      {
        return CodeIsEnabled("V681");
      }
      set
      {
        ChangeInErrors("V681", value);
      }
    }

    /// <summary>
    /// The doubled backslash in '\\r' becomes one in the help text, so the grid shows '/r' beside
    /// '\r'.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Suspicious literal is present: '/r'. It is possible that a backslash should be used here instead: '\\r'.")]
    public bool V682
    {
      get
      {
        return CodeIsEnabled("V682");
      }
      set
      {
        ChangeInErrors("V682", value);
      }
    }

    /// <summary>
    /// V683 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the loop expression. It is possible that the 'i' variable should be incremented instead of the 'n' variable.")]
    public bool V683
    {
      get
      {
        return CodeIsEnabled("V683");
      }
      set
      {
        ChangeInErrors("V683", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V684 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A value of variable is not modified. Consider inspecting the expression. It is possible that '1' should be present instead of '0'.")]
    public bool V684
    {
      get
      {
        return CodeIsEnabled("V684");
      }
      set
      {
        ChangeInErrors("V684", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V685 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the return statement. The expression contains a comma.")]
    public bool V685
    {
      get
      {
        return CodeIsEnabled("V685");
      }
      set
      {
        ChangeInErrors("V685", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V686", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A pattern was detected: A || (A && ...). The expression is excessive or contains a logical error.")]
    public bool V686
    {
      get
      {
        return CodeIsEnabled("V686");
      }
      set
      {
        ChangeInErrors("V686", value);
      }
    }

    /// <summary>
    /// No field backs V687; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Size of an array calculated by the sizeof() operator was added to a pointer. It is possible that the number of elements should be calculated by sizeof(A)/sizeof(A[0]).")]
    public bool V687
    {
      get
      {
        return CodeIsEnabled("V687");
      }
      set
      {
        ChangeInErrors("V687", value);
      }
    }

    /// <summary>
    /// Writing V688 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'foo' local variable possesses the same name as one of the class members, which can result in a confusion.")]
    public bool V688
    {
      get
      {
        return CodeIsEnabled("V688");
      }
      set
      {
        ChangeInErrors("V688", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V689 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The destructor of the 'Foo' class is not declared as a virtual. It is possible that a smart pointer will not destroy an object correctly.")]
    public bool V689
    {
      get
      {
        return CodeIsEnabled("V689");
      }
      set
      {
        ChangeInErrors("V689", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V690; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The class implements a copy constructor/operator=, but lacks the operator=/copy constructor.")]
    public bool V690
    {
      get
      {
        return CodeIsEnabled("V690");
      }
      set
      {
        ChangeInErrors("V690", value);
      }
    }

    /// <summary>
    /// V691 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Empirical analysis. It is possible that a typo is present inside the string literal. The 'foo' word is suspicious.")]
    public bool V691
    {
      get
      {
        return CodeIsEnabled("V691");
      }
      set
      {
        ChangeInErrors("V691", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V692 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An inappropriate attempt to append a null character to a string. To determine the length of a string by 'strlen' function correctly, a string ending with a null terminator should be used in the first place.")]
    public bool V692
    {
      get
      {
        return CodeIsEnabled("V692");
      }
      set
      {
        ChangeInErrors("V692", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V693 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting conditional expression of the loop. It is possible that 'i < X.size()' should be used instead of 'X.size()'.")]
    public bool V693
    {
      get
      {
        return CodeIsEnabled("V693");
      }
      set
      {
        ChangeInErrors("V693", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V694", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The condition (ptr - const_value) is only false if the value of a pointer equals a magic constant.")]
    public bool V694
    {
      get
      {
        return CodeIsEnabled("V694");
      }
      set
      {
        ChangeInErrors("V694", value);
      }
    }

    /// <summary>
    /// No field backs V695; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Range intersections are possible within conditional expressions.")]
    public bool V695
    {
      get
      {
        return CodeIsEnabled("V695");
      }
      set
      {
        ChangeInErrors("V695", value);
      }
    }

    /// <summary>
    /// Writing V696 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'continue' operator will terminate 'do { ... } while (FALSE)' loop because the condition is always false.")]
    public bool V696
    {
      get
      {
        return CodeIsEnabled("V696");
      }
      set
      {
        ChangeInErrors("V696", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V697 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A number of elements in the allocated array is equal to size of a pointer in bytes.")]
    public bool V697
    {
      get
      {
        return CodeIsEnabled("V697");
      }
      set
      {
        ChangeInErrors("V697", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V698; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("strcmp()-like functions can return not only the values -1, 0 and 1, but any values.")]
    public bool V698
    {
      get
      {
        return CodeIsEnabled("V698");
      }
      set
      {
        ChangeInErrors("V698", value);
      }
    }

    /// <summary>
    /// V699 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the 'foo = bar = baz ? .... : ....' expression. It is possible that 'foo = bar == baz ? .... : ....' should be used here instead.")]
    public bool V699
    {
      get
      {
        return CodeIsEnabled("V699");
      }
      set
      {
        ChangeInErrors("V699", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V700 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Consider inspecting the 'T foo = foo = x;' expression. It is odd that variable is initialized through itself.")]
    public bool V700
    {
      get
      {
        return CodeIsEnabled("V700");
      }
      set
      {
        ChangeInErrors("V700", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V701 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("realloc() possible leak: when realloc() fails in allocating memory, original pointer is lost. Consider assigning realloc() to a temporary pointer.")]
    public bool V701
    {
      get
      {
        return CodeIsEnabled("V701");
      }
      set
      {
        ChangeInErrors("V701", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V702", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Classes should always be derived from std::exception (and alike) as 'public'.")]
    public bool V702
    {
      get
      {
        return CodeIsEnabled("V702");
      }
      set
      {
        ChangeInErrors("V702", value);
      }
    }

    /// <summary>
    /// No field backs V703; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is odd that the 'foo' field in derived class overwrites field in base class.")]
    public bool V703
    {
      get
      {
        return CodeIsEnabled("V703");
      }
      set
      {
        ChangeInErrors("V703", value);
      }
    }

    /// <summary>
    /// Writing V704 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("'this == 0' comparison should be avoided - this comparison is always false on newer compilers.")]
    public bool V704
    {
      get
      {
        return CodeIsEnabled("V704");
      }
      set
      {
        ChangeInErrors("V704", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V705 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is possible that 'else' block was forgotten or commented out, thus altering the program's operation logics.")]
    public bool V705
    {
      get
      {
        return CodeIsEnabled("V705");
      }
      set
      {
        ChangeInErrors("V705", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V706; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Suspicious division: sizeof(X) / Value. Size of every element in X array does not equal to divisor.")]
    public bool V706
    {
      get
      {
        return CodeIsEnabled("V706");
      }
      set
      {
        ChangeInErrors("V706", value);
      }
    }

    /// <summary>
    /// V707 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Giving short names to global variables is considered to be bad practice.")]
    public bool V707
    {
      get
      {
        return CodeIsEnabled("V707");
      }
      set
      {
        ChangeInErrors("V707", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V708 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Dangerous construction is used: 'm[x] = m.size()', where 'm' is of 'T' class. This may lead to undefined behavior.")]
    public bool V708
    {
      get
      {
        return CodeIsEnabled("V708");
      }
      set
      {
        ChangeInErrors("V708", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V709 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Suspicious comparison found: 'a == b == c'. Remember that 'a == b == c' is not equal to 'a == b && b == c'.")]
    public bool V709
    {
      get
      {
        return CodeIsEnabled("V709");
      }
      set
      {
        ChangeInErrors("V709", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V710", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Suspicious declaration found. There is no point to declare constant reference to a number.")]
    public bool V710
    {
      get
      {
        return CodeIsEnabled("V710");
      }
      set
      {
        ChangeInErrors("V710", value);
      }
    }

    /// <summary>
    /// No field backs V711; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is dangerous to create a local variable within a loop with a same name as a variable controlling this loop.")]
    public bool V711
    {
      get
      {
        return CodeIsEnabled("V711");
      }
      set
      {
        ChangeInErrors("V711", value);
      }
    }

    /// <summary>
    /// Writing V712 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Be advised that compiler may delete this cycle or make it infinity. Use volatile variable(s) or synchronization primitives to avoid this.")]
    public bool V712
    {
      get
      {
        return CodeIsEnabled("V712");
      }
      set
      {
        ChangeInErrors("V712", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V713 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The pointer was utilized in the logical expression before it was verified against nullptr in the same logical expression.")]
    public bool V713
    {
      get
      {
        return CodeIsEnabled("V713");
      }
      set
      {
        ChangeInErrors("V713", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V714; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Variable is not passed into foreach loop by a reference, but its value is changed inside of the loop.")]
    public bool V714
    {
      get
      {
        return CodeIsEnabled("V714");
      }
      set
      {
        ChangeInErrors("V714", value);
      }
    }

    /// <summary>
    /// V715 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'while' operator has empty body. Suspicious pattern detected.")]
    public bool V715
    {
      get
      {
        return CodeIsEnabled("V715");
      }
      set
      {
        ChangeInErrors("V715", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V716 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Suspicious type conversion: HRESULT -> BOOL (BOOL -> HRESULT).")]
    public bool V716
    {
      get
      {
        return CodeIsEnabled("V716");
      }
      set
      {
        ChangeInErrors("V716", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V717 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is suspicious to cast object of base class V to derived class U.")]
    public bool V717
    {
      get
      {
        return CodeIsEnabled("V717");
      }
      set
      {
        ChangeInErrors("V717", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V718", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The 'Foo' function should not be called from 'DllMain' function.")]
    public bool V718
    {
      get
      {
        return CodeIsEnabled("V718");
      }
      set
      {
        ChangeInErrors("V718", value);
      }
    }

    /// <summary>
    /// No field backs V719; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The switch statement does not cover all values of the enum.")]
    public bool V719
    {
      get
      {
        return CodeIsEnabled("V719");
      }
      set
      {
        ChangeInErrors("V719", value);
      }
    }

    /// <summary>
    /// Writing V720 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is advised to utilize the 'SuspendThread' function only when developing a debugger (see documentation for details).")]
    public bool V720
    {
      get
      {
        return CodeIsEnabled("V720");
      }
      set
      {
        ChangeInErrors("V720", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V721 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("The VARIANT_BOOL type is utilized incorrectly. The true value (VARIANT_TRUE) is defined as -1.")]
    public bool V721
    {
      get
      {
        return CodeIsEnabled("V721");
      }
      set
      {
        ChangeInErrors("V721", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V722; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An abnormality within similar comparisons. It is possible that a typo is present inside the expression.")]
    public bool V722
    {
      get
      {
        return CodeIsEnabled("V722");
      }
      set
      {
        ChangeInErrors("V722", value);
      }
    }

    /// <summary>
    /// V723 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Function returns a pointer to the internal string buffer of a local object, which will be destroyed.")]
    public bool V723
    {
      get
      {
        return CodeIsEnabled("V723");
      }
      set
      {
        ChangeInErrors("V723", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V724 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Converting integers or pointers to BOOL can lead to a loss of high-order bits. Non-zero value can become 'FALSE'.")]
    public bool V724
    {
      get
      {
        return CodeIsEnabled("V724");
      }
      set
      {
        ChangeInErrors("V724", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V725 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A dangerous cast of 'this' to 'void*' type in the 'Base' class, as it is followed by a subsequent cast to 'Class' type.")]
    public bool V725
    {
      get
      {
        return CodeIsEnabled("V725");
      }
      set
      {
        ChangeInErrors("V725", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V726", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An attempt to free memory containing the 'int A[10]' array by using the 'free(A)' function.")]
    public bool V726
    {
      get
      {
        return CodeIsEnabled("V726");
      }
      set
      {
        ChangeInErrors("V726", value);
      }
    }

    /// <summary>
    /// No field backs V727; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Return value of 'wcslen' function is not multiplied by 'sizeof(wchar_t)'. Consider checking for missing brackets.")]
    public bool V727
    {
      get
      {
        return CodeIsEnabled("V727");
      }
      set
      {
        ChangeInErrors("V727", value);
      }
    }

    /// <summary>
    /// Writing V728 leaves DisableGAAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An excessive check can be simplified. The '||' operator is surrounded by opposite expressions 'x' and '!x'.")]
    public bool V728
    {
      get
      {
        return CodeIsEnabled("V728");
      }
      set
      {
        ChangeInErrors("V728", value);
      }
    }

    /// <summary>
    /// Category text must match the group's exactly, or V729 would land in a grid group of its own.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Function body contains the 'X' label that is not used by any 'goto' statements.")]
    public bool V729
    {
      get
      {
        return CodeIsEnabled("V729");
      }
      set
      {
        ChangeInErrors("V729", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V730; the text is fixed in the attribute.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Not all members of a class are initialized inside the constructor.")]
    public bool V730
    {
      get
      {
        return CodeIsEnabled("V730");
      }
      set
      {
        ChangeInErrors("V730", value);
      }
    }

    /// <summary>
    /// V731 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("A 'char' type variable is compared with a string pointer.")]
    public bool V731
    {
      get
      {
        return CodeIsEnabled("V731");
      }
      set
      {
        ChangeInErrors("V731", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V732 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Unary minus operator does not modify a bool type value. Consider using the '!' operator.")]
    public bool V732
    {
      get
      {
        return CodeIsEnabled("V732");
      }
      set
      {
        ChangeInErrors("V732", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V733 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("It is possible that macro expansion resulted in incorrect evaluation order.")]
    public bool V733
    {
      get
      {
        return CodeIsEnabled("V733");
      }
      set
      {
        ChangeInErrors("V733", value);
      }
    }

    /// <summary>
    /// The \" escapes make the help text show the two substrings in double quotes: "abc" and
    /// "abcd".
    /// </summary>
    [Category("1. General Analysis")]
    [Description("An excessive expression. Examine the substrings \"abc\" and \"abcd\".")]
    public bool V734
    {
      get
      {
        return CodeIsEnabled("V734");
      }
      set
      {
        ChangeInErrors("V734", value);
      }
    }

    /// <summary>
    /// Last code of "1. General Analysis"; its \" escapes likewise put the tag fragments in quotes
    /// in the help text.
    /// </summary>
    [Category("1. General Analysis")]
    [Description("Possibly an incorrect HTML. The \"</XX\" closing tag was encountered, while the \"</YY\" tag was expected.")]
    public bool V735
    {
      get
      {
        return CodeIsEnabled("V735");
      }
      set
      {
        ChangeInErrors("V735", value);
      }
    }

    /// <summary>
    /// First of the fifteen "2. Optimization" codes (V801 to V815), the group named by
    /// DisableOPAnalysis; each keeps the same get and set shape as the general codes.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. It is better to redefine the N function argument as a reference. Consider replacing 'const T' with 'const .. &T' / 'const .. *T'.")]
    public bool V801
    {
      get
      {
        return CodeIsEnabled("V801");
      }
      set
      {
        ChangeInErrors("V801", value);
      }
    }

    /// <summary>
    /// No field backs V802; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("2. Optimization")]
    [Description("On 32-bit/64-bit platform, structure size can be reduced from N to K bytes by rearranging the fields according to their sizes in decreasing order.")]
    public bool V802
    {
      get
      {
        return CodeIsEnabled("V802");
      }
      set
      {
        ChangeInErrors("V802", value);
      }
    }

    /// <summary>
    /// Writing V803 leaves DisableOPAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. It is more effective to use the prefix form of ++it. Replace iterator++ with ++iterator.")]
    public bool V803
    {
      get
      {
        return CodeIsEnabled("V803");
      }
      set
      {
        ChangeInErrors("V803", value);
      }
    }

    /// <summary>
    /// Category text must match "2. Optimization" exactly, or V804 would land in a grid group of
    /// its own.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. The 'Foo' function is called twice in the specified expression to calculate length of the same string.")]
    public bool V804
    {
      get
      {
        return CodeIsEnabled("V804");
      }
      set
      {
        ChangeInErrors("V804", value);
      }
    }

    /// <summary>
    /// The doubled backslash in '\\0' becomes one in the help text, so the grid shows str[0] !=
    /// '\0'.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. It is inefficient to identify an empty string by using 'strlen(str) > 0' construct. A more efficient way is to check: str[0] != '\\0'.")]
    public bool V805
    {
      get
      {
        return CodeIsEnabled("V805");
      }
      set
      {
        ChangeInErrors("V805", value);
      }
    }

    /// <summary>
    /// V806 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. The expression of strlen(MyStr.c_str()) kind can be rewritten as MyStr.length().")]
    public bool V806
    {
      get
      {
        return CodeIsEnabled("V806");
      }
      set
      {
        ChangeInErrors("V806", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V807 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. Consider creating a pointer/reference to avoid using the same expression repeatedly.")]
    public bool V807
    {
      get
      {
        return CodeIsEnabled("V807");
      }
      set
      {
        ChangeInErrors("V807", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V808 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("2. Optimization")]
    [Description("An array/object was declared but was not utilized.")]
    public bool V808
    {
      get
      {
        return CodeIsEnabled("V808");
      }
      set
      {
        ChangeInErrors("V808", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V809", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Verifying that a pointer value is not NULL is not required. The 'if (ptr != NULL)' check can be removed.")]
    public bool V809
    {
      get
      {
        return CodeIsEnabled("V809");
      }
      set
      {
        ChangeInErrors("V809", value);
      }
    }

    /// <summary>
    /// No field backs V810; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. The 'A' function was called several times with identical arguments. The result should possibly be saved to a temporary variable, which then could be used while calling the 'B' function.")]
    public bool V810
    {
      get
      {
        return CodeIsEnabled("V810");
      }
      set
      {
        ChangeInErrors("V810", value);
      }
    }

    /// <summary>
    /// Writing V811 leaves DisableOPAnalysis untouched; in this class the group switch and the code
    /// are separate values.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. Excessive type casting: string -> char * -> string.")]
    public bool V811
    {
      get
      {
        return CodeIsEnabled("V811");
      }
      set
      {
        ChangeInErrors("V811", value);
      }
    }

    /// <summary>
    /// Category text must match "2. Optimization" exactly, or V812 would land in a grid group of
    /// its own.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. Ineffective use of the 'count' function. It can possibly be replaced by the call to the 'find' function.")]
    public bool V812
    {
      get
      {
        return CodeIsEnabled("V812");
      }
      set
      {
        ChangeInErrors("V812", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V813; the text is fixed in the attribute.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. The argument should probably be rendered as a constant pointer/reference.")]
    public bool V813
    {
      get
      {
        return CodeIsEnabled("V813");
      }
      set
      {
        ChangeInErrors("V813", value);
      }
    }

    /// <summary>
    /// V814 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. The 'strlen' function was called multiple times inside the body of a loop.")]
    public bool V814
    {
      get
      {
        return CodeIsEnabled("V814");
      }
      set
      {
        ChangeInErrors("V814", value);
      }
    }

    /// <summary>
    /// Last optimization code; setting V815 to its current value still calls ChangeInErrors, since
    /// the setter makes no old-value check.
    /// </summary>
    [Category("2. Optimization")]
    [Description("Decreased performance. Consider replacing the expression 'AA' with 'BB'.")]
    public bool V815
    {
      get
      {
        return CodeIsEnabled("V815");
      }
      set
      {
        ChangeInErrors("V815", value);
      }
    }


    /// <summary>
    /// First of the "3. 64-bit" codes, the group named by Disable64BitAnalysis; the codes run V101
    /// to V128, then V201 to V206, V220, V221 and V301 to V303, all with the same category text.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Implicit assignment type conversion to memsize type.")]
    public bool V101
    {
      get
      {
        return CodeIsEnabled("V101");
      }
      set
      {
        ChangeInErrors("V101", value);
      }
    }

    /// <summary>
    /// No field backs V102; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Usage of non memsize type for pointer arithmetic.")]
    public bool V102
    {
      get
      {
        return CodeIsEnabled("V102");
      }
      set
      {
        ChangeInErrors("V102", value);
      }
    }

    /// <summary>
    /// Writing V103 leaves Disable64BitAnalysis untouched; in this class the group switch and the
    /// code are separate values.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Implicit type conversion from memsize to 32-bit type.")]
    public bool V103
    {
      get
      {
        return CodeIsEnabled("V103");
      }
      set
      {
        ChangeInErrors("V103", value);
      }
    }

    /// <summary>
    /// Category text must match "3. 64-bit" exactly, or V104 would land in a grid group of its own.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Implicit type conversion to memsize type in an arithmetic expression.")]
    public bool V104
    {
      get
      {
        return CodeIsEnabled("V104");
      }
      set
      {
        ChangeInErrors("V104", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V105; 'N' appears as written.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("N operand of '?:' operation: implicit type conversion to memsize type.")]
    public bool V105
    {
      get
      {
        return CodeIsEnabled("V105");
      }
      set
      {
        ChangeInErrors("V105", value);
      }
    }

    /// <summary>
    /// V106 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Implicit type conversion N argument of function 'foo' to memsize type.")]
    public bool V106
    {
      get
      {
        return CodeIsEnabled("V106");
      }
      set
      {
        ChangeInErrors("V106", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V107 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Implicit type conversion N argument of function 'foo' to 32-bit type.")]
    public bool V107
    {
      get
      {
        return CodeIsEnabled("V107");
      }
      set
      {
        ChangeInErrors("V107", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V108 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Incorrect index type: 'foo[not a memsize-type]'. Use memsize type instead.")]
    public bool V108
    {
      get
      {
        return CodeIsEnabled("V108");
      }
      set
      {
        ChangeInErrors("V108", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V109", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Implicit type conversion of return value to memsize type.")]
    public bool V109
    {
      get
      {
        return CodeIsEnabled("V109");
      }
      set
      {
        ChangeInErrors("V109", value);
      }
    }

    /// <summary>
    /// No field backs V110; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Implicit type conversion of return value from memsize type to 32-bit type.")]
    public bool V110
    {
      get
      {
        return CodeIsEnabled("V110");
      }
      set
      {
        ChangeInErrors("V110", value);
      }
    }

    /// <summary>
    /// Writing V111 leaves Disable64BitAnalysis untouched; in this class the group switch and the
    /// code are separate values.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Call of function 'foo' with variable number of arguments. N argument has memsize type.")]
    public bool V111
    {
      get
      {
        return CodeIsEnabled("V111");
      }
      set
      {
        ChangeInErrors("V111", value);
      }
    }

    /// <summary>
    /// Category text must match "3. 64-bit" exactly, or V112 would land in a grid group of its own.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Dangerous magic number N used.")]
    public bool V112
    {
      get
      {
        return CodeIsEnabled("V112");
      }
      set
      {
        ChangeInErrors("V112", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V113; the text is fixed in the attribute.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Implicit type conversion from memsize to double type or vice versa.")]
    public bool V113
    {
      get
      {
        return CodeIsEnabled("V113");
      }
      set
      {
        ChangeInErrors("V113", value);
      }
    }

    /// <summary>
    /// V114 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Dangerous explicit type pointer conversion.")]
    public bool V114
    {
      get
      {
        return CodeIsEnabled("V114");
      }
      set
      {
        ChangeInErrors("V114", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V115 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Memsize type is used for throw.")]
    public bool V115
    {
      get
      {
        return CodeIsEnabled("V115");
      }
      set
      {
        ChangeInErrors("V115", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V116 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Memsize type is used for catch.")]
    public bool V116
    {
      get
      {
        return CodeIsEnabled("V116");
      }
      set
      {
        ChangeInErrors("V116", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V117", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Memsize type is used in the union.")]
    public bool V117
    {
      get
      {
        return CodeIsEnabled("V117");
      }
      set
      {
        ChangeInErrors("V117", value);
      }
    }

    /// <summary>
    /// No field backs V118; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("malloc() function accepts a dangerous expression in the capacity of an argument.")]
    public bool V118
    {
      get
      {
        return CodeIsEnabled("V118");
      }
      set
      {
        ChangeInErrors("V118", value);
      }
    }

    /// <summary>
    /// Writing V119 leaves Disable64BitAnalysis untouched; in this class the group switch and the
    /// code are separate values.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("More than one sizeof() operator is used in one expression.")]
    public bool V119
    {
      get
      {
        return CodeIsEnabled("V119");
      }
      set
      {
        ChangeInErrors("V119", value);
      }
    }

    /// <summary>
    /// Category text must match "3. 64-bit" exactly, or V120 would land in a grid group of its own.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Member operator[] of object 'foo' declared with 32-bit type argument, but called with memsize type argument.")]
    public bool V120
    {
      get
      {
        return CodeIsEnabled("V120");
      }
      set
      {
        ChangeInErrors("V120", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V121; the text is fixed in the attribute.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Implicit conversion of the type of 'new' operator's argument to size_t type.")]
    public bool V121
    {
      get
      {
        return CodeIsEnabled("V121");
      }
      set
      {
        ChangeInErrors("V121", value);
      }
    }

    /// <summary>
    /// V122 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Memsize type is used in the struct/class.")]
    public bool V122
    {
      get
      {
        return CodeIsEnabled("V122");
      }
      set
      {
        ChangeInErrors("V122", value);
      }
    }

    /// <summary>
    /// The \" escapes put the malloc pattern in double quotes in the help text; setting V123 still
    /// goes through ChangeInErrors.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Allocation of memory by the pattern \"(X*)malloc(sizeof(Y))\" where the sizes of X and Y types are not equal.")]
    public bool V123
    {
      get
      {
        return CodeIsEnabled("V123");
      }
      set
      {
        ChangeInErrors("V123", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V124 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Function 'Foo' writes/reads 'N' bytes. The alignment rules and type sizes have been changed. Consider reviewing this value.")]
    public bool V124
    {
      get
      {
        return CodeIsEnabled("V124");
      }
      set
      {
        ChangeInErrors("V124", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V125", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("It is not advised to declare type 'T' as 32-bit type.")]
    public bool V125
    {
      get
      {
        return CodeIsEnabled("V125");
      }
      set
      {
        ChangeInErrors("V125", value);
      }
    }

    /// <summary>
    /// No field backs V126; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Be advised that the size of the type 'long' varies between LLP64/LP64 data models.")]
    public bool V126
    {
      get
      {
        return CodeIsEnabled("V126");
      }
      set
      {
        ChangeInErrors("V126", value);
      }
    }

    /// <summary>
    /// Writing V127 leaves Disable64BitAnalysis untouched; in this class the group switch and the
    /// code are separate values.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("An overflow of the 32-bit variable is possible inside a long cycle which utilizes a memsize-type loop counter.")]
    public bool V127
    {
      get
      {
        return CodeIsEnabled("V127");
      }
      set
      {
        ChangeInErrors("V127", value);
      }
    }

    /// <summary>
    /// Last of the V1xx run; the next property jumps to V201 while keeping the same "3. 64-bit"
    /// category.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("A variable of the memsize type is read from a stream. Consider verifying the compatibility of 32 and 64 bit versions of the application in the context of a stored data.")]
    public bool V128
    {
      get
      {
        return CodeIsEnabled("V128");
      }
      set
      {
        ChangeInErrors("V128", value);
      }
    }

    /// <summary>
    /// First of the V2xx run; the category text, not the code's leading digit, keeps it in the
    /// 64-bit group.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Explicit conversion from 32-bit integer type to memsize type.")]
    public bool V201
    {
      get
      {
        return CodeIsEnabled("V201");
      }
      set
      {
        ChangeInErrors("V201", value);
      }
    }

    /// <summary>
    /// No field backs V202; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Explicit conversion from memsize type to 32-bit integer type.")]
    public bool V202
    {
      get
      {
        return CodeIsEnabled("V202");
      }
      set
      {
        ChangeInErrors("V202", value);
      }
    }

    /// <summary>
    /// Writing V203 leaves Disable64BitAnalysis untouched; in this class the group switch and the
    /// code are separate values.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Explicit type conversion from memsize to double type or vice versa.")]
    public bool V203
    {
      get
      {
        return CodeIsEnabled("V203");
      }
      set
      {
        ChangeInErrors("V203", value);
      }
    }

    /// <summary>
    /// Category text must match "3. 64-bit" exactly, or V204 would land in a grid group of its own.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Explicit conversion from 32-bit integer type to pointer type.")]
    public bool V204
    {
      get
      {
        return CodeIsEnabled("V204");
      }
      set
      {
        ChangeInErrors("V204", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V205; the text is fixed in the attribute.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Explicit conversion of pointer type to 32-bit integer type.")]
    public bool V205
    {
      get
      {
        return CodeIsEnabled("V205");
      }
      set
      {
        ChangeInErrors("V205", value);
      }
    }

    /// <summary>
    /// V206 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Explicit conversion from 'void *' to 'int *'.")]
    public bool V206
    {
      get
      {
        return CodeIsEnabled("V206");
      }
      set
      {
        ChangeInErrors("V206", value);
      }
    }

    /// <summary>
    /// The codes jump from V206 to V220; no properties exist in between, so the grid has no rows
    /// for those numbers.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Suspicious sequence of types castings: memsize -> 32-bit integer -> memsize.")]
    public bool V220
    {
      get
      {
        return CodeIsEnabled("V220");
      }
      set
      {
        ChangeInErrors("V220", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V221 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Suspicious sequence of types castings: pointer -> memsize -> 32-bit integer.")]
    public bool V221
    {
      get
      {
        return CodeIsEnabled("V221");
      }
      set
      {
        ChangeInErrors("V221", value);
      }
    }

    /// <summary>
    /// First of the V3xx run; it keeps the "3. 64-bit" category like the V1xx and V2xx codes.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Unexpected function overloading behavior. See N argument of function 'foo' in derived class 'derived' and base class 'base'.")]
    public bool V301
    {
      get
      {
        return CodeIsEnabled("V301");
      }
      set
      {
        ChangeInErrors("V301", value);
      }
    }

    /// <summary>
    /// No field backs V302; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("Member operator[] of 'foo' class has a 32-bit type argument. Use memsize-type here.")]
    public bool V302
    {
      get
      {
        return CodeIsEnabled("V302");
      }
      set
      {
        ChangeInErrors("V302", value);
      }
    }

    /// <summary>
    /// Last 64-bit code; writing V303 leaves Disable64BitAnalysis untouched, as for the rest of the
    /// group.
    /// </summary>
    [Category("3. 64-bit")]
    [Description("The function is deprecated in the Win64 system. It is safer to use the 'foo' function.")]
    public bool V303
    {
      get
      {
        return CodeIsEnabled("V303");
      }
      set
      {
        ChangeInErrors("V303", value);
      }
    }



    /// <summary>
    /// First of the 13 "4. Customer Specific" codes counted by CSNum, the group named by
    /// DisableCSAnalysis; adding one here without raising CSNum would leave the two out of step.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Consider using the extended version of the 'foo' function here: bar.")]
    public bool V2001
    {
      get
      {
        return CodeIsEnabled("V2001");
      }
      set
      {
        ChangeInErrors("V2001", value);
      }
    }

    /// <summary>
    /// No field backs V2002; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Consider using the 'Ptr' version of the 'foo' function here: bar.")]
    public bool V2002
    {
      get
      {
        return CodeIsEnabled("V2002");
      }
      set
      {
        ChangeInErrors("V2002", value);
      }
    }

    /// <summary>
    /// Writing V2003 leaves DisableCSAnalysis untouched; in this class the group switch and the
    /// code are separate values.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Explicit conversion from 'float/double' type to signed integer type.")]
    public bool V2003
    {
      get
      {
        return CodeIsEnabled("V2003");
      }
      set
      {
        ChangeInErrors("V2003", value);
      }
    }

    /// <summary>
    /// Category text must match "4. Customer Specific" exactly, or V2004 would land in a grid group
    /// of its own.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Explicit conversion from 'float/double' type to unsigned integer type.")]
    public bool V2004
    {
      get
      {
        return CodeIsEnabled("V2004");
      }
      set
      {
        ChangeInErrors("V2004", value);
      }
    }

    /// <summary>
    /// The grid shows this Description as help for V2005; the text is fixed in the attribute.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("C-style explicit type casting is utilized. Consider using: static_cast/const_cast/reinterpret_cast.")]
    public bool V2005
    {
      get
      {
        return CodeIsEnabled("V2005");
      }
      set
      {
        ChangeInErrors("V2005", value);
      }
    }

    /// <summary>
    /// V2006 forwards the grid's bool unchanged; whether and where it is stored is up to
    /// ChangeInErrors.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Implicit type conversion from enum type to integer type.")]
    public bool V2006
    {
      get
      {
        return CodeIsEnabled("V2006");
      }
      set
      {
        ChangeInErrors("V2006", value);
      }
    }

    /// <summary>
    /// The setter makes no old-value check, so setting V2007 to its current value still calls
    /// ChangeInErrors.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("This expression can be simplified. One of the operands in the operation equals NN. Probably it is a mistake.")]
    public bool V2007
    {
      get
      {
        return CodeIsEnabled("V2007");
      }
      set
      {
        ChangeInErrors("V2007", value);
      }
    }

    /// <summary>
    /// With no Browsable attribute, V2008 is listed in the grid by default, unlike
    /// DisableFailsAnalysis.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Cyclomatic complexity: NN. Consider refactoring the 'Foo' function.")]
    public bool V2008
    {
      get
      {
        return CodeIsEnabled("V2008");
      }
      set
      {
        ChangeInErrors("V2008", value);
      }
    }

    /// <summary>
    /// Row label, getter string and setter string all read "V2009", so the label, the read and the
    /// write name one code.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Consider passing the 'Foo' argument as a constant pointer/reference.")]
    public bool V2009
    {
      get
      {
        return CodeIsEnabled("V2009");
      }
      set
      {
        ChangeInErrors("V2009", value);
      }
    }

    /// <summary>
    /// No field backs V2010; each time the grid reads it, CodeIsEnabled is called afresh.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Handling of two different exception types is identical.")]
    public bool V2010
    {
      get
      {
        return CodeIsEnabled("V2010");
      }
      set
      {
        ChangeInErrors("V2010", value);
      }
    }

    /// <summary>
    /// Writing V2011 leaves DisableCSAnalysis untouched; in this class the group switch and the
    /// code are separate values.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Consider inspecting signed and unsigned function arguments. See NN argument of function 'Foo' in derived class and base class.")]
    public bool V2011
    {
      get
      {
        return CodeIsEnabled("V2011");
      }
      set
      {
        ChangeInErrors("V2011", value);
      }
    }

    /// <summary>
    /// Category text must match "4. Customer Specific" exactly, or V2012 would land in a grid group
    /// of its own.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Possibility of decreased performance. It is advised to pass arguments to std::unary_function/std::binary_function template as references.")]
    public bool V2012
    {
      get
      {
        return CodeIsEnabled("V2012");
      }
      set
      {
        ChangeInErrors("V2012", value);
      }
    }

    /// <summary>
    /// Thirteenth and last customer-specific code, which brings the group to the count held in
    /// CSNum; it forwards its value to ChangeInErrors like every code above.
    /// </summary>
    [Category("4. Customer Specific")]
    [Description("Consider inspecting the correctness of handling the N argument in the 'Foo' function.")]
    public bool V2013
    {
      get
      {
        return CodeIsEnabled("V2013");
      }
      set
      {
        ChangeInErrors("V2013", value);
      }
    }
  }
}
