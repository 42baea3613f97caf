/*
 * Evaluates the operators of condition expressions in two ways: as plain booleans, and as lists of
 * version strings. In the version form, && intersects two lists, || merges them and ! takes the
 * complement within a supported-version list. A list holding only an empty string is a marker
 * value that both the && and ! cases can return.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BL.Constructor.ModelTiering.Engine
{
    public abstract class AbsExpEvaluator
    {
        public virtual bool ApplyOp(string Op, bool operand1, bool operand2)
        {
            bool Result = false;
            switch (Op)
            {
                case "&&":
                    Result = operand1 && operand2;
                    break;
                case "||":
                    Result = operand1 || operand2;
                    break;
                // For unary ! the left operand is ignored and only operand2 is negated.
                case "!":
                    Result = !operand2;
                    break;
                default:
                    throw new ErrorException("Unknown Operator " + Op);
            }
            return Result;
        }

        public virtual List<string> ApplyOpForGetVerSection(string Op, List<string> operand1, List<string> operand2,List<string> supportedVers)
        {
            List<string> result = new List<string>();
            //&& : get version both 2 condition expand. 
            //|| : merge version of 2 condition expand.
            switch (Op)
            {
                case "&&":
                    // When operand2 is exactly the one-empty-string marker, the marker is returned
                    // as is, whatever operand1 holds.
                    if (operand2.Count == 1 && operand2.Contains(string.Empty))
                    {
                        result = new List<string>() { string.Empty };
                    }
                    else
                    {
                        // Intersect keeps operand1's order and drops duplicates, e.g. [0101, 0102]
                        // && [0102, 0103] gives [0102].
                        result = operand1.Intersect(operand2).ToList();
                    }
                    break;
                case "||":
                    result = operand1.Union(operand2).ToList();
                    break;
                case "!":
                    // SequenceEqual is order-sensitive, so the marker comes back only when
                    // operand2 lists every supported version in the same order; otherwise e.g.
                    // supported [0100, 0101, 0102] with operand2 [0101] gives [0100, 0102].
                    if (supportedVers.SequenceEqual(operand2))
                    {
                        result = new List<string>() { string.Empty };
                    }
                    else
                    {
                        result = supportedVers.Except(operand2).ToList();
                    }
                    break;
                default:
                    throw new ErrorException("Unknown Operator " + Op);
            }         

            return result;
        }
    }
}
