/*
 * Holds one parsed condition and answers two questions about it: whether it holds for the radio
 * version given at construction, and which of a list of supported versions its version tokens
 * allow. SetExpression parses the text through the injected parser and keeps the tree. Evaluate
 * and EvaluteAvailableVerRange both walk that tree and throw until it has been set. Leaves are
 * resolved by EvaluateLiteral or by the version-range walk, and both rely on CompareWith and the
 * VersionToken pattern.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.ModelTiering.Engine
{
    /// <summary>
    /// Evaluates a tiering condition for one radio: a literal is true when the parser's options say so (option,
    /// model and alias names, also upper-cased), "DEFAULT" and "TRUE" are true, and a version token compares the
    /// radio's version with its own: "G1500" newer than R15.00, "E1500" that one, "GE1500" that one or newer.
    /// </summary>
    public class ExpEvaluator : AbsExpEvaluator
    {
        /// <summary>
        /// Group 1 is the comparison, groups 2 and 3 are major and minor, and optional group 4 is a
        /// third part. An underscore, an R and dots may sit between them, so "GE1500", "GE_R15.00"
        /// and "E_r15.00.02" all match, while a bare "1500" does not.
        /// </summary>
        private static readonly Regex VersionToken = new Regex(@"^(GE|G|E)_?[Rr]?(\d{2})\.?(\d{2})(?:\.?(\d{2}))?$", RegexOptions.CultureInvariant);

        public IParser _exp_parser;

        private readonly string _version;

        private readonly BLVersion _blVersion;

        private ExpTreeNode _tree;

        private string _expression;

        public ExpEvaluator(IParser parser, string version)
        {
            _exp_parser = parser;
            _version = version;
            // Parsed once here; EvaluateLiteral compares version tokens with its version property.
            _blVersion = new BLVersion(version);
        }

        #region public method
        public void SetExpression(string exp)
        {
            _expression = exp;
            // The tree comes from the parser's shared cache, so setting the same text again reuses
            // the same tree. A blank text throws after _expression has changed, leaving _tree as
            // it was.
            _tree = _exp_parser.ParseExpression(exp, _version);
        }

        /// <summary>
        /// The value of the expression set last.
        /// </summary>
        public bool Evaluate()
        {
            return Evaluate(_tree);
        }

        /// <summary>
        /// The supported versions ("MMmm", as the engine lists them) for which the version part of the expression
        /// holds; a list that holds only "" stands for none. Aliases are expanded through expandAlias; a literal that
        /// is no version leaves every version in.
        /// </summary>
        public List<string> EvaluteAvailableVerRange(List<string> supportedVers, Dictionary<string, string> expandAlias)
        {
            return EvaluteVerRange(_tree, supportedVers, expandAlias, 0);
        }
        #endregion

        #region private method
        private bool Evaluate(ExpTreeNode node)
        {
            if (node == null)
            {
                throw new ErrorException("No expression set");
            }

            if (node.Type == Token.Operator)
            {
                // Both sides are evaluated before ApplyOp, with no short-circuit between them; for
                // "!" there is no Left, so left is false.
                bool left = node.Left != null && Evaluate(node.Left);
                return ApplyOp(node.Value, left, Evaluate(node.Right));
            }

            return EvaluateLiteral(node.Value);
        }

        private bool EvaluateLiteral(string literal)
        {
            // Order matters: the constants come first, then the option table (exact name, then
            // upper-cased), then the version pattern. An option whose name looks like a version
            // token therefore overrides the comparison, and anything unmatched is false.
            string upper = literal.ToUpperInvariant();
            if (upper == "DEFAULT" || upper == "TRUE")
            {
                return true;
            }

            if (upper == "FALSE")
            {
                return false;
            }

            // Options are read only when the parser is an ExpParser; any other IParser goes
            // straight to the version check.
            Dictionary<string, bool> options = (_exp_parser as ExpParser) == null ? null : ((ExpParser)_exp_parser).AllOptions;
            bool value;
            if (options != null && (options.TryGetValue(literal, out value) || options.TryGetValue(upper, out value)))
            {
                return value;
            }

            Match match = VersionToken.Match(literal);
            if (match.Success)
            {
                return CompareWith(match, _blVersion.version);
            }

            return false;
        }

        private List<string> EvaluteVerRange(ExpTreeNode node, List<string> supportedVers, Dictionary<string, string> expandAlias, int depth)
        {
            if (node == null)
            {
                throw new ErrorException("No expression set");
            }

            if (node.Type == Token.Operator)
            {
                // A unary node has no Left and passes an empty list in its place.
                List<string> left = node.Left == null ? new List<string>() : EvaluteVerRange(node.Left, supportedVers, expandAlias, depth);
                return ApplyOpForGetVerSection(node.Value, left, EvaluteVerRange(node.Right, supportedVers, expandAlias, depth), supportedVers);
            }

            Match match = VersionToken.Match(node.Value);
            if (match.Success)
            {
                // Example: supported {"1400","1500","1600"} with "GE1500" gives {"1500","1600"};
                // "G1600" matches none and yields {""}.
                List<string> vers = supportedVers.Where(v => CompareWith(match, ToVersion(v))).ToList();
                return vers.Count == 0 ? new List<string> { string.Empty } : vers;
            }

            string alias = FindAlias(expandAlias, node.Value);
            // An alias is parsed and walked in place of its name. The depth cap of 32 ends chains
            // of aliases that lead back to themselves, and past it the name counts like any
            // non-version literal.
            if (alias != null && depth < 32)
            {
                return EvaluteVerRange(_exp_parser.ParseExpression(alias, _version), supportedVers, expandAlias, depth + 1);
            }

            // A copy, so callers can change the result without touching supportedVers.
            return new List<string>(supportedVers);
        }

        private static string FindAlias(Dictionary<string, string> expandAlias, string name)
        {
            if (expandAlias == null)
            {
                return null;
            }

            string value;
            // Exact key first, then the upper-cased name.
            if (expandAlias.TryGetValue(name, out value) || expandAlias.TryGetValue(name.ToUpperInvariant(), out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// "MMmm" of the engine's version list as a version.
        /// </summary>
        private static System.Version ToVersion(string ver)
        {
            int number;
            if (ver != null && ver.Length == 4 && int.TryParse(ver, NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                // Example: "1507" gives 15 and 7, read as version 15.7; any other form goes
                // through BLVersion.
                return new System.Version(number / 100, number % 100);
            }

            return new BLVersion(ver).version;
        }

        private static bool CompareWith(Match token, System.Version version)
        {
            int[] tokenParts = { ParsePart(token.Groups[2].Value), ParsePart(token.Groups[3].Value), ParsePart(token.Groups[4].Value) };
            // Build is -1 on a two-part version, so it is raised to 0 to compare with a token's
            // missing third part.
            int[] versionParts = { version.Major, version.Minor, Math.Max(version.Build, 0) };
            // The third part is compared only when the token has one, so "E1500" matches both 15.0
            // and 15.0.3, while "E150003" matches only the latter.
            int count = token.Groups[4].Success ? 3 : 2;
            int compare = 0;
            // Parts are compared major first and the loop stops at the first difference, so
            // compare carries the sign of version minus token.
            for (int i = 0; i < count && compare == 0; i++)
            {
                compare = versionParts[i].CompareTo(tokenParts[i]);
            }

            switch (token.Groups[1].Value)
            {
                case "G":
                    return compare > 0;
                case "E":
                    return compare == 0;
                // Only "GE" reaches here, because the pattern allows no other prefix.
                default:
                    return compare >= 0;
            }
        }

        private static int ParsePart(string part)
        {
            // An absent group is 0; the pattern allows exactly two digits per part, so Parse
            // cannot fail here.
            return string.IsNullOrEmpty(part) ? 0 : int.Parse(part, CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
