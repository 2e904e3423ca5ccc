/*
 * Wraps a method or operator declaration in one shape, so analyzer rules can read its name token,
 * return type, parameters, attributes and body the same way. Each constructor copies these from
 * its node, and only Body can change afterwards.
 */
using System.Collections.Generic;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core.Utils;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class GeneralDeclarationSyntax
    {
        public readonly SyntaxToken Identifier;
        public readonly TypeSyntax ReturnType;
        public readonly ParameterListSyntax ParameterList;
        public readonly List<AttributeSyntax> AllAttributes;
        /// <summary>
        /// The node this wrapper was built from, for members the wrapper does not copy.
        /// </summary>
        public readonly SyntaxNode Sender;

        private BlockSyntax _body;

        public BlockSyntax Body
        {
            get { return _body; }
            set
            {
                // Null assignments are ignored, so a body once set cannot be cleared.
                if (value != null)
                    _body = value;
            }
        }

        public GeneralDeclarationSyntax(MethodDeclarationSyntax node)
        {
            Identifier = node.Identifier;
            _body = node.Body;
            ReturnType = node.ReturnType;
            ParameterList = node.ParameterList;
            AllAttributes = node.GetAllAttributes();
            Sender = node;
        }

        public GeneralDeclarationSyntax(OperatorDeclarationSyntax node)
        {
            // The operator token, such as the plus sign in operator +, stands in for the
            // identifier.
            Identifier = node.OperatorToken;
            _body = node.Body;
            ReturnType = node.ReturnType;
            ParameterList = node.ParameterList;
            AllAttributes = node.GetAllAttributes();
            Sender = node;
        }

        private GeneralDeclarationSyntax()
        {
        }
    }
}
