/*
 * Reports pairs of methods and operators in one class declaration whose bodies match, while
 * leaving out the many cases where identical bodies are common. VisitClassDeclaration hands each
 * class to ApplyRuleV3013, which gathers the direct method and operator members and drops every
 * member that ApplyExceptionsForOneMethod rejects. It passes the rest to
 * ApplyExemptionsForPairsMethods. That method groups each member with later ones whose return type
 * and body match, then filters candidates by name through TryRemoveIsGetPrefix, IsExcludePair and
 * the antagonist check built on SplitName. A group of exactly two yields one error; larger groups
 * are removed without a report. The shared defaultLevel behind Level is passed to the
 * warning-level helpers around a report for opposite-named methods.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
	/// <summary>
	/// Searches for pairs of methods in the class whose bodies are equivalent. 
	/// </summary>
	public class V3013CSharpRule : IVisitClassDeclarationRule
	{
		public const string errorCode = "V3013";

		/// <summary>
		/// Instance state read by Level. ApplyExemptionsForPairsMethods passes it by ref to
		/// IncreaseWarningLevel and DecreaseWarningLevel around one report, so it is back at its
		/// starting value before the next pair.
		/// </summary>
		private uint defaultLevel = 3;
		/// <summary>
		/// Name pairs, already in lower case, that count as aliases: two equal-bodied methods with
		/// these names are not reported. IsExcludePair lowercases both method names and accepts
		/// either order, so ("length","count") also covers Count and Length.
		/// </summary>
		private static readonly Tuple<string, string>[] ExcludePairs_Lower = new[]{
			new Tuple<string, string>("constdata", "data"),
			new Tuple<string, string>("begin", "constbegin"),
			new Tuple<string, string>("end", "constend"),
			new Tuple<string, string>("count", "size"),
			new Tuple<string, string>("isnull", "isempty"),
			new Tuple<string, string>("data", "buffer"),

			new Tuple<string, string>("lower", "tolower"),
			new Tuple<string, string>("upper", "toupper"),
			new Tuple<string, string>("ascii", "toascii"),
			new Tuple<string, string>("latin1", "tolatin1"),

			new Tuple<string, string>("data", "value"),
			new Tuple<string, string>("flags", "mode"),
			new Tuple<string, string>("colorcount", "numcolors"),
			new Tuple<string, string>("det", "determinant"),
			new Tuple<string, string>("constscanline", "scanline"),

			new Tuple<string, string>("length", "size"),
			new Tuple<string, string>("length", "count"),
			new Tuple<string, string>("length", "len"),
			new Tuple<string, string>("getlength", "len"),
			new Tuple<string, string>("getlength", "length"),

			new Tuple<string, string>("constbits", "bits"),
			new Tuple<string, string>("recordinfo", "record"),
			new Tuple<string, string>("tobool", "toboolean"),
			new Tuple<string, string>("requesturl", "url"),

			new Tuple<string, string>("cend", "end"),
			new Tuple<string, string>("cbegin", "begin"),
			new Tuple<string, string>("crbegin", "rbegin"),
			new Tuple<string, string>("crend", "rend"),
			new Tuple<string, string>("coeff", "coeffref"),
			new Tuple<string, string>("shared_static_cast", "static_pointer_cast"),
			new Tuple<string, string>("shared_dynamic_cast", "dynamic_pointer_cast"),
			new Tuple<string, string>("t_str", "wc_str"),
			new Tuple<string, string>("szalloctemp", "szalloc"),
			new Tuple<string, string>("szfreetemp", "szfree"),
			new Tuple<string, string>("bigalloc", "midalloc"),
			new Tuple<string, string>("bigfree", "midfree"),
			new Tuple<string, string>("==", "isequivalent"),
			new Tuple<string, string>(",", "<<="),
			new Tuple<string, string>("tr", "trutf8"),
			new Tuple<string, string>("constbegin", "cbegin"),
			new Tuple<string, string>("constend", "cend"),

			new Tuple<string, string>("+", "add"),
			new Tuple<string, string>("-", "subtract"),
			new Tuple<string, string>("-", "invert_sign"),
			new Tuple<string, string>("/", "divide"),
			new Tuple<string, string>("*", "mul"),
			new Tuple<string, string>("_empty", "empty"),
			new Tuple<string, string>("_move", "move"),
			new Tuple<string, string>("qtobigendian", "qfrombigendian"),
			new Tuple<string, string>("qtolittleendian", "qfromlittleendian"),
			new Tuple<string, string>("nodes", "elements"),
			new Tuple<string, string>("stop", "abort"),
		};

		/// <summary>
		/// Word pairs that mark two methods as opposites, such as Min/Max or "&lt;"/"&gt;".
		/// IsSubNamePresent matches them against whole parts from SplitName and ignores case, so
		/// these entries need not be lower case. A match keeps pairs with one-line bodies
		/// reportable and is used to raise the warning level.
		/// </summary>
		static public readonly Tuple<string, string>[] AntagonistsSrc = new Tuple<string, string>[]{
			new Tuple<string, string>("X", "Y"),
			new Tuple<string, string>("X", "Z"),
			new Tuple<string, string>("Y", "Z"),
			new Tuple<string, string>("U", "V"),
			new Tuple<string, string>("DX", "DY"),
			new Tuple<string, string>("DX", "DZ"),
			new Tuple<string, string>("DY", "DZ"),

			new Tuple<string, string>("Left", "Right"),
			new Tuple<string, string>("Up", "Down"),
			new Tuple<string, string>("Left", "Up"),
			new Tuple<string, string>("Left", "Down"),
			new Tuple<string, string>("Right", "Up"),
			new Tuple<string, string>("Right", "Down"),
			new Tuple<string, string>("Left", "Top"),
			new Tuple<string, string>("Left", "Height"),
			new Tuple<string, string>("Left", "Bottom"),
			new Tuple<string, string>("Right", "Top"),
			new Tuple<string, string>("Right", "Height"),
			new Tuple<string, string>("Right", "Bottom"),
			new Tuple<string, string>("X", "Height"),
			new Tuple<string, string>("Y", "Width"),
			new Tuple<string, string>("Width", "Height"),
			new Tuple<string, string>("Width", "Depth"),
			new Tuple<string, string>("Height", "Depth"),
			new Tuple<string, string>("Push", "Pop"),
			new Tuple<string, string>("Delete", "Insert"),
			new Tuple<string, string>("Remove", "Add"),
			new Tuple<string, string>("Add", "Sub"),
			new Tuple<string, string>("Min", "Max"),
			new Tuple<string, string>("Mul", "Div"),
			new Tuple<string, string>("Hi", "Lo"),
			new Tuple<string, string>("High", "Low"),
			new Tuple<string, string>("Begin", "End"),
			new Tuple<string, string>("Start", "Finish"),
			new Tuple<string, string>("Start", "Stop"),
			new Tuple<string, string>("Open", "Close"),
			new Tuple<string, string>("Read", "Write"),
			new Tuple<string, string>("Get", "Set"),
			new Tuple<string, string>("First", "Second"),
			new Tuple<string, string>("First", "Last"),
			new Tuple<string, string>("Yes", "No"),
			new Tuple<string, string>("From", "To"),
			new Tuple<string, string>("Save", "Cancel"),
			new Tuple<string, string>("Apply", "Cancel"),
			new Tuple<string, string>("Ok", "Cancel"),
			new Tuple<string, string>("Next", "Preview"),
			new Tuple<string, string>("Next", "Prev"),
			new Tuple<string, string>("Lock", "Unlock"),

			new Tuple<string, string>("lower", "upper"),
			new Tuple<string, string>("create", "destroy"),
			new Tuple<string, string>("increment", "decrement"),
			new Tuple<string, string>("old", "new" ),
			new Tuple<string, string>("show", "hide" ),
			new Tuple<string, string>("suspend", "resume" ),
			new Tuple<string, string>("minus", "plus" ),
			new Tuple<string, string>("pause", "resume" ),

			new Tuple<string, string>("+", "-"),
			new Tuple<string, string>("*", "/"),
			new Tuple<string, string>(">", "<"),
			new Tuple<string, string>(">=", ">"),
			new Tuple<string, string>(">=", "<"),
			new Tuple<string, string>("<=", "<"),
			new Tuple<string, string>("<=", ">"),
			new Tuple<string, string>("<=", ">="),
			new Tuple<string, string>("!=", "=="),
			new Tuple<string, string>("++", "--"),
			new Tuple<string, string>("&&", "||"),
			new Tuple<string, string>("+=", "-="),
			new Tuple<string, string>("*=", "/="),
			new Tuple<string, string>("&=", "|="),
			new Tuple<string, string>("<<", ">>"),
			new Tuple<string, string>("<<=", ">>="),
			new Tuple<string, string>("0", "1"),
			new Tuple<string, string>("1", "2"),
		};

		/// <summary>
		/// Lower-case names of methods that are skipped outright. IsExcludeFuncName lowercases
		/// first, so ToString and TOSTRING both match. The same list is checked for a member or
		/// call named inside a lone return.
		/// </summary>
		private static readonly List<string> ExcludeFuncNames = new List<string>() { "zero", "empty", "tostring" };

		public AnalyzerType AnalyzerType => AnalyzerType.General;
		public string ErrorCode => errorCode;
		public uint Level => defaultLevel;

		/// <summary>
		/// Called per class declaration; only the model, the class node and results are passed on
		/// to ApplyRuleV3013.
		/// </summary>
		public void VisitClassDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, ClassDeclarationSyntax node, AnalysisResults results)
		{
			ApplyRuleV3013( model, node, results );
		}

		private void ApplyRuleV3013(SemanticModelAdapter model, ClassDeclarationSyntax node, AnalysisResults results)
		{
			// Only members written inside this declaration are taken, so methods of nested types
			// and of other parts of a partial class are not compared here.
			List<MethodDeclarationSyntax> methodList = node.Members.OfType<MethodDeclarationSyntax>().ToList();
			List<OperatorDeclarationSyntax> operatorList = node.Members.OfType<OperatorDeclarationSyntax>().ToList();

			// Methods and operators are wrapped so the later code reads Body, Identifier,
			// ReturnType and ParameterList the same way for both kinds. Methods come first, then
			// operators, and this order decides which member of a reported pair is named first.
			var method_l = new List<GeneralDeclarationSyntax>();
			for (int i = 0; i < methodList.Count; i++)
			{
				method_l.Add( new GeneralDeclarationSyntax((methodList[i])) );
			}

			for (int i = 0; i < operatorList.Count; i++)
			{
				method_l.Add( new GeneralDeclarationSyntax((operatorList[i])) );
			}

			// Walks backwards so RemoveAt only shifts entries already examined; a forward loop
			// would skip the member after each removed one.
			for (int i = method_l.Count - 1; i >= 0; --i)
			{
				if (ApplyExceptionsForOneMethod( model, node, method_l[i] ))
				{
					method_l.RemoveAt( i );
				}
			}

			// Zero or one member left means there is nothing to pair.
			if (method_l.Count < 2)
			{
				return;
			}

			ApplyExemptionsForPairsMethods( model, results, method_l );
		}

		/// <summary>
		/// Returns true when the member must not take part in comparison. Each test below either
		/// drops the member at once or falls through; false at the end means the member is kept.
		/// </summary>
		private bool ApplyExceptionsForOneMethod(SemanticModelAdapter model, ClassDeclarationSyntax node, GeneralDeclarationSyntax method)
		{
			if (method.Body == null)
			{
				return true;
			}

			if (IsExcludeFuncName( method.Identifier.ToString() ))
			{
				return true;
			}

			// Statements are thinned first, so Contract calls and "x = default(T)" assignments
			// count neither in the shape tests below nor in the symbol counts.
			// method_childNodes_itser then flattens every remaining statement into itself and all
			// its descendants.
			var method_childNode = ThinOutChildNodes( model, method.Body.ChildNodes() );
			var method_childNodes_itser = method_childNode.SelectMany( n => n.DescendantNodesAndSelf() ).ToArray();

			// Nothing is left after thinning, e.g. a body holding only Contract.Requires(x !=
			// null).
			if (method_childNode.Length == 0)
			{
				return true;
			}

			// Virtual methods whose thinned body is a single statement are dropped. A sender that
			// is not a MethodDeclarationSyntax gives false here.
			if (((method.Sender as MethodDeclarationSyntax)?.Modifiers.Any( SyntaxKind.VirtualKeyword ) ?? false)
				&& method_childNode.Length == 1)
			{
				return true;
			} 

			// True when every remaining statement is a local declaration, e.g. a body of just "int
			// a = 0; int b = 1;".
			if (!method_childNode.Any( item => !(item is LocalDeclarationStatementSyntax) ))
			{
				return true;
			}

			// The first remaining statement with parentheses skipped; the single-statement tests
			// below read it.
			var method_childNode_1 = method_childNode[0].SkipParenthesize();

			if (method_childNode.Length == 1 && method_childNode_1.IsKind( SyntaxKind.ThrowStatement ))
			{
				return true;
			}

			// Counts the nodes bound to a parameter symbol, so zero means the body never refers to
			// any parameter; a parameter used twice counts twice.
			int method_childNodes_itser_ready = method_childNodes_itser.Where( item => model.GetSymbol( item )?.Kind == SymbolKind.Parameter ).Count();

			if (method_childNode.Length == 1 && method_childNode_1.IsKind( SyntaxKind.ReturnStatement ))
			{
				var method_childNodes_1 = method_childNode_1.ChildNodes().ToArray();

				// A bare "return;" has no child expression, so it is dropped here.
				if (method_childNodes_1.Length != 1)
				{
					return true;
				}

				var method_childNodes_1_1 = method_childNodes_1[0].SkipParenthesize();

				// Returns of true, false, a string literal or null are dropped; numeric literals
				// are not in this test, so "return 0;" continues.
				if (method_childNodes_1_1.IsKind( SyntaxKind.TrueLiteralExpression ) || method_childNodes_1_1.IsKind( SyntaxKind.FalseLiteralExpression ) || method_childNodes_1_1.IsKind( SyntaxKind.StringLiteralExpression ) || method_childNodes_1_1.IsKind( SyntaxKind.NullLiteralExpression ))
				{
					return true;
				}

				// e.g. int F(int a) { return MaxSize; } with a const MaxSize: the method has a
				// parameter, uses none, and returns a constant name, so it is dropped. Without
				// parameters the same body goes on to the later tests.
				if  (method.ParameterList.Parameters.Count != 0 && method_childNodes_itser_ready == 0 && method_childNodes_1_1.IsKind( SyntaxKind.IdentifierName ))
				{
					var constantValue = model.GetConstantValue( method_childNodes_1_1 );
					if (constantValue.HasValue)
					{
						return true;
					}
				}

				// e.g. "return Foo.Empty;": a member read whose name is in ExcludeFuncNames.
				if (method_childNodes_1_1.IsKind( SyntaxKind.SimpleMemberAccessExpression)
					&& IsExcludeFuncName(((method_childNodes_1_1 as MemberAccessExpressionSyntax).Name).ToString()))
				{
					return true;
				}

				// A returned call is dropped when the name GetTokenName takes from it contains a
				// throw word or is an excluded name, e.g. "return ThrowError();".
				if (method_childNodes_1_1.IsKind( SyntaxKind.InvocationExpression ))
				{
					InvocationExpressionSyntax methodSyntax_1_1 = method_childNodes_1_1 as InvocationExpressionSyntax;
					if (methodSyntax_1_1 != null)
					{
						string strName = methodSyntax_1_1.Expression.GetTokenName().ToString();
						if (this.FindThrowWordInString( strName ) || this.IsExcludeFuncName( strName ))
						{
							return true;
						}
					}
				}
			}

			// A single call statement is dropped when the method has parameters but uses none of
			// them, e.g. void Reset(int unused) { Clear(); }, or when the call's name contains a
			// throw word.
			if (method_childNode.Length == 1 && method_childNode_1.IsKind( SyntaxKind.ExpressionStatement ))
			{
				var method_childNode_1_childrens = method_childNode_1.ChildNodes().ToArray();
				if ((method_childNode_1_childrens != null) && (method_childNode_1_childrens.Length == 1)
					&& (method_childNode_1_childrens[0].IsKind(SyntaxKind.InvocationExpression)))
				{
					InvocationExpressionSyntax methodSyntax1 = method_childNode_1_childrens[0] as InvocationExpressionSyntax;

					if (methodSyntax1 != null)
					{
						string strName = methodSyntax1.Expression.GetTokenName().ToString();
						if ((method.ParameterList.Parameters.Count != 0) && (method_childNodes_itser_ready == 0))
						{
							return true;
						}

						if (this.FindThrowWordInString(strName))
						{
							return true;
						}
					}
				}
			}

			// An iterator whose only statement is "yield break;" is dropped.
			if (method_childNode.Length == 1 && method_childNode[0].IsKind( SyntaxKind.YieldBreakStatement ))
			{
				return true;
			}

			// MVC controller actions returning ActionResult are dropped. Both tests go through
			// IsSubclassOf with an EndsWith name match.
			if (IsSubclassOf( model, node, "System.Web.Mvc", "Controller") && IsSubclassOf(model, method.ReturnType, "System.Web.Mvc", "ActionResult"))
			{
				return true;
			}

			var attrSynt = method.AllAttributes;
			// Attribute names are compared as written in source, so only "Obsolete" and
			// "System.Obsolete" match.
			if (attrSynt.Any( attr => attr.Name.ToString() == "Obsolete" || attr.Name.ToString() == "System.Obsolete" ))
			{
				return true;
			}

			// For Web API controllers, members whose names start with Get, Put, Post or Delete in
			// any case, or that carry HttpGet, HttpPut, HttpPost or HttpDelete, are dropped.
			if (IsSubclassOf( model, node, "System.Web.Http", "Controller"))
			{
				string funcIdent = method.Identifier.ToString();
				if (funcIdent.StartsWith( "Get", StringComparison.InvariantCultureIgnoreCase )
					|| funcIdent.StartsWith( "Put", StringComparison.InvariantCultureIgnoreCase )
					|| funcIdent.StartsWith( "Post", StringComparison.InvariantCultureIgnoreCase )
					|| funcIdent.StartsWith( "Delete", StringComparison.InvariantCultureIgnoreCase ))
				{
					return true;
				}

				bool isHttp = false;
				for (int attr_itser = 0; attr_itser < attrSynt.Count; attr_itser++)
				{
					if (attrSynt[attr_itser].Name.ToString() == "HttpGet"
						|| attrSynt[attr_itser].Name.ToString() == "HttpPut"
						|| attrSynt[attr_itser].Name.ToString() == "HttpPost"
						|| attrSynt[attr_itser].Name.ToString() == "HttpDelete")
					{
						isHttp = true;
						break;
					}
				}

				if (isHttp)
				{
					return true;
				}
			}

			// Counts identifier names bound to something other than a parameter, such as fields,
			// locals, methods or types. Zero means the body works only with parameters and
			// literals, e.g. "return a + b;", so it is dropped. Identifiers the model cannot bind
			// do not count.
			if (method_childNodes_itser.Where( item =>
				{
					if (!item.IsKind( SyntaxKind.IdentifierName ))
					{
						return false;
					}
					var symbol = model.GetSymbol( item );
					return symbol != null && symbol.Kind != SymbolKind.Parameter;
				} ).Count() == 0)
			{
				return true;
			}

			// Text in an inactive #if branch is trivia, not syntax, so two equivalent trees may
			// not hold the same source; any such body is dropped.
			if (method.Body.DescendantTrivia().Any( dt => dt.IsKind( SyntaxKind.IfDirectiveTrivia) ))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Compares every kept member with every later one. For the member at method1_itser,
		/// idx_Arr collects its own index plus each later index that passes all filters, and the
		/// switch then reports, skips or removes the group. The list changes in place, so
		/// method1_itser advances only when nothing was removed.
		/// </summary>
		private void ApplyExemptionsForPairsMethods(SemanticModelAdapter model, AnalysisResults results, List<GeneralDeclarationSyntax> methods)
		{
			int method1_itser = 0;
			int method2_itser = 0;
			while (method1_itser < methods.Count - 1)
			{
				List<int> idx_Arr = new List<int>() { method1_itser };
				for (method2_itser = method1_itser + 1; method2_itser < methods.Count; method2_itser++)
				{
					// AreEquivalent compares syntax, so "int" and "System.Int32" count as
					// different return types.
					if (!SyntaxFactory.AreEquivalent( methods[method1_itser].ReturnType, methods[method2_itser].ReturnType ))
					{
						continue;
					}
					// Bodies must be syntactically equivalent, or each must be a single return
					// whose expressions IsEquivalentReturnExpression judges equal by value.
					if (!(SyntaxFactory.AreEquivalent( methods[method1_itser].Body, methods[method2_itser].Body ) || IsEquivalentReturnExpression( model, methods[method1_itser].Body, methods[method2_itser].Body )))
					{
						continue;
					}

					string name1 = methods[method1_itser].Identifier.ToString();
					string name2 = methods[method2_itser].Identifier.ToString();
					// e.g. IsVisible and Visible, or GetCount and Count, reduce to the same word
					// ignoring case, so the pair is skipped.
					string name1Wosf = this.TryRemoveIsGetPrefix( name1 );
					string name2Wosf = this.TryRemoveIsGetPrefix( name2 );

					bool refRes_1 = name1Wosf.Equals( name2Wosf, StringComparison.InvariantCultureIgnoreCase );
					if (refRes_1)
					{
						continue;
					}

					if (this.IsExcludePair( name1, name2 ))
					{
						continue;
					}

					// Only method1's statements are inspected; since the bodies are equivalent or
					// both single returns, its shape stands for the pair.
					SyntaxNode[] method1_childNodes = ThinOutChildNodes( model, methods[method1_itser].Body.ChildNodes() );
					method1_childNodes.SelectMany( n => n.DescendantNodesAndSelf() );
					
					if (method1_childNodes.Length == 0)
					{
						continue;
					}

					SyntaxNode method1_childNodes_1 = method1_childNodes[0].SkipParenthesize();

					// Computed once and used by both shape tests below; true for names such as
					// MoveLeft and MoveRight.
					bool containsPairsStrPublic = this.IsAntagonistsSubNamePresent( name1, name2, V3013CSharpRule.AntagonistsSrc );

					// One-call wrappers such as "Foo();" or "await FooAsync();" are skipped unless
					// the names are opposites.
					if (method1_childNodes.Length == 1 && method1_childNodes_1.IsKind( SyntaxKind.ExpressionStatement ))
					{
						var m = method1_childNodes_1.ChildNodes().ToArray();

						if (m != null && m.Length == 1)
						{
							var rule =  m[0].IsKind( SyntaxKind.InvocationExpression) || m[0].IsKind( SyntaxKind.AwaitExpression);

							if(rule && !containsPairsStrPublic)
							{
								continue;
							}
						}
					}

					// A lone "return name;" or "return 5;" is skipped unless the names are
					// opposites, so GetWidth and GetHeight both returning _size still reach the
					// report. "return default(T);" is skipped whatever the names.
					if (method1_childNodes.Length == 1 && method1_childNodes_1.IsKind( SyntaxKind.ReturnStatement ))
					{
						var m = method1_childNodes_1.ChildNodes().ToArray();

						if (m != null && m.Length == 1)
						{
							var method1_childNodes_1_1 = m[0].SkipParenthesize();
							var rule = method1_childNodes_1_1.IsKind( SyntaxKind.IdentifierName )
								|| method1_childNodes_1_1.IsKind( SyntaxKind.NumericLiteralExpression );

							if ((rule==true) && (containsPairsStrPublic == false))
							{
								continue;
							}

							if(method1_childNodes_1_1.IsKind( SyntaxKind.DefaultExpression))
							{
								continue;
							}
						}


					}

					// When a parameter name appears in both lists with different declared types,
					// e.g. F(int id) and G(string id), the same body text binds to different
					// types, so the pair is skipped.
					List<ParameterSyntax> foo_1_params = methods[method1_itser].ParameterList.DescendantNodes().OfType<ParameterSyntax>().ToList();
					List<ParameterSyntax> foo_2_params = methods[method2_itser].ParameterList.DescendantNodes().OfType<ParameterSyntax>().ToList();

					if (foo_1_params.Count != 0 && foo_2_params.Count != 0 && foo_1_params.Any( x =>
					{
						for (int i = 0; i < foo_2_params.Count; i++)
						{
							if (SyntaxFactory.AreEquivalent( x.Identifier, foo_2_params[i].Identifier ))
							{
								if (!SyntaxFactory.AreEquivalent( x.Type, foo_2_params[i].Type ))
								{
									return true;
								}
							}
						}
						return false;
					} ))
					{
						continue;
					}

					// Passed every filter: method2 joins method1's group.
					idx_Arr.Add( method2_itser );
				}

				// Exactly two members give one report and the loop moves on. Three or more are all
				// removed without a report, and method1_itser stays put because the next member
				// now sits at that index. A lone member just moves on.
				switch (idx_Arr.Count)
				{
					case 2:
						string funcName1 = methods[idx_Arr[0]].Identifier.ToString();
						string funcName2 = methods[idx_Arr[1]].Identifier.ToString();
						// Lines come from the identifier tokens; when both names are on one line,
						// the error gets a single location and no verbose message.
						int line1 = methods[idx_Arr[0]].Identifier.GetLineNumber();
						int line2 = methods[idx_Arr[1]].Identifier.GetLineNumber();

						// Opposite names raise defaultLevel only for this AppendError; it is
						// lowered right after.
						var resCall = this.IsAntagonistsSubNamePresent(funcName1, funcName2, V3013CSharpRule.AntagonistsSrc);
						if (resCall)
						{
							SyntaxNodeUtils.IncreaseWarningLevel (ref defaultLevel);
						}

						if (line1 == line2)
						{
							results.AppendError(this, new List<int>() { line1 }, String.Format(AnalyzerResources.V3013Message, funcName1, funcName2));
						} 
						else
						{
							results.AppendError(this, new List<int>() { line1, line2 }, String.Format(AnalyzerResources.V3013Message, funcName1, funcName2), String.Format(AnalyzerResources.V3013VerboseMessage, funcName1, funcName2, line1, line2));
						}

						if (resCall)
						{
							SyntaxNodeUtils.DecreaseWarningLevel (ref defaultLevel);
						}

						method1_itser++;
						break;
					default:
						// Removing from the highest index down keeps the lower indices in idx_Arr
						// valid.
						for (int i = idx_Arr.Count - 1; i >= 0; i--)
						{
							methods.RemoveAt( idx_Arr[i] );
						}
						break;
					case 0:
					case 1:
						method1_itser++;
						break;
				}
			}
		}

		/// <summary>
		/// Returns the body's top-level statements minus those that add nothing to a comparison. It
		/// drops calls whose symbol's original definition lies under System.Diagnostics.Contracts,
		/// such as Contract.Requires, and simple assignments of a default(T) expression, such as
		/// "result = default(int);". Statements nested in inner blocks are left alone. The backward
		/// loop keeps RemoveAt from skipping entries.
		/// </summary>
		private SyntaxNode[] ThinOutChildNodes(SemanticModelAdapter model, IEnumerable<SyntaxNode> childNodes)
		{
			List<SyntaxNode> result = childNodes.ToList();

			for (int i = result.Count - 1; i >= 0; --i)
			{
				SyntaxNode low_node = result[i];

				if (low_node.IsKind( SyntaxKind.ExpressionStatement ))
				{
					low_node = (low_node as ExpressionStatementSyntax).Expression;

					if (low_node.IsKind( SyntaxKind.InvocationExpression ))
					{
						var symbol = model.GetSymbol( low_node );

						// A call the model cannot bind has a null symbol and is kept.
						if (symbol != null && symbol.OriginalDefinition.ToString().StartsWith( "System.Diagnostics.Contracts" ))
						{
							result.RemoveAt( i );
							continue;
						}
					}
					else if (low_node.IsKind( SyntaxKind.SimpleAssignmentExpression ))
					{
						low_node = (low_node as AssignmentExpressionSyntax).Right;

						// Only the default(T) form has kind DefaultExpression; an assignment of
						// the bare default literal stays.
						if (low_node != null && low_node.IsKind( SyntaxKind.DefaultExpression ))
						{
							result.RemoveAt( i );
							continue;
						}
					}
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// The second way two bodies can match. Each body must hold exactly one statement, a return
		/// with exactly one expression. After the outer parentheses are skipped, the two
		/// expressions go to SyntaxNodeUtils.CompareExpressions with options for comparing by value
		/// and ignoring method owners. Any other shape, including "return;", gives false.
		/// </summary>
		private bool IsEquivalentReturnExpression(SemanticModelAdapter model, BlockSyntax methodBody1, BlockSyntax methodBody2)
		{
			var childNode_1 = methodBody1.ChildNodes().ToArray();
			var childNode_2 = methodBody2.ChildNodes().ToArray();

			// Uses the raw bodies, not thinned ones, so a leading Contract call makes this return
			// false.
			if (childNode_1.Length != 1 || childNode_2.Length != 1)
			{
				return false;
			}

			var method1_childNode = childNode_1[0];
			var method2_childNode = childNode_2[0];

			if (!method1_childNode.IsKind( SyntaxKind.ReturnStatement )
				|| !method2_childNode.IsKind( SyntaxKind.ReturnStatement ))
			{
				return false;
			}

			SyntaxNode[] method1_ChildNode_Children = method1_childNode.ChildNodes().ToArray();
			SyntaxNode[] method2_ChildNode_Children = method2_childNode.ChildNodes().ToArray();

			if (method1_ChildNode_Children.Length != 1 || method2_ChildNode_Children.Length != 1)
			{
				return false;
			}

			var method1_ChildNode_Child = method1_ChildNode_Children[0].SkipParenthesize();
			var method2_ChildNode_Child = method2_ChildNode_Children[0].SkipParenthesize();

			var claus_1 = method1_ChildNode_Child as ExpressionSyntax;
			var claus_2 = method2_ChildNode_Child as ExpressionSyntax;

			if (claus_1 == null || claus_2 == null)
			{
				return false;
			}

			var res_eq = SyntaxNodeUtils.CompareExpressions( model, claus_1, claus_2, SyntaxNodeUtils.NodesComparrisonOptions.CompareByExpressionValue |
				SyntaxNodeUtils.NodesComparrisonOptions.CompareEnumsByValue |
				SyntaxNodeUtils.NodesComparrisonOptions.CompareConstByValue |
				SyntaxNodeUtils.NodesComparrisonOptions.CompareLiteralByValue |
				SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueRest |
				SyntaxNodeUtils.NodesComparrisonOptions.IgnoreMethodOwner );

			return res_eq;
		}

		/// <summary>
		/// Only the first base-list entry is checked: the base class when one is written, otherwise
		/// an interface. A class without a base list gives false.
		/// </summary>
		public static bool IsSubclassOf(SemanticModelAdapter model, ClassDeclarationSyntax node, string namespaceName, string className)
		{
			if (node.BaseList == null) 
			{
				return false;
			}
			return node.BaseList.Types [0].Type.IsSubclassOf(model, namespaceName, className, (val1,val2)=>val1.EndsWith(val2) );
		}

		public static bool IsSubclassOf( SemanticModelAdapter model, TypeSyntax typeSyntax, string namespaceName, string className)
		{
			return typeSyntax.IsSubclassOf( model, namespaceName, className, ( val1, val2 ) => val1.EndsWith( val2 ) );
		}

		/// <summary>
		/// Strips one leading "is" or "get", ignoring case, only when something follows it.
		/// "IsOpen" and "GetOpen" both give "Open", while "Is" stays "Is". "is" is tried first, so
		/// "IsGetX" gives "GetX", and "Island" gives "land".
		/// </summary>
		private string TryRemoveIsGetPrefix(string src)
		{
			if (src.Length > "is".Length && src.StartsWith("is", StringComparison.InvariantCultureIgnoreCase))
			{
				return src.Substring("is".Length);
			}
			if (src.Length > "get".Length && src.StartsWith("get", StringComparison.InvariantCultureIgnoreCase))
			{
				return src.Substring("get".Length);
			}

			return src;
		}

		/// <summary>
		/// True when the lowercased name contains "throw", "default_error" or "unhandled" anywhere,
		/// e.g. "ThrowIfNull" or "OnUnhandledError"; null or empty gives false.
		/// </summary>
		private bool FindThrowWordInString(string src)
		{
			if (String.IsNullOrEmpty( src ))
			{
				return false;
			}

			src = src.ToLower();

			if (src.Contains( "throw" ) || src.Contains( "default_error" ) || src.Contains( "unhandled" ))
			{
				return true;
			}

			return false;
		}

		public bool IsExcludeFuncName(string funcName)
		{
			return ExcludeFuncNames.Contains( funcName.ToLower() );
		}

		/// <summary>
		/// The Any pass only checks whether either name occurs in some pair. The loop then looks
		/// for both names in one pair in either order, e.g. ("Size","Count") matches
		/// ("count","size").
		/// </summary>
		public bool IsExcludePair(string name1, string name2)
		{
			name1 = name1.ToLower();
			name2 = name2.ToLower();

			if (ExcludePairs_Lower.Any( x => x.Item1 == name1 || x.Item2 == name1 || x.Item1 == name2 || x.Item2 == name2 ))
			{
				for (int i = 0; i < ExcludePairs_Lower.Length; i++)
				{
					string n1 = ExcludePairs_Lower[i].Item1, n2 = ExcludePairs_Lower[i].Item2;

					if ((name1 == n1 && name2 == n2) || (name2 == n1 && name1 == n2))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Splits both names and looks for an opposite pair spread across them in exactly one
		/// direction. "GetMin" gives [Get, Min] and "GetMax" gives [Get, Max], so they match (Min,
		/// Max). For "MinMax" and "MaxMin" both directions hold, so that pair does not count. An
		/// empty split of either name gives false.
		/// </summary>
		public bool IsAntagonistsSubNamePresent(string pName1, string pName2, Tuple<string, string>[] pairs)
		{
			List<string> name1 = this.SplitName(pName1);
			if (name1.Count == 0)
				return false;

			List<string> name2 = this.SplitName(pName2);
			if (name2.Count == 0)
				return false;

			for (int i = 0; i < pairs.Length; i++)
			{
				string anta1 = pairs[i].Item1;
				string anta2 = pairs[i].Item2;

				bool first_var = IsSubNamePresent(name1, anta1) && IsSubNamePresent(name2, anta2);
				bool second_var = IsSubNamePresent(name1, anta2) && IsSubNamePresent(name2, anta1);
				if ((first_var && !second_var) || (second_var && !first_var))
				{
					return true;
				}

			}

			return false;
		}

		/// <summary>
		/// Overload taking identifier tokens; it compares their text.
		/// </summary>
		public bool IsAntagonistsSubNamePresent(SyntaxToken pName1, SyntaxToken pName2, Tuple<string, string>[] pairs)
		{
			return this.IsAntagonistsSubNamePresent( pName1.ToString(), pName2.ToString(), pairs );
		}

		/// <summary>
		/// Case-insensitive match against whole parts, so "Max" does not match the part "Maximum".
		/// </summary>
		private bool IsSubNamePresent(List<string> parts, string str)
		{
			int strSize = str.Length;
			for (int i = 0; i < parts.Count; i++)
			{
				if ((parts[i].Length == strSize) && (parts[i].Equals(str, StringComparison.InvariantCultureIgnoreCase)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Letter tests used by SplitName's boundary check; digits and symbols fail both.
		/// </summary>
		public bool IsUpperLetter(char c)
		{
			return Char.IsLetter(c) && Char.IsUpper(c);
		}

		public bool IsLowerLeter(char c)
		{
			return Char.IsLetter(c) && Char.IsLower(c);
		}

		/// <summary>
		/// Breaks an identifier into words at camel-case humps, at digit/letter changes and at any
		/// other character. Empty input gives no parts, one character gives one part, and a known
		/// two- or three-character operator is returned whole. tmp holds the suffix that starts at
		/// the current part, so s.Length - tmp.Length is that part's start index. At most maxCount
		/// parts are returned.
		/// </summary>
		public List<string> SplitName(string s)
		{
			if (String.IsNullOrEmpty( s ))
			{
				return new List<string>();
			}

			if (s.Length == 1)
			{
				return new List<string>() { s };
			}

			const int maxCount = 10;
			int maxsubNameCount = maxCount;
			List<string> res = new List<string>();
			var tmp = s;
			string[] oper2 = { "<=", ">=", "++", "--", "<<", ">>", "==", "!=", "&&", "||", "+=", "-=", "/=", "%=", "^=", "&=", "|=", "*=", "[]", "()", "->" };
			string[] oper3 = { "<<=", ">>=", "->*" };

			// Operator names such as "<=" or "<<=" stay whole so they can match entries such as
			// ("<=", ">=") in AntagonistsSrc.
			if (!Char.IsLetter( tmp[0] ))
			{
				if (tmp.Length == 2 && oper2.Any( x => tmp == x ))
				{
					return new List<string>() { tmp };
				}
				else if (tmp.Length == 3 && oper3.Any( x => tmp == x ))
				{
					return new List<string>() { tmp };
				}
			}

			bool nameStarted = false;

			int partNameCount = 0;
			for (int i = 0; i != s.Length; ++i)
			{
				var letter = s[i];

				if (nameStarted)
				{
					if (Char.IsLetter( letter ) || Char.IsDigit( letter ))
					{
						// A digit after a digit-then-x pair restarts the part after the x without
						// saving anything: "Color0x1F" gives [Color, F].
						if (i > 2 && Char.IsDigit( letter ) && Char.IsDigit( s[i - 2] ))
						{
							if (s[i - 1] == 'x' || s[i - 1] == 'X')
							{
								tmp = s.Substring( i );
								continue;
							}
						}
						// Boundaries are lower-to-upper, letter-to-digit and digit-to-letter. A
						// new part starts at i in all three cases, but the text before it is saved
						// only in the first two, so a digit run followed by letters is dropped:
						// "Point2D" gives [Point, D].
						if (IsUpperLetter( letter ) && IsLowerLeter( s[i - 1] )
							|| (Char.IsDigit( letter ) && !Char.IsDigit( s[i - 1] ))
							|| (!Char.IsDigit( letter ) && Char.IsDigit( s[i - 1] )))
						{
							if (!(!Char.IsDigit( letter ) && Char.IsDigit( s[i - 1] )))
							{
								res.Add( tmp.Substring( 0, i - (s.Length - tmp.Length) ) );
								partNameCount++;
								if (res.Count == maxsubNameCount)
								{
									return res;
								}
							}

							tmp = s.Substring( i );
							// An uppercase X, Y or Z followed by a lowercase letter is also saved
							// as a one-letter part, and the longer part still starts there:
							// "MoveXto" gives [Move, X, Xto].
							if ((letter == 'X' || letter == 'Y' || letter == 'Z') && (i < s.Length - 1 && IsLowerLeter( s[i + 1] )))
							{
								res.Add( tmp[0].ToString() );
								partNameCount++;
								if (res.Count == maxsubNameCount)
								{
									return res;
								}
							}
						}
					}
					else
					{
						// Any other character, such as "_", closes the current part: "get_value"
						// gives [get, value].
						res.Add( tmp.Substring( 0, i - (s.Length - tmp.Length) ) );
						partNameCount++;

						nameStarted = false;
					}
				}
				else
				{
					if (Char.IsLetter( letter ) || Char.IsDigit( letter ))
					{
						if (res.Count == maxsubNameCount)
						{
							return res;
						}

						tmp = s.Substring( i );
						nameStarted = true;
					}
				}
			}


			// Text still open at the end becomes the last part. A trailing digit run is kept only
			// when some earlier part is longer than one character: "Item12" gives [Item, 12], "X1"
			// gives [X], and "12" gives no parts.
			if (nameStarted)
			{
				bool res_If = true;
				if (Char.IsDigit( s[s.Length - 1] ))
				{
					int maxSubLen = 0;

					for (int i = 0; i != partNameCount; i++)
					{
						maxSubLen = Math.Max( maxSubLen, res[i].Length );
					}

					res_If = maxSubLen > 1;

				}
				if (res_If)
				{
					res.Add( tmp );
					partNameCount++;
				}
			}

			return res;
		}
	}
}
