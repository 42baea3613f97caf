/*
 * Turns condition text into expression trees in three steps: Tokenize splits it using the
 * instance's token table, Parse builds the tree by operator precedence, and Reduce joins operands
 * under each operator. ParseExpression runs this only through ExpCache, a static table keyed by
 * the exact text, so every parser instance shares the trees and each text is parsed once until
 * Clear. ReMakeExpression writes a tree back out as text, and Priority ranks operators for Parse.
 * AllOptions plays no part in parsing; the evaluator reads it to value literals.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace BL.Constructor.ModelTiering.Engine
{
    /// <summary>
    /// Parses the tiering conditions of the MTF files into expression trees. Operators: "||", "&amp;&amp;" and "$$" (and),
    /// "!" and "NOT!" (not), with "(" and ")"; "!" binds closest, then and, then or. Every other word is a literal.
    /// </summary>
    public class ExpParser : IParser
    {
        /// <summary>
        /// These are the values the table stores for operators, so "$$" and "NOT!" come out of
        /// Tokenize as "&amp;&amp;" and "!". Priority, Parse and Reduce match on these values only.
        /// </summary>
        private const string AndOp = "&&";
        private const string OrOp = "||";
        private const string NotOp = "!";

        /// <summary>
        /// The spellings of the operators and symbols, and what they stand for.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<Token, string>> tokens = new Dictionary<string, KeyValuePair<Token, string>>(StringComparer.Ordinal);

        public ExpParser()
        {
            // Each instance gets its own table, and RegisterToken changes only this one.
            RegisterDefaultTokens();
        }

        /// <summary>
        /// The values of the literals: option, model and alias names.
        /// </summary>
        public Dictionary<string, bool> AllOptions { get; set; }

        #region IParser
        public ExpTreeNode ParseExpression(string exp, string version)
        {
            if (string.IsNullOrWhiteSpace(exp))
            {
                throw new ErrorException("Empty expression");
            }

            // The cache key is the text alone, and version takes no part. A text that fails to
            // parse throws on every call and is not stored. A text parsed before a RegisterToken
            // call keeps its earlier tree until Clear.
            return ExpCache.GetOrParse(exp, Parse);
        }

        public string ReMakeExpression(ExpTreeNode Tree)
        {
            if (Tree == null)
            {
                return string.Empty;
            }

            if (Tree.Type != Token.Operator)
            {
                return Tree.Value;
            }

            if (Tree.Left == null)
            {
                // A unary node prints as its operator before the bracketed operand, e.g. "!(a)".
                return Tree.Value + "(" + ReMakeExpression(Tree.Right) + ")";
            }

            // Every binary node is bracketed, so "a || b && c" comes back as "(a || (b && c))",
            // and "$$" is written as "&&".
            return "(" + ReMakeExpression(Tree.Left) + " " + Tree.Value + " " + ReMakeExpression(Tree.Right) + ")";
        }

        public int Priority(string Operator)
        {
            switch (Operator)
            {
                // Higher binds tighter. Any other spelling, such as an operator added through
                // RegisterToken, gets 0 and so binds more loosely than "||".
                case NotOp:
                    return 3;
                case AndOp:
                    return 2;
                case OrOp:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Adds a spelling of an operator or symbol; false when that spelling is known already.
        /// </summary>
        public bool RegisterToken(string Token, Token tk_type)
        {
            if (string.IsNullOrEmpty(Token) || tokens.ContainsKey(Token))
            {
                return false;
            }

            // The spelling stands for itself rather than for an existing operator. Parse treats
            // any added operator as binary, because only "!" is handled as unary.
            tokens.Add(Token, new KeyValuePair<Token, string>(tk_type, Token));
            return true;
        }

        public void Clear()
        {
            // The cache is static, so this clears the trees of all parsers, not just this one.
            ExpCache.Clear();
        }
        #endregion

        #region parse
        private void RegisterDefaultTokens()
        {
            tokens.Add(AndOp, new KeyValuePair<Token, string>(Token.Operator, AndOp));
            // Stored with the value "&&", which makes "$$" a synonym rather than an operator of
            // its own.
            tokens.Add("$$", new KeyValuePair<Token, string>(Token.Operator, AndOp));
            tokens.Add(OrOp, new KeyValuePair<Token, string>(Token.Operator, OrOp));
            tokens.Add(NotOp, new KeyValuePair<Token, string>(Token.Operator, NotOp));
            tokens.Add("NOT!", new KeyValuePair<Token, string>(Token.Operator, NotOp));
            tokens.Add("(", new KeyValuePair<Token, string>(Token.Symbol, "("));
            tokens.Add(")", new KeyValuePair<Token, string>(Token.Symbol, ")"));
        }

        /// <summary>
        /// Splits the text into operators, symbols and literals; the longest known spelling wins.
        /// </summary>
        private List<KeyValuePair<Token, string>> Tokenize(string exp)
        {
            List<KeyValuePair<Token, string>> result = new List<KeyValuePair<Token, string>>();
            int pos = 0;
            while (pos < exp.Length)
            {
                if (char.IsWhiteSpace(exp[pos]))
                {
                    pos++;
                    continue;
                }

                string known = null;
                // Of the spellings that start at pos, the longest is kept, so a registered
                // spelling that extends a shorter one takes precedence over it.
                foreach (string spelling in tokens.Keys)
                {
                    if (string.CompareOrdinal(exp, pos, spelling, 0, spelling.Length) == 0 && (known == null || spelling.Length > known.Length))
                    {
                        known = spelling;
                    }
                }

                // A spelling that starts with a letter or digit counts only at a word start.
                // Otherwise, and when nothing matched, the text here is read as a literal.
                if (known != null && (char.IsLetterOrDigit(known[0]) ? IsWordStart(exp, pos, known) : true))
                {
                    result.Add(tokens[known]);
                    pos += known.Length;
                    continue;
                }

                StringBuilder literal = new StringBuilder();
                // A literal runs until whitespace or a spelling that starts with a symbol.
                // Word-like spellings do not end it, so "aNOT!b" reads as "aNOT", then "!", then
                // "b".
                while (pos < exp.Length && !char.IsWhiteSpace(exp[pos]) && !StartsSymbolOrOperator(exp, pos))
                {
                    literal.Append(exp[pos]);
                    pos++;
                }

                if (literal.Length == 0)
                {
                    // Reached when not a single character could be read at pos, which the error
                    // message reports.
                    throw new ErrorException("Unknown Operator " + exp[pos]);
                }

                result.Add(new KeyValuePair<Token, string>(Token.Literal, literal.ToString()));
            }

            // The Eof marker makes Parse run its final reductions and end checks.
            result.Add(new KeyValuePair<Token, string>(Token.Eof, string.Empty));
            return result;
        }

        /// <summary>
        /// A word-like operator ("NOT!") counts only where no literal goes on before it.
        /// </summary>
        private static bool IsWordStart(string exp, int pos, string spelling)
        {
            // True at the start of the text, or after a character that is neither a letter, a
            // digit nor an underscore, as in "x NOT!y" and "(NOT!y".
            return pos == 0 || !char.IsLetterOrDigit(exp[pos - 1]) && exp[pos - 1] != '_';
        }

        private bool StartsSymbolOrOperator(string exp, int pos)
        {
            foreach (string spelling in tokens.Keys)
            {
                // Only spellings that start with neither a letter nor a digit are checked,
                // matching the literal rule in Tokenize.
                if (!char.IsLetterOrDigit(spelling[0]) && string.CompareOrdinal(exp, pos, spelling, 0, spelling.Length) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Operator precedence parse: operands wait on a TreeStack, operators on a stack of their own.
        /// </summary>
        private ExpTreeNode Parse(string exp)
        {
            List<KeyValuePair<Token, string>> list = Tokenize(exp);
            TreeStack operands = new TreeStack(list.Count);
            Stack<string> operators = new Stack<string>();
            // expectOperand is true where a literal, "(" or "!" may come next, and false after an
            // operand or ")". Each branch checks it, so "a b", "a (", "a !", "&& a" and "()" all
            // throw.
            bool expectOperand = true;

            foreach (KeyValuePair<Token, string> token in list)
            {
                switch (token.Key)
                {
                    case Token.Literal:
                        if (!expectOperand)
                        {
                            throw new ErrorException("Operator missing before " + token.Value + " in " + exp);
                        }

                        operands.Push(new ExpTreeNode(token.Value, Token.Literal));
                        expectOperand = false;
                        break;
                    case Token.Symbol:
                        if (token.Value == "(")
                        {
                            if (!expectOperand)
                            {
                                throw new ErrorException("Operator missing before ( in " + exp);
                            }

                            operators.Push("(");
                        }
                        else
                        {
                            while (operators.Count > 0 && operators.Peek() != "(")
                            {
                                Reduce(operands, operators.Pop(), exp);
                            }

                            if (operators.Count == 0 || expectOperand)
                            {
                                throw new ErrorException("Unbalanced ) in " + exp);
                            }

                            operators.Pop();
                        }

                        break;
                    case Token.Operator:
                        if (token.Value == NotOp)
                        {
                            if (!expectOperand)
                            {
                                throw new ErrorException("Operator missing before ! in " + exp);
                            }

                            // Unary "!" is only pushed here. It has the highest priority, so the
                            // next binary operator, closing bracket or end reduces it first, and
                            // "!!a" nests two nodes.
                            operators.Push(NotOp);
                            break;
                        }

                        if (expectOperand)
                        {
                            throw new ErrorException("Operand missing before " + token.Value + " in " + exp);
                        }

                        // Operators of equal or higher priority are reduced first, which makes "a
                        // || b || c" group as "((a || b) || c)". With "a || b && c", "||" ranks
                        // below "&&" and waits, giving "(a || (b && c))".
                        while (operators.Count > 0 && operators.Peek() != "(" && Priority(operators.Peek()) >= Priority(token.Value))
                        {
                            Reduce(operands, operators.Pop(), exp);
                        }

                        operators.Push(token.Value);
                        expectOperand = true;
                        break;
                    case Token.Eof:
                        if (expectOperand)
                        {
                            throw new ErrorException("Operand missing at the end of " + exp);
                        }

                        // Whatever remains is reduced from the top; a "(" still waiting means a
                        // bracket was never closed.
                        while (operators.Count > 0)
                        {
                            string op = operators.Pop();
                            if (op == "(")
                            {
                                throw new ErrorException("Unbalanced ( in " + exp);
                            }

                            Reduce(operands, op, exp);
                        }

                        break;
                    default:
                        throw new ErrorException("Unknown Operator " + token.Value);
                }
            }

            // The last operand left on the stack is the root; anything still under it throws.
            ExpTreeNode root = operands.Pop();
            if (!operands.IsEmpty())
            {
                throw new ErrorException("Operator missing in " + exp);
            }

            return root;
        }

        private static void Reduce(TreeStack operands, string op, string exp)
        {
            // Operands come off in reverse order, so the first one popped is the right side.
            ExpTreeNode right = operands.Pop();
            if (right == null)
            {
                throw new ErrorException("Operand missing for " + op + " in " + exp);
            }

            if (op == NotOp)
            {
                // Unary nodes keep Left null, which both the evaluator and ReMakeExpression check
                // to tell them apart from binary ones.
                operands.Push(new ExpTreeNode(op, null, right));
                return;
            }

            ExpTreeNode left = operands.Pop();
            if (left == null)
            {
                throw new ErrorException("Operand missing for " + op + " in " + exp);
            }

            operands.Push(new ExpTreeNode(op, left, right));
        }
        #endregion

        /// <summary>
        /// The trees of the expressions parsed so far, shared by all parsers.
        /// </summary>
        public static class ExpCache
        {
            /// <summary>
            /// Keys are ordinal, so texts that differ only in case or spacing are parsed and stored
            /// separately.
            /// </summary>
            private static readonly ConcurrentDictionary<string, ExpTreeNode> trees = new ConcurrentDictionary<string, ExpTreeNode>(StringComparer.Ordinal);

            /// <summary>
            /// A hash of the text that stays the same from run to run.
            /// </summary>
            public static void CaculateHashCode(string text, out int val)
            {
                // Null gives 0. Otherwise the hash starts at 17 and takes each character as val *
                // 31 + c, wrapping on overflow: "ab" gives 17*31+97 = 624, then 624*31+98 = 19442.
                val = 0;
                if (text == null)
                {
                    return;
                }

                unchecked
                {
                    val = 17;
                    foreach (char c in text)
                    {
                        val = val * 31 + c;
                    }
                }
            }

            internal static ExpTreeNode GetOrParse(string exp, Func<string, ExpTreeNode> parse)
            {
                // The parse delegate runs only for texts not yet stored. Every caller of a stored
                // text gets the same tree instance, so a change made to that tree is seen by all
                // of them.
                return trees.GetOrAdd(exp, parse);
            }

            internal static void Clear()
            {
                trees.Clear();
            }
        }
    }
}
