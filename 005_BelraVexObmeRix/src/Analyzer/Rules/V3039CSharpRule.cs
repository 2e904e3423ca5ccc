/*
 * Reports a call that passes a constant absolute path to a parameter marked FilePath in its method
 * annotation. The reported method name is taken from a plain identifier, a member access or a
 * generic name, and calls written in any other form are skipped. A constant counts only if it is a
 * string without invalid path characters that Path.IsPathRooted reports as rooted, so on Windows
 * "C:\\data\\a.txt" is reported but "data\\a.txt" is not.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Annotations;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using System;
using System.IO;
using System.Linq;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using Microsoft.CodeAnalysis.CSharp;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules {
	public class V3039CSharpRule : IVisitInvocationExpressionRule {
		public const string errorCode = "V3039";
		/// <summary>
		/// Computed once for the type and shared by every check.
		/// </summary>
		static readonly char[] invalidPathSymbols = Path.GetInvalidPathChars();

		private const uint defaultLevel = 3;

		public AnalyzerType AnalyzerType {
			get {
				return AnalyzerType.General;
			}
		}

		public string ErrorCode {
			get {
				return errorCode;
			}
		}

		private uint level = defaultLevel;

		public uint Level {
			get {
				return level;
			}
		}


		public void VisitInvocationExpression(SemanticModelAdapter model, VisitInfo visitInfo, InvocationExpressionSyntax node, AnalysisResults results) {
			string methodName;
			if (ApplyRuleV3039(model, node, out methodName)) {
				results.AppendError(this, node, String.Format(AnalyzerResources.V3039Message, methodName));
			}
		}

		bool ApplyRuleV3039(SemanticModelAdapter model, InvocationExpressionSyntax node, out string methodName) {
			methodName = String.Empty;
			var args = node.ArgumentList.Arguments;
			if (args.Count == 0) {
				return false;
			}

			CSharpMethodAnnotation methodNode = model.GetMethodAnnotation(node);
			if (methodNode == null) {
				return false;
			}

			// The name is needed for the message. For a.Save(...) it is "Save" and for
			// Load<T>(...) it is "Load".
			if(node.Expression.IsKind(SyntaxKind.IdentifierName)) {
				methodName = node.Expression.ToString();
			} else if(node.Expression.IsKind(SyntaxKind.SimpleMemberAccessExpression)) {
				methodName = (node.Expression as MemberAccessExpressionSyntax).Name.ToString();
			} else if(node.Expression.IsKind(SyntaxKind.GenericName)) {
				methodName = (node.Expression as GenericNameSyntax).Identifier.ValueText;
			} else {
				return false;
			}

			// The annotation entry at position i is paired with the written argument at the same
			// position.
			for(int i = 0; i < methodNode.Arguments.Count; i++) {
				if (methodNode.Arguments[i].FilePath && IsAbsolutePathLiteral(model, args[i].Expression)) {
					return true;
				}
			}

			return false;
		}

		bool IsAbsolutePathLiteral(SemanticModelAdapter model, ExpressionSyntax expr) {
			// A non-constant expression becomes an empty string, which IsPathRooted rejects. A
			// non-string constant becomes null and returns false here.
			string constValue = model.GetConstantValue(expr).HasValue ? (model.GetConstantValue(expr).Value as string) : String.Empty;
			if (constValue == null) {
				return false;
			}

			// Strings holding characters that Path rejects are skipped before the rooted test.
			if(constValue.Any(p => invalidPathSymbols.Any(s => Object.Equals(s, p)))) {
				return false;
			}

			// Any exception from the rooted test is treated as not absolute.
			try {
				return Path.IsPathRooted(constValue);
			} catch (System.Exception) {
				return false;
			}
		}
	}
}
