namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    using System.Linq;
    using Microsoft.CodeAnalysis;
    using Microsoft.CodeAnalysis.CSharp;
    using Microsoft.CodeAnalysis.CSharp.Syntax;
    using BelraVex.ObmeRix.Analyzer.Rules.Base;

    public partial class CSharpRulesWalker : CSharpSyntaxWalker
    {
        #region Visit methods
        /// <summary>
        /// Every visit method follows one pattern: the rule interface type selects which registered
        /// rules apply, the lambda casts each rule to that interface and hands it the semantic
        /// model, the visit info, the node and the shared result, and the last lambda continues
        /// into the children. The cast uses as, so a rule registered under this type that does not
        /// implement the interface would fail with a null reference in the lambda.
        /// </summary>
        public override void VisitCaseSwitchLabel(CaseSwitchLabelSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCaseSwitchLabelRule),
                node,
                (rule, visitInfo) => (rule as IVisitCaseSwitchLabelRule)
                        .VisitCaseSwitchLabel(this.Model, visitInfo, node, this.Result),
                () => base.VisitCaseSwitchLabel(node));

        public override void VisitCastExpression(CastExpressionSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCastExpressionRule),
                node,
                (rule, visitInfo) => (rule as IVisitCastExpressionRule)
                        .VisitCastExpression(this.Model, visitInfo, node, this.Result),
                () => base.VisitCastExpression(node));

        public override void VisitCatchClause(CatchClauseSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCatchClauseRule),
                node,
                (rule, visitInfo) => (rule as IVisitCatchClauseRule)
                        .VisitCatchClause(this.Model, visitInfo, node, this.Result),
                () => base.VisitCatchClause(node));

        public override void VisitCatchDeclaration(CatchDeclarationSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCatchDeclarationRule),
                node,
                (rule, visitInfo) => (rule as IVisitCatchDeclarationRule)
                        .VisitCatchDeclaration(this.Model, visitInfo, node, this.Result),
                () => base.VisitCatchDeclaration(node));

        public override void VisitCatchFilterClause(CatchFilterClauseSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCatchFilterClauseRule),
                node,
                (rule, visitInfo) => (rule as IVisitCatchFilterClauseRule)
                        .VisitCatchFilterClause(this.Model, visitInfo, node, this.Result),
                () => base.VisitCatchFilterClause(node));

        public override void VisitCheckedExpression(CheckedExpressionSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCheckedExpressionRule),
                node,
                (rule, visitInfo) => (rule as IVisitCheckedExpressionRule)
                        .VisitCheckedExpression(this.Model, visitInfo, node, this.Result),
                () => base.VisitCheckedExpression(node));

        public override void VisitCheckedStatement(CheckedStatementSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCheckedStatementRule),
                node,
                (rule, visitInfo) => (rule as IVisitCheckedStatementRule)
                        .VisitCheckedStatement(this.Model, visitInfo, node, this.Result),
                () => base.VisitCheckedStatement(node));

        /// <summary>
        /// Only the class's own modifiers are checked here; a struct, interface or method marked
        /// unsafe is not filtered by any check shown, and an unsafe class nested in a safe one is
        /// skipped while its safe siblings are still walked.
        /// </summary>
        public override void VisitClassDeclaration(ClassDeclarationSyntax node)
        {
            // An unsafe modifier on the class returns before CommonVisit, so no class rule runs
            // and the base visit is never called: none of its members, nested types or bodies are
            // walked. Removing this check would hand unsafe code to every rule below it.
            if (node.Modifiers.Any(m => m.IsKind(SyntaxKind.UnsafeKeyword)))
                return;

            this.CommonVisit(
                typeof(IVisitClassDeclarationRule),
                node,
                (rule, visitInfo) => (rule as IVisitClassDeclarationRule)
                        .VisitClassDeclaration(this.Model, visitInfo, node, this.Result),
                () => base.VisitClassDeclaration(node));
        }

        public override void VisitClassOrStructConstraint(ClassOrStructConstraintSyntax node) =>
            this.CommonVisit(
                typeof(IVisitClassOrStructConstraintRule),
                node,
                (rule, visitInfo) => (rule as IVisitClassOrStructConstraintRule)
                        .VisitClassOrStructConstraint(this.Model, visitInfo, node, this.Result),
                () => base.VisitClassOrStructConstraint(node));

        /// <summary>
        /// The compilation unit is the root of each tree, so its rules run once per file and before
        /// any rule for a node inside it, provided CommonVisit calls the rules before the base
        /// visit.
        /// </summary>
        public override void VisitCompilationUnit(CompilationUnitSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCompilationUnitRule),
                node,
                (rule, visitInfo) => (rule as IVisitCompilationUnitRule)
                        .VisitCompilationUnit(this.Model, visitInfo, node, this.Result),
                () => base.VisitCompilationUnit(node));

        /// <summary>
        /// A conditional access such as a?.b[0] contains member and element binding expressions as
        /// children, so rules for both this node and the element binding expression can fire on the
        /// same source text.
        /// </summary>
        public override void VisitConditionalAccessExpression(ConditionalAccessExpressionSyntax node) =>
            this.CommonVisit(
                typeof(IVisitConditionalAccessExpressionRule),
                node,
                (rule, visitInfo) => (rule as IVisitConditionalAccessExpressionRule)
                        .VisitConditionalAccessExpression(this.Model, visitInfo, node, this.Result),
                () => base.VisitConditionalAccessExpression(node));

        public override void VisitConditionalExpression(ConditionalExpressionSyntax node) =>
            this.CommonVisit(
                typeof(IVisitConditionalExpressionRule),
                node,
                (rule, visitInfo) => (rule as IVisitConditionalExpressionRule)
                        .VisitConditionalExpression(this.Model, visitInfo, node, this.Result),
                () => base.VisitConditionalExpression(node));

        public override void VisitConstructorConstraint(ConstructorConstraintSyntax node) =>
            this.CommonVisit(
                typeof(IVisitConstructorConstraintRule),
                node,
                (rule, visitInfo) => (rule as IVisitConstructorConstraintRule)
                        .VisitConstructorConstraint(this.Model, visitInfo, node, this.Result),
                () => base.VisitConstructorConstraint(node));

        public override void VisitConstructorDeclaration(ConstructorDeclarationSyntax node)
        {
            // Same early return as for classes: an unsafe constructor gets no constructor rule,
            // and its initializer, parameters and body are not walked, so rules such as the
            // constructor-initializer one never see them.
            if (node.Modifiers.Any(m => m.IsKind(SyntaxKind.UnsafeKeyword)))
                return;

            this.CommonVisit(
                typeof(IVisitConstructorDeclarationRule),
                node,
                (rule, visitInfo) => (rule as IVisitConstructorDeclarationRule)
                        .VisitConstructorDeclaration(this.Model, visitInfo, node, this.Result),
                () => base.VisitConstructorDeclaration(node));
        }

        /// <summary>
        /// The initializer is a child of the constructor, so it is only visited when the enclosing
        /// constructor passed the unsafe check above.
        /// </summary>
        public override void VisitConstructorInitializer(ConstructorInitializerSyntax node) =>
            this.CommonVisit(
                typeof(IVisitConstructorInitializerRule),
                node,
                (rule, visitInfo) => (rule as IVisitConstructorInitializerRule)
                        .VisitConstructorInitializer(this.Model, visitInfo, node, this.Result),
                () => base.VisitConstructorInitializer(node));

        public override void VisitContinueStatement(ContinueStatementSyntax node) =>
            this.CommonVisit(
                typeof(IVisitContinueStatementRule),
                node,
                (rule, visitInfo) => (rule as IVisitContinueStatementRule)
                        .VisitContinueStatement(this.Model, visitInfo, node, this.Result),
                () => base.VisitContinueStatement(node));

        public override void VisitConversionOperatorDeclaration(ConversionOperatorDeclarationSyntax node) =>
            this.CommonVisit(
                typeof(IVisitConversionOperatorDeclarationRule),
                node,
                (rule, visitInfo) => (rule as IVisitConversionOperatorDeclarationRule)
                        .VisitConversionOperatorDeclaration(this.Model, visitInfo, node, this.Result),
                () => base.VisitConversionOperatorDeclaration(node));

        public override void VisitConversionOperatorMemberCref(ConversionOperatorMemberCrefSyntax node) =>
            this.CommonVisit(
                typeof(IVisitConversionOperatorMemberCrefRule),
                node,
                (rule, visitInfo) => (rule as IVisitConversionOperatorMemberCrefRule)
                        .VisitConversionOperatorMemberCref(this.Model, visitInfo, node, this.Result),
                () => base.VisitConversionOperatorMemberCref(node));

        public override void VisitCrefBracketedParameterList(CrefBracketedParameterListSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCrefBracketedParameterListRule),
                node,
                (rule, visitInfo) => (rule as IVisitCrefBracketedParameterListRule)
                        .VisitCrefBracketedParameterList(this.Model, visitInfo, node, this.Result),
                () => base.VisitCrefBracketedParameterList(node));

        public override void VisitCrefParameter(CrefParameterSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCrefParameterRule),
                node,
                (rule, visitInfo) => (rule as IVisitCrefParameterRule)
                        .VisitCrefParameter(this.Model, visitInfo, node, this.Result),
                () => base.VisitCrefParameter(node));

        public override void VisitCrefParameterList(CrefParameterListSyntax node) =>
            this.CommonVisit(
                typeof(IVisitCrefParameterListRule),
                node,
                (rule, visitInfo) => (rule as IVisitCrefParameterListRule)
                        .VisitCrefParameterList(this.Model, visitInfo, node, this.Result),
                () => base.VisitCrefParameterList(node));

        public override void VisitDefaultExpression(DefaultExpressionSyntax node) =>
            this.CommonVisit(
                typeof(IVisitDefaultExpressionRule),
                node,
                (rule, visitInfo) => (rule as IVisitDefaultExpressionRule)
                        .VisitDefaultExpression(this.Model, visitInfo, node, this.Result),
                () => base.VisitDefaultExpression(node));

        public override void VisitDefaultSwitchLabel(DefaultSwitchLabelSyntax node) =>
            this.CommonVisit(
                typeof(IVisitDefaultSwitchLabelRule),
                node,
                (rule, visitInfo) => (rule as IVisitDefaultSwitchLabelRule)
                        .VisitDefaultSwitchLabel(this.Model, visitInfo, node, this.Result),
                () => base.VisitDefaultSwitchLabel(node));

        public override void VisitDefineDirectiveTrivia(DefineDirectiveTriviaSyntax node) =>
            this.CommonVisit(
                typeof(IVisitDefineDirectiveTriviaRule),
                node,
                (rule, visitInfo) => (rule as IVisitDefineDirectiveTriviaRule)
                        .VisitDefineDirectiveTrivia(this.Model, visitInfo, node, this.Result),
                () => base.VisitDefineDirectiveTrivia(node));

        public override void VisitDelegateDeclaration(DelegateDeclarationSyntax node)
        {
            // An unsafe delegate is skipped whole, including its parameter list and constraint
            // clauses, so constraint rules below are not reached for it.
            if (node.Modifiers.Any(m => m.IsKind(SyntaxKind.UnsafeKeyword)))
                return;

            this.CommonVisit(
                typeof(IVisitDelegateDeclarationRule),
                node,
                (rule, visitInfo) => (rule as IVisitDelegateDeclarationRule)
                        .VisitDelegateDeclaration(this.Model, visitInfo, node, this.Result),
                () => base.VisitDelegateDeclaration(node));
        }

        public override void VisitDestructorDeclaration(DestructorDeclarationSyntax node)
        {
            // An unsafe destructor is skipped together with its body; the check only looks at the
            // destructor's own modifiers, so an unsafe block inside a safe destructor is still
            // walked.
            if (node.Modifiers.Any(m => m.IsKind(SyntaxKind.UnsafeKeyword)))
                return;

            this.CommonVisit(
                typeof(IVisitDestructorDeclarationRule),
                node,
                (rule, visitInfo) => (rule as IVisitDestructorDeclarationRule)
                        .VisitDestructorDeclaration(this.Model, visitInfo, node, this.Result),
                () => base.VisitDestructorDeclaration(node));
        }

        /// <summary>
        /// Documentation comment trivia is reached only when the walker is built to descend into
        /// structured trivia; the same holds for the define, elif and else directive handlers
        /// below.
        /// </summary>
        public override void VisitDocumentationCommentTrivia(DocumentationCommentTriviaSyntax node) =>
            this.CommonVisit(
                typeof(IVisitDocumentationCommentTriviaRule),
                node,
                (rule, visitInfo) => (rule as IVisitDocumentationCommentTriviaRule)
                        .VisitDocumentationCommentTrivia(this.Model, visitInfo, node, this.Result),
                () => base.VisitDocumentationCommentTrivia(node));

        public override void VisitDoStatement(DoStatementSyntax node) =>
            this.CommonVisit(
                typeof(IVisitDoStatementRule),
                node,
                (rule, visitInfo) => (rule as IVisitDoStatementRule)
                        .VisitDoStatement(this.Model, visitInfo, node, this.Result),
                () => base.VisitDoStatement(node));

        public override void VisitElementAccessExpression(ElementAccessExpressionSyntax node) =>
            this.CommonVisit(
                typeof(IVisitElementAccessExpressionRule),
                node,
                (rule, visitInfo) => (rule as IVisitElementAccessExpressionRule)
                        .VisitElementAccessExpression(this.Model, visitInfo, node, this.Result),
                () => base.VisitElementAccessExpression(node));

        public override void VisitElementBindingExpression(ElementBindingExpressionSyntax node) =>
            this.CommonVisit(
                typeof(IVisitElementBindingExpressionRule),
                node,
                (rule, visitInfo) => (rule as IVisitElementBindingExpressionRule)
                        .VisitElementBindingExpression(this.Model, visitInfo, node, this.Result),
                () => base.VisitElementBindingExpression(node));

        public override void VisitElifDirectiveTrivia(ElifDirectiveTriviaSyntax node) =>
            this.CommonVisit(
                typeof(IVisitElifDirectiveTriviaRule),
                node,
                (rule, visitInfo) => (rule as IVisitElifDirectiveTriviaRule)
                        .VisitElifDirectiveTrivia(this.Model, visitInfo, node, this.Result),
                () => base.VisitElifDirectiveTrivia(node));

        public override void VisitElseClause(ElseClauseSyntax node) =>
            this.CommonVisit(
                typeof(IVisitElseClauseRule),
                node,
                (rule, visitInfo) => (rule as IVisitElseClauseRule)
                        .VisitElseClause(this.Model, visitInfo, node, this.Result),
                () => base.VisitElseClause(node));

        public override void VisitElseDirectiveTrivia(ElseDirectiveTriviaSyntax node) =>
            this.CommonVisit(
                typeof(IVisitElseDirectiveTriviaRule),
                node,
                (rule, visitInfo) => (rule as IVisitElseDirectiveTriviaRule)
                        .VisitElseDirectiveTrivia(this.Model, visitInfo, node, this.Result),
                () => base.VisitElseDirectiveTrivia(node));

        public override void VisitEmptyStatement(EmptyStatementSyntax node) =>
            this.CommonVisit(
                typeof(IVisitEmptyStatementRule),
                node,
                (rule, visitInfo) => (rule as IVisitEmptyStatementRule)
                        .VisitEmptyStatement(this.Model, visitInfo, node, this.Result),
                () => base.VisitEmptyStatement(node));
        #endregion
    }
}
