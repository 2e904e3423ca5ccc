/*
 * Routes each node of a C# syntax tree to analysis rules as the Roslyn CSharpSyntaxWalker reaches
 * it. Each Visit override hands CommonVisit the rule interface for its node kind, the node, a
 * callback that casts a rule to that interface and calls its matching method with Model,
 * visitInfo, the node and Result, and a fallback that runs the walker's own handling of the node.
 * The private Base wrappers are those fallbacks. They call the CSharpSyntaxWalker implementation
 * directly, which descends into child nodes, and each child then comes back through the overrides
 * of this class. Whether and in what order the two callbacks run is up to CommonVisit.
 */
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    public partial class CSharpRulesWalker : CSharpSyntaxWalker
    {
        /// <summary>
        /// Handles #warning directives, which Roslyn represents as structured trivia rather than as
        /// ordinary nodes. CSharpSyntaxWalker skips trivia unless the walker was built with a depth
        /// that includes structured trivia, so this override is reached only in that case.
        /// </summary>
        public override void VisitWarningDirectiveTrivia(WarningDirectiveTriviaSyntax node)
        {
            // The interface type tells CommonVisit which rules apply. The lambda's as-cast yields
            // null for a rule lacking IVisitWarningDirectiveTriviaRule, so every rule handed to it
            // must implement that interface; the same holds for each override below.
            CommonVisit(
                typeof(IVisitWarningDirectiveTriviaRule),
                node,
                (rule, visitInfo) => (rule as IVisitWarningDirectiveTriviaRule)
                    .VisitWarningDirectiveTrivia(Model, visitInfo, node, Result),
                () => BaseVisitWarningDirectiveTrivia(node));
        }

        /// <summary>
        /// Receives the where clause of a query expression, as in from x in xs where x &gt; 0. A
        /// generic constraint clause is modelled by TypeParameterConstraintClauseSyntax instead and
        /// does not arrive here.
        /// </summary>
        public override void VisitWhereClause(WhereClauseSyntax node)
        {
            // The base call is passed as a lambda rather than run here, so CommonVisit decides
            // when the children of the clause are walked.
            CommonVisit(
                typeof(IVisitWhereClauseRule),
                node,
                (rule, visitInfo) => (rule as IVisitWhereClauseRule)
                    .VisitWhereClause(Model, visitInfo, node, Result),
                () => BaseVisitWhereClause(node));
        }

        /// <summary>
        /// The base walk visits the condition and then the body, so statements nested in the loop
        /// reach their own overrides through that fallback.
        /// </summary>
        public override void VisitWhileStatement(WhileStatementSyntax node)
        {
            CommonVisit(
                typeof(IVisitWhileStatementRule),
                node,
                (rule, visitInfo) => (rule as IVisitWhileStatementRule)
                    .VisitWhileStatement(Model, visitInfo, node, Result),
                () => BaseVisitWhileStatement(node));
        }

        /// <summary>
        /// Every XML node from here on occurs only inside documentation comments, so, like
        /// directive trivia, these overrides run only when structured trivia is walked.
        /// </summary>
        public override void VisitXmlCDataSection(XmlCDataSectionSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlCDataSectionRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlCDataSectionRule)
                    .VisitXmlCDataSection(Model, visitInfo, node, Result),
                () => BaseVisitXmlCDataSection(node));
        }

        public override void VisitXmlComment(XmlCommentSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlCommentRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlCommentRule)
                    .VisitXmlComment(Model, visitInfo, node, Result),
                () => BaseVisitXmlComment(node));
        }

        /// <summary>
        /// A cref attribute holds a CrefSyntax, so the base walk descends into cref nodes such as
        /// the cref parameter lists whose wrappers appear below.
        /// </summary>
        public override void VisitXmlCrefAttribute(XmlCrefAttributeSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlCrefAttributeRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlCrefAttributeRule)
                    .VisitXmlCrefAttribute(Model, visitInfo, node, Result),
                () => BaseVisitXmlCrefAttribute(node));
        }

        /// <summary>
        /// Covers an element with separate start and end tags. The base walk visits the start tag,
        /// the content and the end tag, so one element also leads to the two tag overrides that
        /// follow.
        /// </summary>
        public override void VisitXmlElement(XmlElementSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlElementRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlElementRule)
                    .VisitXmlElement(Model, visitInfo, node, Result),
                () => BaseVisitXmlElement(node));
        }

        public override void VisitXmlElementEndTag(XmlElementEndTagSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlElementEndTagRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlElementEndTagRule)
                    .VisitXmlElementEndTag(Model, visitInfo, node, Result),
                () => BaseVisitXmlElementEndTag(node));
        }

        /// <summary>
        /// Attributes of the tag are reached through the base walk from here, and cref, name and
        /// text attributes each have their own override.
        /// </summary>
        public override void VisitXmlElementStartTag(XmlElementStartTagSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlElementStartTagRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlElementStartTagRule)
                    .VisitXmlElementStartTag(Model, visitInfo, node, Result),
                () => BaseVisitXmlElementStartTag(node));
        }

        /// <summary>
        /// Covers self-closing tags such as &lt;see cref="X"/&gt;. They have no start and end tag
        /// pair, so rules written for start tags never see them.
        /// </summary>
        public override void VisitXmlEmptyElement(XmlEmptyElementSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlEmptyElementRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlEmptyElementRule)
                    .VisitXmlEmptyElement(Model, visitInfo, node, Result),
                () => BaseVisitXmlEmptyElement(node));
        }

        /// <summary>
        /// Names appear in start, end and empty tags and in attributes. A single element with one
        /// attribute can therefore trigger this override three times: once for its start tag, once
        /// for its end tag and once for the attribute.
        /// </summary>
        public override void VisitXmlName(XmlNameSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlNameRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlNameRule)
                    .VisitXmlName(Model, visitInfo, node, Result),
                () => BaseVisitXmlName(node));
        }

        /// <summary>
        /// Used for name="..." attributes, as on param and typeparam elements, whose value is an
        /// identifier name rather than free text.
        /// </summary>
        public override void VisitXmlNameAttribute(XmlNameAttributeSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlNameAttributeRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlNameAttributeRule)
                    .VisitXmlNameAttribute(Model, visitInfo, node, Result),
                () => BaseVisitXmlNameAttribute(node));
        }

        /// <summary>
        /// Handles the prefix of a qualified XML name, the a in a:b.
        /// </summary>
        public override void VisitXmlPrefix(XmlPrefixSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlPrefixRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlPrefixRule)
                    .VisitXmlPrefix(Model, visitInfo, node, Result),
                () => BaseVisitXmlPrefix(node));
        }

        public override void VisitXmlProcessingInstruction(XmlProcessingInstructionSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlProcessingInstructionRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlProcessingInstructionRule)
                    .VisitXmlProcessingInstruction(Model, visitInfo, node, Result),
                () => BaseVisitXmlProcessingInstruction(node));
        }

        /// <summary>
        /// The node holds only text tokens and no child nodes, so the base walk has no further
        /// nodes to dispatch beneath it.
        /// </summary>
        public override void VisitXmlText(XmlTextSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlTextRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlTextRule)
                    .VisitXmlText(Model, visitInfo, node, Result),
                () => BaseVisitXmlText(node));
        }

        public override void VisitXmlTextAttribute(XmlTextAttributeSyntax node)
        {
            CommonVisit(
                typeof(IVisitXmlTextAttributeRule),
                node,
                (rule, visitInfo) => (rule as IVisitXmlTextAttributeRule)
                    .VisitXmlTextAttribute(Model, visitInfo, node, Result),
                () => BaseVisitXmlTextAttribute(node));
        }

        /// <summary>
        /// Covers both yield return and yield break, which share this node type and differ only by
        /// syntax kind.
        /// </summary>
        public override void VisitYieldStatement(YieldStatementSyntax node)
        {
            CommonVisit(
                typeof(IVisitYieldStatementRule),
                node,
                (rule, visitInfo) => (rule as IVisitYieldStatementRule)
                    .VisitYieldStatement(Model, visitInfo, node, Result),
                () => BaseVisitYieldStatement(node));
        }

        /// <summary>
        /// In CSharpSyntaxWalker, DefaultVisit walks each child of the node. Writing
        /// base.DefaultVisit reaches the library's handling regardless of any DefaultVisit override
        /// in this class.
        /// </summary>
        private void BaseDefaultVisit(Microsoft.CodeAnalysis.SyntaxNode node)
        {
            base.DefaultVisit(node);
        }

        /// <summary>
        /// base.Visit dispatches the node through Accept to the Visit method for its kind, and here
        /// that method is the matching override of this class. A fallback calling this wrapper
        /// therefore re-enters rule dispatch rather than bypassing it.
        /// </summary>
        private void BaseVisit(Microsoft.CodeAnalysis.SyntaxNode node)
        {
            base.Visit(node);
        }

        /// <summary>
        /// Each Base wrapper gives an override's fallback lambda a way to reach the base
        /// implementation. Calling VisitAccessorDeclaration by name would re-enter the override
        /// itself and recurse without end.
        /// </summary>
        private void BaseVisitAccessorDeclaration(AccessorDeclarationSyntax node)
        {
            base.VisitAccessorDeclaration(node);
        }

        /// <summary>
        /// The base walk visits each accessor in the list in turn, and each one comes back through
        /// VisitAccessorDeclaration.
        /// </summary>
        private void BaseVisitAccessorList(AccessorListSyntax node)
        {
            base.VisitAccessorList(node);
        }

        private void BaseVisitAliasQualifiedName(AliasQualifiedNameSyntax node)
        {
            base.VisitAliasQualifiedName(node);
        }

        private void BaseVisitAnonymousMethodExpression(AnonymousMethodExpressionSyntax node)
        {
            base.VisitAnonymousMethodExpression(node);
        }

        private void BaseVisitAnonymousObjectCreationExpression(AnonymousObjectCreationExpressionSyntax node)
        {
            base.VisitAnonymousObjectCreationExpression(node);
        }

        private void BaseVisitAnonymousObjectMemberDeclarator(AnonymousObjectMemberDeclaratorSyntax node)
        {
            base.VisitAnonymousObjectMemberDeclarator(node);
        }

        private void BaseVisitArgument(ArgumentSyntax node)
        {
            base.VisitArgument(node);
        }

        private void BaseVisitArgumentList(ArgumentListSyntax node)
        {
            base.VisitArgumentList(node);
        }

        /// <summary>
        /// The base walk covers the array type, including its rank specifiers, and any initializer,
        /// so the rank and type wrappers below are reached from here.
        /// </summary>
        private void BaseVisitArrayCreationExpression(ArrayCreationExpressionSyntax node)
        {
            base.VisitArrayCreationExpression(node);
        }

        private void BaseVisitArrayRankSpecifier(ArrayRankSpecifierSyntax node)
        {
            base.VisitArrayRankSpecifier(node);
        }

        private void BaseVisitArrayType(ArrayTypeSyntax node)
        {
            base.VisitArrayType(node);
        }

        private void BaseVisitArrowExpressionClause(ArrowExpressionClauseSyntax node)
        {
            base.VisitArrowExpressionClause(node);
        }

        /// <summary>
        /// Compound assignments such as += and ??= use this same node type, so the base walk over
        /// the left and right sides applies to them too.
        /// </summary>
        private void BaseVisitAssignmentExpression(AssignmentExpressionSyntax node)
        {
            base.VisitAssignmentExpression(node);
        }

        private void BaseVisitAttribute(AttributeSyntax node)
        {
            base.VisitAttribute(node);
        }

        private void BaseVisitAttributeArgument(AttributeArgumentSyntax node)
        {
            base.VisitAttributeArgument(node);
        }

        private void BaseVisitAttributeArgumentList(AttributeArgumentListSyntax node)
        {
            base.VisitAttributeArgumentList(node);
        }

        private void BaseVisitAttributeList(AttributeListSyntax node)
        {
            base.VisitAttributeList(node);
        }

        private void BaseVisitAttributeTargetSpecifier(AttributeTargetSpecifierSyntax node)
        {
            base.VisitAttributeTargetSpecifier(node);
        }

        private void BaseVisitAwaitExpression(AwaitExpressionSyntax node)
        {
            base.VisitAwaitExpression(node);
        }

        /// <summary>
        /// Malformed directives parse to this node rather than being dropped, so they still pass
        /// through the walk.
        /// </summary>
        private void BaseVisitBadDirectiveTrivia(BadDirectiveTriviaSyntax node)
        {
            base.VisitBadDirectiveTrivia(node);
        }

        private void BaseVisitBaseExpression(BaseExpressionSyntax node)
        {
            base.VisitBaseExpression(node);
        }

        private void BaseVisitBaseList(BaseListSyntax node)
        {
            base.VisitBaseList(node);
        }

        /// <summary>
        /// A chain such as a + b + c nests as left-deep binary nodes, (a + b) + c, so the base walk
        /// recurses once per operator: two calls for this example.
        /// </summary>
        private void BaseVisitBinaryExpression(BinaryExpressionSyntax node)
        {
            base.VisitBinaryExpression(node);
        }

        /// <summary>
        /// The base walk visits each statement of the block in order, which gives the rules the
        /// statements in source order.
        /// </summary>
        private void BaseVisitBlock(BlockSyntax node)
        {
            base.VisitBlock(node);
        }

        private void BaseVisitBracketedArgumentList(BracketedArgumentListSyntax node)
        {
            base.VisitBracketedArgumentList(node);
        }

        private void BaseVisitBracketedParameterList(BracketedParameterListSyntax node)
        {
            base.VisitBracketedParameterList(node);
        }

        private void BaseVisitBreakStatement(BreakStatementSyntax node)
        {
            base.VisitBreakStatement(node);
        }

        private void BaseVisitCaseSwitchLabel(CaseSwitchLabelSyntax node)
        {
            base.VisitCaseSwitchLabel(node);
        }

        private void BaseVisitCastExpression(CastExpressionSyntax node)
        {
            base.VisitCastExpression(node);
        }

        private void BaseVisitCatchClause(CatchClauseSyntax node)
        {
            base.VisitCatchClause(node);
        }

        private void BaseVisitCatchDeclaration(CatchDeclarationSyntax node)
        {
            base.VisitCatchDeclaration(node);
        }

        private void BaseVisitCatchFilterClause(CatchFilterClauseSyntax node)
        {
            base.VisitCatchFilterClause(node);
        }

        private void BaseVisitCheckedExpression(CheckedExpressionSyntax node)
        {
            base.VisitCheckedExpression(node);
        }

        private void BaseVisitCheckedStatement(CheckedStatementSyntax node)
        {
            base.VisitCheckedStatement(node);
        }

        /// <summary>
        /// The base walk visits attribute lists, the base list, constraint clauses and members, so
        /// a nested class comes back through VisitClassDeclaration with its outer class already
        /// dispatched.
        /// </summary>
        private void BaseVisitClassDeclaration(ClassDeclarationSyntax node)
        {
            base.VisitClassDeclaration(node);
        }

        private void BaseVisitClassOrStructConstraint(ClassOrStructConstraintSyntax node)
        {
            base.VisitClassOrStructConstraint(node);
        }

        /// <summary>
        /// Root of each tree. Its base walk is what carries the visit into extern aliases, usings,
        /// attributes and members, so if this fallback does not run, nothing else in the file is
        /// visited.
        /// </summary>
        private void BaseVisitCompilationUnit(CompilationUnitSyntax node)
        {
            base.VisitCompilationUnit(node);
        }

        /// <summary>
        /// For a?.b the base walk visits the expression a and then the WhenNotNull part, whose
        /// member binding has no receiver of its own.
        /// </summary>
        private void BaseVisitConditionalAccessExpression(ConditionalAccessExpressionSyntax node)
        {
            base.VisitConditionalAccessExpression(node);
        }

        private void BaseVisitConditionalExpression(ConditionalExpressionSyntax node)
        {
            base.VisitConditionalExpression(node);
        }

        private void BaseVisitConstructorConstraint(ConstructorConstraintSyntax node)
        {
            base.VisitConstructorConstraint(node);
        }

        private void BaseVisitConstructorDeclaration(ConstructorDeclarationSyntax node)
        {
            base.VisitConstructorDeclaration(node);
        }

        private void BaseVisitConstructorInitializer(ConstructorInitializerSyntax node)
        {
            base.VisitConstructorInitializer(node);
        }

        private void BaseVisitContinueStatement(ContinueStatementSyntax node)
        {
            base.VisitContinueStatement(node);
        }

        private void BaseVisitConversionOperatorDeclaration(ConversionOperatorDeclarationSyntax node)
        {
            base.VisitConversionOperatorDeclaration(node);
        }

        private void BaseVisitConversionOperatorMemberCref(ConversionOperatorMemberCrefSyntax node)
        {
            base.VisitConversionOperatorMemberCref(node);
        }

        private void BaseVisitCrefBracketedParameterList(CrefBracketedParameterListSyntax node)
        {
            base.VisitCrefBracketedParameterList(node);
        }

        private void BaseVisitCrefParameter(CrefParameterSyntax node)
        {
            base.VisitCrefParameter(node);
        }

        private void BaseVisitCrefParameterList(CrefParameterListSyntax node)
        {
            base.VisitCrefParameterList(node);
        }

        private void BaseVisitDefaultExpression(DefaultExpressionSyntax node)
        {
            base.VisitDefaultExpression(node);
        }

        private void BaseVisitDefaultSwitchLabel(DefaultSwitchLabelSyntax node)
        {
            base.VisitDefaultSwitchLabel(node);
        }

        private void BaseVisitDefineDirectiveTrivia(DefineDirectiveTriviaSyntax node)
        {
            base.VisitDefineDirectiveTrivia(node);
        }

        private void BaseVisitDelegateDeclaration(DelegateDeclarationSyntax node)
        {
            base.VisitDelegateDeclaration(node);
        }

        private void BaseVisitDestructorDeclaration(DestructorDeclarationSyntax node)
        {
            base.VisitDestructorDeclaration(node);
        }

        /// <summary>
        /// Parent of all the XML nodes handled above; the base walk from this node is how they are
        /// reached.
        /// </summary>
        private void BaseVisitDocumentationCommentTrivia(DocumentationCommentTriviaSyntax node)
        {
            base.VisitDocumentationCommentTrivia(node);
        }

        private void BaseVisitDoStatement(DoStatementSyntax node)
        {
            base.VisitDoStatement(node);
        }

        /// <summary>
        /// The base walk visits the accessed expression and then the bracketed argument list, which
        /// goes through BaseVisitBracketedArgumentList.
        /// </summary>
        private void BaseVisitElementAccessExpression(ElementAccessExpressionSyntax node)
        {
            base.VisitElementAccessExpression(node);
        }

        private void BaseVisitElementBindingExpression(ElementBindingExpressionSyntax node)
        {
            base.VisitElementBindingExpression(node);
        }

        private void BaseVisitElifDirectiveTrivia(ElifDirectiveTriviaSyntax node)
        {
            base.VisitElifDirectiveTrivia(node);
        }

        private void BaseVisitElseClause(ElseClauseSyntax node)
        {
            base.VisitElseClause(node);
        }

        private void BaseVisitElseDirectiveTrivia(ElseDirectiveTriviaSyntax node)
        {
            base.VisitElseDirectiveTrivia(node);
        }

        private void BaseVisitEmptyStatement(EmptyStatementSyntax node)
        {
            base.VisitEmptyStatement(node);
        }

        private void BaseVisitEndIfDirectiveTrivia(EndIfDirectiveTriviaSyntax node)
        {
            base.VisitEndIfDirectiveTrivia(node);
        }

        private void BaseVisitEndRegionDirectiveTrivia(EndRegionDirectiveTriviaSyntax node)
        {
            base.VisitEndRegionDirectiveTrivia(node);
        }

        private void BaseVisitEnumDeclaration(EnumDeclarationSyntax node)
        {
            base.VisitEnumDeclaration(node);
        }

        private void BaseVisitEnumMemberDeclaration(EnumMemberDeclarationSyntax node)
        {
            base.VisitEnumMemberDeclaration(node);
        }

        private void BaseVisitEqualsValueClause(EqualsValueClauseSyntax node)
        {
            base.VisitEqualsValueClause(node);
        }

        private void BaseVisitErrorDirectiveTrivia(ErrorDirectiveTriviaSyntax node)
        {
            base.VisitErrorDirectiveTrivia(node);
        }

        private void BaseVisitEventDeclaration(EventDeclarationSyntax node)
        {
            base.VisitEventDeclaration(node);
        }

        private void BaseVisitEventFieldDeclaration(EventFieldDeclarationSyntax node)
        {
            base.VisitEventFieldDeclaration(node);
        }

        private void BaseVisitExplicitInterfaceSpecifier(ExplicitInterfaceSpecifierSyntax node)
        {
            base.VisitExplicitInterfaceSpecifier(node);
        }

        private void BaseVisitExpressionStatement(ExpressionStatementSyntax node)
        {
            base.VisitExpressionStatement(node);
        }

        private void BaseVisitExternAliasDirective(ExternAliasDirectiveSyntax node)
        {
            base.VisitExternAliasDirective(node);
        }

        private void BaseVisitFieldDeclaration(FieldDeclarationSyntax node)
        {
            base.VisitFieldDeclaration(node);
        }

        private void BaseVisitFinallyClause(FinallyClauseSyntax node)
        {
            base.VisitFinallyClause(node);
        }

        private void BaseVisitFixedStatement(FixedStatementSyntax node)
        {
            base.VisitFixedStatement(node);
        }

        /// <summary>
        /// The base walk visits the declared type, the collection expression and then the body. A
        /// deconstructing loop such as foreach (var (a, b) in xs) is a
        /// ForEachVariableStatementSyntax and does not come through here.
        /// </summary>
        private void BaseVisitForEachStatement(ForEachStatementSyntax node)
        {
            base.VisitForEachStatement(node);
        }
    }
}
