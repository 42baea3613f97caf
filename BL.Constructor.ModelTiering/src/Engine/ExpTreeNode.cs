namespace BL.Constructor.ModelTiering.Engine
{
    /// <summary>
    /// A node of a parsed tiering condition: an operator with its operands, or a literal (an option, model, alias,
    /// family or version token). A unary operator ("!") keeps its operand on the right.
    /// </summary>
    public class ExpTreeNode
    {
        internal ExpTreeNode(string value, Token type)
        {
            Value = value;
            Type = type;
        }

        internal ExpTreeNode(string op, ExpTreeNode left, ExpTreeNode right)
            : this(op, Token.Operator)
        {
            Left = left;
            Right = right;
        }

        public string Value { get; private set; }

        public Token Type { get; private set; }

        public ExpTreeNode Left { get; private set; }

        public ExpTreeNode Right { get; private set; }
    }
}
