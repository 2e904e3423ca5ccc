using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Rules.Base;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    /// <summary>
    /// The two alphabetical runs the other parts leave out: from VisitEndIfDirectiveTrivia to
    /// VisitInterpolation, and from VisitPrefixUnaryExpression to VisitVariableDeclarator. Each
    /// override runs the rules registered for its node kind, then continues into the base walker
    /// (through the BaseVisit* helper where the node kind has one), which visits the children.
    /// </summary>
    public partial class CSharpRulesWalker : CSharpSyntaxWalker
    {
        public override void VisitEndIfDirectiveTrivia(EndIfDirectiveTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitEndIfDirectiveTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitEndIfDirectiveTriviaRule).VisitEndIfDirectiveTrivia(Model, visitInfo, node, Result),
                () => BaseVisitEndIfDirectiveTrivia(node));
        }

        public override void VisitEndRegionDirectiveTrivia(EndRegionDirectiveTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitEndRegionDirectiveTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitEndRegionDirectiveTriviaRule).VisitEndRegionDirectiveTrivia(Model, visitInfo, node, Result),
                () => BaseVisitEndRegionDirectiveTrivia(node));
        }

        public override void VisitEnumDeclaration(EnumDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitEnumDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitEnumDeclarationRule).VisitEnumDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitEnumDeclaration(node));
        }

        public override void VisitEnumMemberDeclaration(EnumMemberDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitEnumMemberDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitEnumMemberDeclarationRule).VisitEnumMemberDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitEnumMemberDeclaration(node));
        }

        public override void VisitEqualsValueClause(EqualsValueClauseSyntax node)
        {
            CommonVisit(typeof(IVisitEqualsValueClauseRule), node,
                (rule, visitInfo) => (rule as IVisitEqualsValueClauseRule).VisitEqualsValueClause(Model, visitInfo, node, Result),
                () => BaseVisitEqualsValueClause(node));
        }

        public override void VisitErrorDirectiveTrivia(ErrorDirectiveTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitErrorDirectiveTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitErrorDirectiveTriviaRule).VisitErrorDirectiveTrivia(Model, visitInfo, node, Result),
                () => BaseVisitErrorDirectiveTrivia(node));
        }

        public override void VisitEventDeclaration(EventDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitEventDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitEventDeclarationRule).VisitEventDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitEventDeclaration(node));
        }

        public override void VisitEventFieldDeclaration(EventFieldDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitEventFieldDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitEventFieldDeclarationRule).VisitEventFieldDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitEventFieldDeclaration(node));
        }

        public override void VisitExplicitInterfaceSpecifier(ExplicitInterfaceSpecifierSyntax node)
        {
            CommonVisit(typeof(IVisitExplicitInterfaceSpecifierRule), node,
                (rule, visitInfo) => (rule as IVisitExplicitInterfaceSpecifierRule).VisitExplicitInterfaceSpecifier(Model, visitInfo, node, Result),
                () => BaseVisitExplicitInterfaceSpecifier(node));
        }

        public override void VisitExpressionColon(ExpressionColonSyntax node)
        {
            CommonVisit(typeof(IVisitExpressionColonRule), node,
                (rule, visitInfo) => (rule as IVisitExpressionColonRule).VisitExpressionColon(Model, visitInfo, node, Result),
                () => base.VisitExpressionColon(node));
        }

        public override void VisitExpressionElement(ExpressionElementSyntax node)
        {
            CommonVisit(typeof(IVisitExpressionElementRule), node,
                (rule, visitInfo) => (rule as IVisitExpressionElementRule).VisitExpressionElement(Model, visitInfo, node, Result),
                () => base.VisitExpressionElement(node));
        }

        public override void VisitExpressionStatement(ExpressionStatementSyntax node)
        {
            CommonVisit(typeof(IVisitExpressionStatementRule), node,
                (rule, visitInfo) => (rule as IVisitExpressionStatementRule).VisitExpressionStatement(Model, visitInfo, node, Result),
                () => BaseVisitExpressionStatement(node));
        }

        public override void VisitExtensionBlockDeclaration(ExtensionBlockDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitExtensionBlockDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitExtensionBlockDeclarationRule).VisitExtensionBlockDeclaration(Model, visitInfo, node, Result),
                () => base.VisitExtensionBlockDeclaration(node));
        }

        public override void VisitExtensionMemberCref(ExtensionMemberCrefSyntax node)
        {
            CommonVisit(typeof(IVisitExtensionMemberCrefRule), node,
                (rule, visitInfo) => (rule as IVisitExtensionMemberCrefRule).VisitExtensionMemberCref(Model, visitInfo, node, Result),
                () => base.VisitExtensionMemberCref(node));
        }

        public override void VisitExternAliasDirective(ExternAliasDirectiveSyntax node)
        {
            CommonVisit(typeof(IVisitExternAliasDirectiveRule), node,
                (rule, visitInfo) => (rule as IVisitExternAliasDirectiveRule).VisitExternAliasDirective(Model, visitInfo, node, Result),
                () => BaseVisitExternAliasDirective(node));
        }

        public override void VisitFieldDeclaration(FieldDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitFieldDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitFieldDeclarationRule).VisitFieldDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitFieldDeclaration(node));
        }

        public override void VisitFieldExpression(FieldExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitFieldExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitFieldExpressionRule).VisitFieldExpression(Model, visitInfo, node, Result),
                () => base.VisitFieldExpression(node));
        }

        public override void VisitFileScopedNamespaceDeclaration(FileScopedNamespaceDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitFileScopedNamespaceDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitFileScopedNamespaceDeclarationRule).VisitFileScopedNamespaceDeclaration(Model, visitInfo, node, Result),
                () => base.VisitFileScopedNamespaceDeclaration(node));
        }

        public override void VisitFinallyClause(FinallyClauseSyntax node)
        {
            CommonVisit(typeof(IVisitFinallyClauseRule), node,
                (rule, visitInfo) => (rule as IVisitFinallyClauseRule).VisitFinallyClause(Model, visitInfo, node, Result),
                () => BaseVisitFinallyClause(node));
        }

        public override void VisitFixedStatement(FixedStatementSyntax node)
        {
            CommonVisit(typeof(IVisitFixedStatementRule), node,
                (rule, visitInfo) => (rule as IVisitFixedStatementRule).VisitFixedStatement(Model, visitInfo, node, Result),
                () => BaseVisitFixedStatement(node));
        }

        public override void VisitForEachStatement(ForEachStatementSyntax node)
        {
            CommonVisit(typeof(IVisitForEachStatementRule), node,
                (rule, visitInfo) => (rule as IVisitForEachStatementRule).VisitForEachStatement(Model, visitInfo, node, Result),
                () => BaseVisitForEachStatement(node));
        }

        public override void VisitForEachVariableStatement(ForEachVariableStatementSyntax node)
        {
            CommonVisit(typeof(IVisitForEachVariableStatementRule), node,
                (rule, visitInfo) => (rule as IVisitForEachVariableStatementRule).VisitForEachVariableStatement(Model, visitInfo, node, Result),
                () => base.VisitForEachVariableStatement(node));
        }

        public override void VisitForStatement(ForStatementSyntax node)
        {
            CommonVisit(typeof(IVisitForStatementRule), node,
                (rule, visitInfo) => (rule as IVisitForStatementRule).VisitForStatement(Model, visitInfo, node, Result),
                () => BaseVisitForStatement(node));
        }

        public override void VisitFromClause(FromClauseSyntax node)
        {
            CommonVisit(typeof(IVisitFromClauseRule), node,
                (rule, visitInfo) => (rule as IVisitFromClauseRule).VisitFromClause(Model, visitInfo, node, Result),
                () => BaseVisitFromClause(node));
        }

        public override void VisitFunctionPointerCallingConvention(FunctionPointerCallingConventionSyntax node)
        {
            CommonVisit(typeof(IVisitFunctionPointerCallingConventionRule), node,
                (rule, visitInfo) => (rule as IVisitFunctionPointerCallingConventionRule).VisitFunctionPointerCallingConvention(Model, visitInfo, node, Result),
                () => base.VisitFunctionPointerCallingConvention(node));
        }

        public override void VisitFunctionPointerParameter(FunctionPointerParameterSyntax node)
        {
            CommonVisit(typeof(IVisitFunctionPointerParameterRule), node,
                (rule, visitInfo) => (rule as IVisitFunctionPointerParameterRule).VisitFunctionPointerParameter(Model, visitInfo, node, Result),
                () => base.VisitFunctionPointerParameter(node));
        }

        public override void VisitFunctionPointerParameterList(FunctionPointerParameterListSyntax node)
        {
            CommonVisit(typeof(IVisitFunctionPointerParameterListRule), node,
                (rule, visitInfo) => (rule as IVisitFunctionPointerParameterListRule).VisitFunctionPointerParameterList(Model, visitInfo, node, Result),
                () => base.VisitFunctionPointerParameterList(node));
        }

        public override void VisitFunctionPointerType(FunctionPointerTypeSyntax node)
        {
            CommonVisit(typeof(IVisitFunctionPointerTypeRule), node,
                (rule, visitInfo) => (rule as IVisitFunctionPointerTypeRule).VisitFunctionPointerType(Model, visitInfo, node, Result),
                () => base.VisitFunctionPointerType(node));
        }

        public override void VisitFunctionPointerUnmanagedCallingConvention(FunctionPointerUnmanagedCallingConventionSyntax node)
        {
            CommonVisit(typeof(IVisitFunctionPointerUnmanagedCallingConventionRule), node,
                (rule, visitInfo) => (rule as IVisitFunctionPointerUnmanagedCallingConventionRule).VisitFunctionPointerUnmanagedCallingConvention(Model, visitInfo, node, Result),
                () => base.VisitFunctionPointerUnmanagedCallingConvention(node));
        }

        public override void VisitFunctionPointerUnmanagedCallingConventionList(FunctionPointerUnmanagedCallingConventionListSyntax node)
        {
            CommonVisit(typeof(IVisitFunctionPointerUnmanagedCallingConventionListRule), node,
                (rule, visitInfo) => (rule as IVisitFunctionPointerUnmanagedCallingConventionListRule).VisitFunctionPointerUnmanagedCallingConventionList(Model, visitInfo, node, Result),
                () => base.VisitFunctionPointerUnmanagedCallingConventionList(node));
        }

        public override void VisitGenericName(GenericNameSyntax node)
        {
            CommonVisit(typeof(IVisitGenericNameRule), node,
                (rule, visitInfo) => (rule as IVisitGenericNameRule).VisitGenericName(Model, visitInfo, node, Result),
                () => BaseVisitGenericName(node));
        }

        public override void VisitGlobalStatement(GlobalStatementSyntax node)
        {
            CommonVisit(typeof(IVisitGlobalStatementRule), node,
                (rule, visitInfo) => (rule as IVisitGlobalStatementRule).VisitGlobalStatement(Model, visitInfo, node, Result),
                () => BaseVisitGlobalStatement(node));
        }

        public override void VisitGotoStatement(GotoStatementSyntax node)
        {
            CommonVisit(typeof(IVisitGotoStatementRule), node,
                (rule, visitInfo) => (rule as IVisitGotoStatementRule).VisitGotoStatement(Model, visitInfo, node, Result),
                () => BaseVisitGotoStatement(node));
        }

        public override void VisitGroupClause(GroupClauseSyntax node)
        {
            CommonVisit(typeof(IVisitGroupClauseRule), node,
                (rule, visitInfo) => (rule as IVisitGroupClauseRule).VisitGroupClause(Model, visitInfo, node, Result),
                () => BaseVisitGroupClause(node));
        }

        public override void VisitIdentifierName(IdentifierNameSyntax node)
        {
            CommonVisit(typeof(IVisitIdentifierNameRule), node,
                (rule, visitInfo) => (rule as IVisitIdentifierNameRule).VisitIdentifierName(Model, visitInfo, node, Result),
                () => BaseVisitIdentifierName(node));
        }

        public override void VisitIfDirectiveTrivia(IfDirectiveTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitIfDirectiveTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitIfDirectiveTriviaRule).VisitIfDirectiveTrivia(Model, visitInfo, node, Result),
                () => BaseVisitIfDirectiveTrivia(node));
        }

        public override void VisitIfStatement(IfStatementSyntax node)
        {
            CommonVisit(typeof(IVisitIfStatementRule), node,
                (rule, visitInfo) => (rule as IVisitIfStatementRule).VisitIfStatement(Model, visitInfo, node, Result),
                () => BaseVisitIfStatement(node));
        }

        public override void VisitIgnoredDirectiveTrivia(IgnoredDirectiveTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitIgnoredDirectiveTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitIgnoredDirectiveTriviaRule).VisitIgnoredDirectiveTrivia(Model, visitInfo, node, Result),
                () => base.VisitIgnoredDirectiveTrivia(node));
        }

        public override void VisitImplicitArrayCreationExpression(ImplicitArrayCreationExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitImplicitArrayCreationExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitImplicitArrayCreationExpressionRule).VisitImplicitArrayCreationExpression(Model, visitInfo, node, Result),
                () => BaseVisitImplicitArrayCreationExpression(node));
        }

        public override void VisitImplicitElementAccess(ImplicitElementAccessSyntax node)
        {
            CommonVisit(typeof(IVisitImplicitElementAccessRule), node,
                (rule, visitInfo) => (rule as IVisitImplicitElementAccessRule).VisitImplicitElementAccess(Model, visitInfo, node, Result),
                () => BaseVisitImplicitElementAccess(node));
        }

        public override void VisitImplicitObjectCreationExpression(ImplicitObjectCreationExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitImplicitObjectCreationExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitImplicitObjectCreationExpressionRule).VisitImplicitObjectCreationExpression(Model, visitInfo, node, Result),
                () => base.VisitImplicitObjectCreationExpression(node));
        }

        public override void VisitImplicitStackAllocArrayCreationExpression(ImplicitStackAllocArrayCreationExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitImplicitStackAllocArrayCreationExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitImplicitStackAllocArrayCreationExpressionRule).VisitImplicitStackAllocArrayCreationExpression(Model, visitInfo, node, Result),
                () => base.VisitImplicitStackAllocArrayCreationExpression(node));
        }

        public override void VisitIncompleteMember(IncompleteMemberSyntax node)
        {
            CommonVisit(typeof(IVisitIncompleteMemberRule), node,
                (rule, visitInfo) => (rule as IVisitIncompleteMemberRule).VisitIncompleteMember(Model, visitInfo, node, Result),
                () => BaseVisitIncompleteMember(node));
        }

        public override void VisitIndexerDeclaration(IndexerDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitIndexerDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitIndexerDeclarationRule).VisitIndexerDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitIndexerDeclaration(node));
        }

        public override void VisitIndexerMemberCref(IndexerMemberCrefSyntax node)
        {
            CommonVisit(typeof(IVisitIndexerMemberCrefRule), node,
                (rule, visitInfo) => (rule as IVisitIndexerMemberCrefRule).VisitIndexerMemberCref(Model, visitInfo, node, Result),
                () => BaseVisitIndexerMemberCref(node));
        }

        public override void VisitInitializerExpression(InitializerExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitInitializerExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitInitializerExpressionRule).VisitInitializerExpression(Model, visitInfo, node, Result),
                () => BaseVisitInitializerExpression(node));
        }

        public override void VisitInterfaceDeclaration(InterfaceDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitInterfaceDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitInterfaceDeclarationRule).VisitInterfaceDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitInterfaceDeclaration(node));
        }

        public override void VisitInterpolatedStringExpression(InterpolatedStringExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitInterpolatedStringExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitInterpolatedStringExpressionRule).VisitInterpolatedStringExpression(Model, visitInfo, node, Result),
                () => BaseVisitInterpolatedStringExpression(node));
        }

        public override void VisitInterpolatedStringText(InterpolatedStringTextSyntax node)
        {
            CommonVisit(typeof(IVisitInterpolatedStringTextRule), node,
                (rule, visitInfo) => (rule as IVisitInterpolatedStringTextRule).VisitInterpolatedStringText(Model, visitInfo, node, Result),
                () => BaseVisitInterpolatedStringText(node));
        }

        public override void VisitInterpolation(InterpolationSyntax node)
        {
            CommonVisit(typeof(IVisitInterpolationRule), node,
                (rule, visitInfo) => (rule as IVisitInterpolationRule).VisitInterpolation(Model, visitInfo, node, Result),
                () => BaseVisitInterpolation(node));
        }

        public override void VisitPrefixUnaryExpression(PrefixUnaryExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitPrefixUnaryExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitPrefixUnaryExpressionRule).VisitPrefixUnaryExpression(Model, visitInfo, node, Result),
                () => BaseVisitPrefixUnaryExpression(node));
        }

        public override void VisitPrimaryConstructorBaseType(PrimaryConstructorBaseTypeSyntax node)
        {
            CommonVisit(typeof(IVisitPrimaryConstructorBaseTypeRule), node,
                (rule, visitInfo) => (rule as IVisitPrimaryConstructorBaseTypeRule).VisitPrimaryConstructorBaseType(Model, visitInfo, node, Result),
                () => base.VisitPrimaryConstructorBaseType(node));
        }

        public override void VisitPropertyDeclaration(PropertyDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitPropertyDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitPropertyDeclarationRule).VisitPropertyDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitPropertyDeclaration(node));
        }

        public override void VisitPropertyPatternClause(PropertyPatternClauseSyntax node)
        {
            CommonVisit(typeof(IVisitPropertyPatternClauseRule), node,
                (rule, visitInfo) => (rule as IVisitPropertyPatternClauseRule).VisitPropertyPatternClause(Model, visitInfo, node, Result),
                () => base.VisitPropertyPatternClause(node));
        }

        public override void VisitQualifiedCref(QualifiedCrefSyntax node)
        {
            CommonVisit(typeof(IVisitQualifiedCrefRule), node,
                (rule, visitInfo) => (rule as IVisitQualifiedCrefRule).VisitQualifiedCref(Model, visitInfo, node, Result),
                () => BaseVisitQualifiedCref(node));
        }

        public override void VisitQualifiedName(QualifiedNameSyntax node)
        {
            CommonVisit(typeof(IVisitQualifiedNameRule), node,
                (rule, visitInfo) => (rule as IVisitQualifiedNameRule).VisitQualifiedName(Model, visitInfo, node, Result),
                () => BaseVisitQualifiedName(node));
        }

        public override void VisitQueryBody(QueryBodySyntax node)
        {
            CommonVisit(typeof(IVisitQueryBodyRule), node,
                (rule, visitInfo) => (rule as IVisitQueryBodyRule).VisitQueryBody(Model, visitInfo, node, Result),
                () => BaseVisitQueryBody(node));
        }

        public override void VisitQueryContinuation(QueryContinuationSyntax node)
        {
            CommonVisit(typeof(IVisitQueryContinuationRule), node,
                (rule, visitInfo) => (rule as IVisitQueryContinuationRule).VisitQueryContinuation(Model, visitInfo, node, Result),
                () => BaseVisitQueryContinuation(node));
        }

        public override void VisitQueryExpression(QueryExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitQueryExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitQueryExpressionRule).VisitQueryExpression(Model, visitInfo, node, Result),
                () => BaseVisitQueryExpression(node));
        }

        public override void VisitRangeExpression(RangeExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitRangeExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitRangeExpressionRule).VisitRangeExpression(Model, visitInfo, node, Result),
                () => base.VisitRangeExpression(node));
        }

        public override void VisitRecordDeclaration(RecordDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitRecordDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitRecordDeclarationRule).VisitRecordDeclaration(Model, visitInfo, node, Result),
                () => base.VisitRecordDeclaration(node));
        }

        public override void VisitRecursivePattern(RecursivePatternSyntax node)
        {
            CommonVisit(typeof(IVisitRecursivePatternRule), node,
                (rule, visitInfo) => (rule as IVisitRecursivePatternRule).VisitRecursivePattern(Model, visitInfo, node, Result),
                () => base.VisitRecursivePattern(node));
        }

        public override void VisitRefExpression(RefExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitRefExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitRefExpressionRule).VisitRefExpression(Model, visitInfo, node, Result),
                () => base.VisitRefExpression(node));
        }

        public override void VisitRefStructConstraint(RefStructConstraintSyntax node)
        {
            CommonVisit(typeof(IVisitRefStructConstraintRule), node,
                (rule, visitInfo) => (rule as IVisitRefStructConstraintRule).VisitRefStructConstraint(Model, visitInfo, node, Result),
                () => base.VisitRefStructConstraint(node));
        }

        public override void VisitRefType(RefTypeSyntax node)
        {
            CommonVisit(typeof(IVisitRefTypeRule), node,
                (rule, visitInfo) => (rule as IVisitRefTypeRule).VisitRefType(Model, visitInfo, node, Result),
                () => base.VisitRefType(node));
        }

        public override void VisitRefTypeExpression(RefTypeExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitRefTypeExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitRefTypeExpressionRule).VisitRefTypeExpression(Model, visitInfo, node, Result),
                () => BaseVisitRefTypeExpression(node));
        }

        public override void VisitRefValueExpression(RefValueExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitRefValueExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitRefValueExpressionRule).VisitRefValueExpression(Model, visitInfo, node, Result),
                () => BaseVisitRefValueExpression(node));
        }

        public override void VisitReferenceDirectiveTrivia(ReferenceDirectiveTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitReferenceDirectiveTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitReferenceDirectiveTriviaRule).VisitReferenceDirectiveTrivia(Model, visitInfo, node, Result),
                () => BaseVisitReferenceDirectiveTrivia(node));
        }

        public override void VisitRegionDirectiveTrivia(RegionDirectiveTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitRegionDirectiveTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitRegionDirectiveTriviaRule).VisitRegionDirectiveTrivia(Model, visitInfo, node, Result),
                () => BaseVisitRegionDirectiveTrivia(node));
        }

        public override void VisitRelationalPattern(RelationalPatternSyntax node)
        {
            CommonVisit(typeof(IVisitRelationalPatternRule), node,
                (rule, visitInfo) => (rule as IVisitRelationalPatternRule).VisitRelationalPattern(Model, visitInfo, node, Result),
                () => base.VisitRelationalPattern(node));
        }

        public override void VisitReturnStatement(ReturnStatementSyntax node)
        {
            CommonVisit(typeof(IVisitReturnStatementRule), node,
                (rule, visitInfo) => (rule as IVisitReturnStatementRule).VisitReturnStatement(Model, visitInfo, node, Result),
                () => BaseVisitReturnStatement(node));
        }

        public override void VisitScopedType(ScopedTypeSyntax node)
        {
            CommonVisit(typeof(IVisitScopedTypeRule), node,
                (rule, visitInfo) => (rule as IVisitScopedTypeRule).VisitScopedType(Model, visitInfo, node, Result),
                () => base.VisitScopedType(node));
        }

        public override void VisitSelectClause(SelectClauseSyntax node)
        {
            CommonVisit(typeof(IVisitSelectClauseRule), node,
                (rule, visitInfo) => (rule as IVisitSelectClauseRule).VisitSelectClause(Model, visitInfo, node, Result),
                () => BaseVisitSelectClause(node));
        }

        public override void VisitShebangDirectiveTrivia(ShebangDirectiveTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitShebangDirectiveTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitShebangDirectiveTriviaRule).VisitShebangDirectiveTrivia(Model, visitInfo, node, Result),
                () => base.VisitShebangDirectiveTrivia(node));
        }

        public override void VisitSimpleBaseType(SimpleBaseTypeSyntax node)
        {
            CommonVisit(typeof(IVisitSimpleBaseTypeRule), node,
                (rule, visitInfo) => (rule as IVisitSimpleBaseTypeRule).VisitSimpleBaseType(Model, visitInfo, node, Result),
                () => BaseVisitSimpleBaseType(node));
        }

        public override void VisitSimpleLambdaExpression(SimpleLambdaExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitSimpleLambdaExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitSimpleLambdaExpressionRule).VisitSimpleLambdaExpression(Model, visitInfo, node, Result),
                () => BaseVisitSimpleLambdaExpression(node));
        }

        public override void VisitSingleVariableDesignation(SingleVariableDesignationSyntax node)
        {
            CommonVisit(typeof(IVisitSingleVariableDesignationRule), node,
                (rule, visitInfo) => (rule as IVisitSingleVariableDesignationRule).VisitSingleVariableDesignation(Model, visitInfo, node, Result),
                () => base.VisitSingleVariableDesignation(node));
        }

        public override void VisitSizeOfExpression(SizeOfExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitSizeOfExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitSizeOfExpressionRule).VisitSizeOfExpression(Model, visitInfo, node, Result),
                () => BaseVisitSizeOfExpression(node));
        }

        public override void VisitSkippedTokensTrivia(SkippedTokensTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitSkippedTokensTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitSkippedTokensTriviaRule).VisitSkippedTokensTrivia(Model, visitInfo, node, Result),
                () => BaseVisitSkippedTokensTrivia(node));
        }

        public override void VisitSlicePattern(SlicePatternSyntax node)
        {
            CommonVisit(typeof(IVisitSlicePatternRule), node,
                (rule, visitInfo) => (rule as IVisitSlicePatternRule).VisitSlicePattern(Model, visitInfo, node, Result),
                () => base.VisitSlicePattern(node));
        }

        public override void VisitSpreadElement(SpreadElementSyntax node)
        {
            CommonVisit(typeof(IVisitSpreadElementRule), node,
                (rule, visitInfo) => (rule as IVisitSpreadElementRule).VisitSpreadElement(Model, visitInfo, node, Result),
                () => base.VisitSpreadElement(node));
        }

        public override void VisitStackAllocArrayCreationExpression(StackAllocArrayCreationExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitStackAllocArrayCreationExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitStackAllocArrayCreationExpressionRule).VisitStackAllocArrayCreationExpression(Model, visitInfo, node, Result),
                () => BaseVisitStackAllocArrayCreationExpression(node));
        }

        public override void VisitStructDeclaration(StructDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitStructDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitStructDeclarationRule).VisitStructDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitStructDeclaration(node));
        }

        public override void VisitSubpattern(SubpatternSyntax node)
        {
            CommonVisit(typeof(IVisitSubpatternRule), node,
                (rule, visitInfo) => (rule as IVisitSubpatternRule).VisitSubpattern(Model, visitInfo, node, Result),
                () => base.VisitSubpattern(node));
        }

        public override void VisitSwitchExpression(SwitchExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitSwitchExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitSwitchExpressionRule).VisitSwitchExpression(Model, visitInfo, node, Result),
                () => base.VisitSwitchExpression(node));
        }

        public override void VisitSwitchExpressionArm(SwitchExpressionArmSyntax node)
        {
            CommonVisit(typeof(IVisitSwitchExpressionArmRule), node,
                (rule, visitInfo) => (rule as IVisitSwitchExpressionArmRule).VisitSwitchExpressionArm(Model, visitInfo, node, Result),
                () => base.VisitSwitchExpressionArm(node));
        }

        public override void VisitSwitchSection(SwitchSectionSyntax node)
        {
            CommonVisit(typeof(IVisitSwitchSectionRule), node,
                (rule, visitInfo) => (rule as IVisitSwitchSectionRule).VisitSwitchSection(Model, visitInfo, node, Result),
                () => BaseVisitSwitchSection(node));
        }

        public override void VisitSwitchStatement(SwitchStatementSyntax node)
        {
            CommonVisit(typeof(IVisitSwitchStatementRule), node,
                (rule, visitInfo) => (rule as IVisitSwitchStatementRule).VisitSwitchStatement(Model, visitInfo, node, Result),
                () => BaseVisitSwitchStatement(node));
        }

        public override void VisitThisExpression(ThisExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitThisExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitThisExpressionRule).VisitThisExpression(Model, visitInfo, node, Result),
                () => BaseVisitThisExpression(node));
        }

        public override void VisitThrowExpression(ThrowExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitThrowExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitThrowExpressionRule).VisitThrowExpression(Model, visitInfo, node, Result),
                () => base.VisitThrowExpression(node));
        }

        public override void VisitThrowStatement(ThrowStatementSyntax node)
        {
            CommonVisit(typeof(IVisitThrowStatementRule), node,
                (rule, visitInfo) => (rule as IVisitThrowStatementRule).VisitThrowStatement(Model, visitInfo, node, Result),
                () => BaseVisitThrowStatement(node));
        }

        public override void VisitTryStatement(TryStatementSyntax node)
        {
            CommonVisit(typeof(IVisitTryStatementRule), node,
                (rule, visitInfo) => (rule as IVisitTryStatementRule).VisitTryStatement(Model, visitInfo, node, Result),
                () => BaseVisitTryStatement(node));
        }

        public override void VisitTupleElement(TupleElementSyntax node)
        {
            CommonVisit(typeof(IVisitTupleElementRule), node,
                (rule, visitInfo) => (rule as IVisitTupleElementRule).VisitTupleElement(Model, visitInfo, node, Result),
                () => base.VisitTupleElement(node));
        }

        public override void VisitTupleExpression(TupleExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitTupleExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitTupleExpressionRule).VisitTupleExpression(Model, visitInfo, node, Result),
                () => base.VisitTupleExpression(node));
        }

        public override void VisitTupleType(TupleTypeSyntax node)
        {
            CommonVisit(typeof(IVisitTupleTypeRule), node,
                (rule, visitInfo) => (rule as IVisitTupleTypeRule).VisitTupleType(Model, visitInfo, node, Result),
                () => base.VisitTupleType(node));
        }

        public override void VisitTypeArgumentList(TypeArgumentListSyntax node)
        {
            CommonVisit(typeof(IVisitTypeArgumentListRule), node,
                (rule, visitInfo) => (rule as IVisitTypeArgumentListRule).VisitTypeArgumentList(Model, visitInfo, node, Result),
                () => BaseVisitTypeArgumentList(node));
        }

        public override void VisitTypeConstraint(TypeConstraintSyntax node)
        {
            CommonVisit(typeof(IVisitTypeConstraintRule), node,
                (rule, visitInfo) => (rule as IVisitTypeConstraintRule).VisitTypeConstraint(Model, visitInfo, node, Result),
                () => BaseVisitTypeConstraint(node));
        }

        public override void VisitTypeCref(TypeCrefSyntax node)
        {
            CommonVisit(typeof(IVisitTypeCrefRule), node,
                (rule, visitInfo) => (rule as IVisitTypeCrefRule).VisitTypeCref(Model, visitInfo, node, Result),
                () => BaseVisitTypeCref(node));
        }

        public override void VisitTypeOfExpression(TypeOfExpressionSyntax node)
        {
            CommonVisit(typeof(IVisitTypeOfExpressionRule), node,
                (rule, visitInfo) => (rule as IVisitTypeOfExpressionRule).VisitTypeOfExpression(Model, visitInfo, node, Result),
                () => BaseVisitTypeOfExpression(node));
        }

        public override void VisitTypeParameter(TypeParameterSyntax node)
        {
            CommonVisit(typeof(IVisitTypeParameterRule), node,
                (rule, visitInfo) => (rule as IVisitTypeParameterRule).VisitTypeParameter(Model, visitInfo, node, Result),
                () => BaseVisitTypeParameter(node));
        }

        public override void VisitTypeParameterConstraintClause(TypeParameterConstraintClauseSyntax node)
        {
            CommonVisit(typeof(IVisitTypeParameterConstraintClauseRule), node,
                (rule, visitInfo) => (rule as IVisitTypeParameterConstraintClauseRule).VisitTypeParameterConstraintClause(Model, visitInfo, node, Result),
                () => BaseVisitTypeParameterConstraintClause(node));
        }

        public override void VisitTypeParameterList(TypeParameterListSyntax node)
        {
            CommonVisit(typeof(IVisitTypeParameterListRule), node,
                (rule, visitInfo) => (rule as IVisitTypeParameterListRule).VisitTypeParameterList(Model, visitInfo, node, Result),
                () => BaseVisitTypeParameterList(node));
        }

        public override void VisitTypePattern(TypePatternSyntax node)
        {
            CommonVisit(typeof(IVisitTypePatternRule), node,
                (rule, visitInfo) => (rule as IVisitTypePatternRule).VisitTypePattern(Model, visitInfo, node, Result),
                () => base.VisitTypePattern(node));
        }

        public override void VisitUnaryPattern(UnaryPatternSyntax node)
        {
            CommonVisit(typeof(IVisitUnaryPatternRule), node,
                (rule, visitInfo) => (rule as IVisitUnaryPatternRule).VisitUnaryPattern(Model, visitInfo, node, Result),
                () => base.VisitUnaryPattern(node));
        }

        public override void VisitUndefDirectiveTrivia(UndefDirectiveTriviaSyntax node)
        {
            CommonVisit(typeof(IVisitUndefDirectiveTriviaRule), node,
                (rule, visitInfo) => (rule as IVisitUndefDirectiveTriviaRule).VisitUndefDirectiveTrivia(Model, visitInfo, node, Result),
                () => BaseVisitUndefDirectiveTrivia(node));
        }

        public override void VisitUnionDeclaration(UnionDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitUnionDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitUnionDeclarationRule).VisitUnionDeclaration(Model, visitInfo, node, Result),
                () => base.VisitUnionDeclaration(node));
        }

        public override void VisitUnsafeStatement(UnsafeStatementSyntax node)
        {
            CommonVisit(typeof(IVisitUnsafeStatementRule), node,
                (rule, visitInfo) => (rule as IVisitUnsafeStatementRule).VisitUnsafeStatement(Model, visitInfo, node, Result),
                () => base.VisitUnsafeStatement(node));
        }

        public override void VisitUsingDirective(UsingDirectiveSyntax node)
        {
            CommonVisit(typeof(IVisitUsingDirectiveRule), node,
                (rule, visitInfo) => (rule as IVisitUsingDirectiveRule).VisitUsingDirective(Model, visitInfo, node, Result),
                () => BaseVisitUsingDirective(node));
        }

        public override void VisitUsingStatement(UsingStatementSyntax node)
        {
            CommonVisit(typeof(IVisitUsingStatementRule), node,
                (rule, visitInfo) => (rule as IVisitUsingStatementRule).VisitUsingStatement(Model, visitInfo, node, Result),
                () => BaseVisitUsingStatement(node));
        }

        public override void VisitVarPattern(VarPatternSyntax node)
        {
            CommonVisit(typeof(IVisitVarPatternRule), node,
                (rule, visitInfo) => (rule as IVisitVarPatternRule).VisitVarPattern(Model, visitInfo, node, Result),
                () => base.VisitVarPattern(node));
        }

        public override void VisitVariableDeclaration(VariableDeclarationSyntax node)
        {
            CommonVisit(typeof(IVisitVariableDeclarationRule), node,
                (rule, visitInfo) => (rule as IVisitVariableDeclarationRule).VisitVariableDeclaration(Model, visitInfo, node, Result),
                () => BaseVisitVariableDeclaration(node));
        }

        public override void VisitVariableDeclarator(VariableDeclaratorSyntax node)
        {
            CommonVisit(typeof(IVisitVariableDeclaratorRule), node,
                (rule, visitInfo) => (rule as IVisitVariableDeclaratorRule).VisitVariableDeclarator(Model, visitInfo, node, Result),
                () => BaseVisitVariableDeclarator(node));
        }
    }
}
