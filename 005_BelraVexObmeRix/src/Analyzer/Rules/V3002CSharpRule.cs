/*
 * Flags a switch over an enum value that leaves out between one and four of the enum's named
 * constants and has no default label. VisitSwitchStatement resets the level, ApplyRuleV3002
 * filters the switch and counts the uncovered names, and a hit is reported through AnalysisResults
 * with the type name and the missing names. Label texts reduced by GetCases are matched by name
 * against the enum's fields. Missing names that match the none-like or end-like word lists are
 * tolerated when they sit at the start or end of the enum.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3002CSharpRule : IVisitSwitchStatementRule
    {
        public const string errorCode = "V3002";
        private const uint defaultLevel = 3;
        /// <summary>
        /// Per-instance level that ApplyRuleV3002 may raise for a single missing constant; it is
        /// reset to defaultLevel at the start of every visit so an earlier switch's adjustment does
        /// not carry into the next one.
        /// </summary>
        private uint level = defaultLevel;
        
        #region IRuleBase Members

        public AnalyzerType AnalyzerType { get { return AnalyzerType.General; } }

		public string ErrorCode { get { return errorCode; } }

		public uint Level { get { return level; } }

		#endregion

		#region IVisitSwitchStatementRule Members

		public void VisitSwitchStatement(
			SemanticModelAdapter model,
			VisitInfo visitInfo,
			SwitchStatementSyntax node, AnalysisResults results)
		{
			level = defaultLevel;
			string enumName, enumConsts;
			if(ApplyRuleV3002(model, node, out enumName, out enumConsts))
			{
				results.AppendError(this, node,
					string.Format(AnalyzerResources.V3002Message, enumName),
					string.Format(AnalyzerResources.V3002VerboseMessage, enumName, enumConsts));
			}
		}

		#endregion

		private bool ApplyRuleV3002(SemanticModelAdapter model, SwitchStatementSyntax node,
									out string enumName, out string enumConsts)
		{
			var expr = node.Expression;
			TypeInfo typeInfo = model.GetTypeInfo(expr);

			enumConsts = String.Empty;
			enumName = string.Empty;

			// Null types and types without a base type are rejected before the name check below
			// dereferences BaseType.
			if(typeInfo.Type?.BaseType == null)
				return false;

            if(typeInfo.Type.BaseType.Name != typeof(Enum).Name)
                return false;

            enumName = typeInfo.Type.Name;

			// An enum's constants are its field members; enums with fewer than three are never
			// reported.
			var enumMembers = typeInfo.Type.GetMembers().Where(member => member.Kind == SymbolKind.Field)
						.ToList();

			if(enumMembers.Count < 3)
				return false;

            // A case for this enum inside an inactive #if region is not seen as a label, so such
            // switches are skipped rather than reported as incomplete.
            if (SwitchContainsDisabledSections(node, enumName))
                return false;

			// Enums with aliased values are skipped: C# rejects two case labels with the same
			// constant value, so a switch over such an enum can never name every member.
			if(ContainsDuplicateConstants(enumMembers))
				return false;
			
			var enumMemberNames = enumMembers.Select(p => p.Name).ToList();

			var sections = node.Sections.Select(p => p.Labels);

			var caseLabels = new List<string>();

            // Labels of every section are flattened, so a section with "case A: case B:"
            // contributes both names.
            foreach (var item in sections)
            {
                if (item.Count == 1)
                    caseLabels.Add(GetCases(item.Single()));
                else
                    caseLabels.AddRange(item.Select(p => GetCases(p)));
            }

			// Spaces are stripped so that the whole text of a default label, as returned by
			// GetCases, is matched.
			if(caseLabels.Any(lbl => string.Equals(lbl.Replace(" ", ""), "default:")))
				return false; // We have a "default" label, probabilistically all items are defined

			// Names are matched exactly and case-sensitively; notInSwitch is a lazy query re-run
			// by Count, Single, First, Last and the message join, always in enum declaration
			// order.
			var notInSwitch = enumMemberNames.Where(eMember => !caseLabels.Any(lbl => string.Equals(eMember, lbl)));

			int notInSwitchItemsCount = notInSwitch.Count();

			// Example: with five constants and two labels, three are missing and 2 <= 3 ends the
			// check, so mostly empty switches are not reported.
			if(caseLabels.Count <= notInSwitchItemsCount)
				return false; // Switch statement contains too little labels

			switch(notInSwitchItemsCount)
			{
				case 0:
					return false; // All labels are defined

				case 1:
					var lastNameExemption = notInSwitch.Single();
					if(IsConstantNone(lastNameExemption))
						return false; // Filter out cases like '[...]_None, [...]_Max'

					// A form where there are two constants exempting which are logical outputs

					if (IsConstantEnd(lastNameExemption)
					    && string.Equals(lastNameExemption, enumMemberNames.Last()))
							return false;

                    // Every section only returns and the switch is followed by a return statement.

                    if (node.Parent.IsKind(SyntaxKind.Block))
                    {
                        // The switch-then-return shape is skipped only when the switch sits
                        // directly in a block, the next statement is a return, and each section is
                        // a single return statement, since the missing constant then reaches that
                        // trailing return.
                        BlockSyntax block = node.Parent as BlockSyntax;
                        int sectionIdx = block.Statements.IndexOf(node);

                        if (sectionIdx < block.Statements.Count - 1
                             && block.Statements.ElementAt(sectionIdx + 1).IsKind(SyntaxKind.ReturnStatement)
                             && node.Sections.All(p => p.Statements.Count == 1
                                                       && p.Statements.Single().IsKind(SyntaxKind.ReturnStatement)))
                        {
                            return false;
                        }
                    }
   
                    // With one constant missing, an enum of four or more constants raises the
                    // level through IncreaseWarningLevel; an enum of exactly three keeps
                    // defaultLevel.
                    if (enumMembers.Count() > 3)
                        Core.Utils.SyntaxNodeUtils.IncreaseWarningLevel(ref level);

                    enumConsts = GetAbsentEnumConstsForMessage(notInSwitch);
					return true;

				case 2:
					// Because notInSwitch keeps declaration order, First is the earlier missing
					// name and Last the later; the first test below skips the pair when one is
					// none-like and the first constant and the other is end-like and the last
					// constant, e.g. None ... Max.
					var lastNameExemption2 = notInSwitch.First();
					var middleNameExemption = notInSwitch.Last();

					// Skip a form where there are two exempting constants which are outputs from the case
					// 'Switch(enum which has not been initialized yet)' for example

					if(IsConstantNone(lastNameExemption2) && IsConstantEnd(middleNameExemption)
						 && string.Equals(lastNameExemption2, enumMemberNames.First())
						 && string.Equals(middleNameExemption, enumMemberNames.Last()) ||
					   IsConstantNone(middleNameExemption) && IsConstantEnd(lastNameExemption2)
						 && string.Equals(middleNameExemption, enumMemberNames.First())
						 && string.Equals(lastNameExemption2, enumMemberNames.Last()))
						return false;

					// Second skip: the earlier missing name is second-to-last and the later is
					// last, one none-like and the other end-like, e.g. {Red, Green, Blue, Unknown,
					// Max} missing Unknown and Max.
					if(IsConstantNone(lastNameExemption2) && IsConstantEnd(middleNameExemption)
						 && string.Equals(enumMemberNames.ElementAt(enumMemberNames.Count - 2), lastNameExemption2)
						 && string.Equals(enumMemberNames.Last(), middleNameExemption) ||
					   IsConstantNone(middleNameExemption) && IsConstantEnd(lastNameExemption2)
						 && string.Equals(enumMemberNames.ElementAt(enumMemberNames.Count - 2), lastNameExemption2)
						 && string.Equals(enumMemberNames.Last(), middleNameExemption))
						return false;
                    
                    enumConsts = GetAbsentEnumConstsForMessage(notInSwitch);
                    return true;

				// Three or four missing constants are reported with no exemptions; five or more
				// fall to default and are not reported.
				case 3:
                case 4:
                    enumConsts = GetAbsentEnumConstsForMessage(notInSwitch);
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Substring match on the lowercased name, except "na", which must be the whole name; e.g.
		/// "NotAvailable" and "DefaultValue" both count.
		/// </summary>
		private bool IsConstantNone(string name)
		{
			var testLower = name.ToLower();
			return testLower.Contains("none") || testLower.Contains("unknown") ||
				testLower.Contains("notavailable") || testLower.Contains("any") ||
				testLower.Contains("invalid") || testLower.Contains("never") ||
				testLower.Contains("undetermined") || testLower.Contains("default") ||
				testLower.Contains("empty") || testLower.Contains("notset") ||
				testLower.Contains("noset") || testLower.Equals("na");
		}
		
		/// <summary>
		/// Also substring matching, so names such as "Pending" or "Small" count as end-like through
		/// "end" and "all".
		/// </summary>
		private bool IsConstantEnd(string name)
		{
			var testLower = name.ToLower();
			return testLower.Contains("end") || testLower.Contains("num") || testLower.Contains("count") ||
			       testLower.Contains("silent") || testLower.Contains("all") ||
			       testLower.Contains("max");
		}

        /// <summary>
        /// Looks in the leading trivia of each section and of the closing brace for disabled
        /// preprocessor text containing "case " followed by the enum type name, e.g. "case Color"
        /// inside an inactive #if block.
        /// </summary>
        private bool SwitchContainsDisabledSections(SwitchStatementSyntax node, string enumName)
        {
            var sections = node.Sections;
            string enumCase = "case " + enumName;
            Func<SyntaxTriviaList, bool> checkTrivia = trivia =>
            {
                var comments = trivia.Where(p => p.Kind() == SyntaxKind.DisabledTextTrivia);
                return comments.Count() != 0 &&
                        comments.Any(p => p.ToString().Contains(enumCase));
            };

            if (sections
                .Any(p => checkTrivia(p.GetLeadingTrivia())))
            {
                return true;
            }

            if (checkTrivia(node.CloseBraceToken.LeadingTrivia))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes fields that have a constant value and compares them pairwise with Equals on the
        /// boxed values; the query is re-enumerated for each item, so the work grows with the
        /// square of the member count.
        /// </summary>
        private bool ContainsDuplicateConstants(IEnumerable<ISymbol> symbols)
        {
            var values = symbols
                           .Select(symbol => new { symbol, field = (IFieldSymbol)symbol })
                           .Where(a => a.field.HasConstantValue)
                           .Select(a => a.field.ConstantValue);

            foreach(var item in values)
            {
                if (values.Count(p => item.Equals(p)) > 1)
                    return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Reduces a label to the text compared with enum names: the whole label if it passes
        /// IsTerminal, otherwise its last child node, or that node's last child; for a member
        /// access such as Color.Red that is not terminal, its last child Red is returned.
        /// </summary>
        private string GetCases(SwitchLabelSyntax item)
        {
            if (item.IsTerminal())
                return item.ToString();

            SyntaxNode iten = item.ChildNodes().Last();
            if (iten.IsTerminal())
                return iten.ToString();

            return iten.ChildNodes().Last().ToString();
        }

        /// <summary>
        /// Comma-separated list for the verbose message, e.g. "Green, Blue".
        /// </summary>
        private string GetAbsentEnumConstsForMessage(IEnumerable<string> notInSwitch)
        {
            return string.Join(", ", notInSwitch);
        }
        
    }
}
