/*
 * Reports while and do-while loops whose body only waits, when the loop condition reads plain
 * non-volatile data and has no side effects. Both visitor entry points send the loop to one shared
 * check. That check tests the body first and the condition second, and reports at the condition
 * node. The body passes if it is empty or is a single Thread Sleep, SpinWait or
 * Join-with-arguments call. The condition fails if it writes, calls a method not known to be
 * reentrant, reads a volatile field or reads a non-trivial property.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
	public sealed class V3032CSharpRule : IVisitWhileStatementRule, IVisitDoStatementRule
	{
		private const string ErrorCodeLabel = "V3032";

		public AnalyzerType AnalyzerType { get; } = AnalyzerType.General;

		public string ErrorCode => ErrorCodeLabel;

		public uint Level { get; } = 1;

		public void VisitDoStatement(SemanticModelAdapter model, VisitInfo visitInfo, DoStatementSyntax node, AnalysisResults results)
		{
			this.ApplyRuleV3032(node, model, results);
		}

		public void VisitWhileStatement(SemanticModelAdapter model, VisitInfo visitInfo, WhileStatementSyntax node, AnalysisResults results)
		{
			this.ApplyRuleV3032(node, model, results);
		}

		/// <summary>
		/// The node is dynamic so one method can read Statement and Condition from either loop
		/// type; the guard below returns early for any other node.
		/// </summary>
		private void ApplyRuleV3032(dynamic node, SemanticModelAdapter model, AnalysisResults results)
		{
			if (!(node is WhileStatementSyntax || node is DoStatementSyntax))
				return;
			// The && short-circuits, so the condition is analyzed only after the body qualifies.
			if (CheckBody(node.Statement, model) && this.CheckCondition(node.Condition, model))
				results.AppendError(this, node.Condition, AnalyzerResources.V3032Message, string.Format(AnalyzerResources.V3032VerboseMessage, node.Condition));
		}

		private bool CheckBody(StatementSyntax bodyStatements, SemanticModelAdapter model)
		{
			if (bodyStatements is EmptyStatementSyntax)
				return true;
			ExpressionStatementSyntax expressionStatement = null;

			if (bodyStatements is ExpressionStatementSyntax)
				expressionStatement = bodyStatements as ExpressionStatementSyntax;
			else if (bodyStatements is BlockSyntax)
			{
				// A block with zero statements counts as an empty wait, and a block with more than
				// one statement never qualifies.
				SyntaxList<StatementSyntax> nodesInBody = (bodyStatements as BlockSyntax).Statements;
				if (nodesInBody.Count == 0)
					return true;
				if (nodesInBody.Count > 1)
					return false;

				expressionStatement = nodesInBody.First() as ExpressionStatementSyntax;
				if (expressionStatement == null)
					return false;
			}
			else
				return false;
			
			var invokingMethod = expressionStatement.Expression as InvocationExpressionSyntax;
			if (invokingMethod == null)
				return false;
			var callingMethodSymbol = model.GetSymbol(invokingMethod);
			var callingTypeSymbol = model.GetTypeSymbol(invokingMethod);
			if (callingMethodSymbol == null || callingTypeSymbol == null)
				return false;
			// A call is considered only when the full name of its type symbol equals that of
			// System.Threading.Thread.
			if (callingTypeSymbol.FullName() == typeof(System.Threading.Thread).FullName)
			{
				switch (callingMethodSymbol.Name)
				{
					case "Sleep":
					case "SpinWait":
						return true;
					// Join() with no arguments is rejected, while Join(100) qualifies.
					case "Join":
						return invokingMethod.ArgumentList.Arguments.Count > 0;
				}
			}
			return false;
		}

		private bool CheckCondition(ExpressionSyntax condition, SemanticModelAdapter model)
		{
			IEnumerable<SyntaxNode> descendants = condition.DescendantNodesAndSelf();
			// An assignment, prefix or postfix operation anywhere in the condition means the loop
			// changes its own state, so nothing is reported.
			if (descendants.Any(node => node is AssignmentExpressionSyntax || node.IsPrefixOperation() || node.IsPostfixOperation()))
				return false;

			// A null answer from IsReentrantMethod also rejects the condition.
			if (descendants.Where(node => node is InvocationExpressionSyntax).Any(node => model.IsReentrantMethod((InvocationExpressionSyntax)node) != true))
				return false;

			var tested = descendants.Where(descendant => (descendant is MemberAccessExpressionSyntax || descendant is IdentifierNameSyntax));
			// A condition with no identifiers or member accesses, such as a literal true, is not
			// reported.
			if (tested.Any() == false)
				return false;
			
			if (tested.Select(variable => new { variable, symbol = model.GetSymbol(variable) }).Where(a => (a.symbol as IFieldSymbol)?.IsVolatile == true).Select(a => a.symbol).Any())
				return false;

			// Each property read must be reported trivial, and a null answer counts as
			// non-trivial.
			if (tested.Select(variable => new { variable, symbol = model.GetSymbol(variable) }).Where(a => a.symbol is IPropertySymbol).Select(a => a.variable).Any(prop => model.IsTrivialProperty(prop) != true))
				return false;

			return true;
		}
	}
}
