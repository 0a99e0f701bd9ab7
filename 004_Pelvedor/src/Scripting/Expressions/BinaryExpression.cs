/*
 * Evaluates a two-operand operation asynchronously. The left operand is evaluated first, and the
 * right operand is started only from the left operand's completion handler, so the right side
 * never runs before the left has reported. Each handler removes itself as soon as it fires. An
 * error from either side is raised straight on as this expression's completion, and nothing
 * further is evaluated. Once both values are in hand, the node type picks how they combine, and
 * the combined value is raised through EvaluationCompleted.
 */
using System;
using System.Linq.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Expressions
{
    public class BinaryExpression : Expression
    {
        protected Expression _left;
        protected Expression _right;

        /// <summary>
        /// type is stored in the inherited _nodeType and picks the combining rule in Evaluate; an
        /// ExpressionType with no case below yields a null result.
        /// </summary>
        public BinaryExpression(ExpressionType type, Expression left, Expression right)
        {
            _nodeType = type;
            _left = left;
            _right = right;
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;

        public override void Evaluate(Scope scope)
        {
            EventHandler<ResultEventArgs> leftHandler = null;
            // The handler is declared before it is assigned so the delegate can unsubscribe
            // itself; otherwise a reused left operand would call every earlier handler on its next
            // evaluation.
            leftHandler = delegate(object s, ResultEventArgs e)
            {
                _left.EvaluationCompleted -= leftHandler;
                if (e.Exception != null) {
                    if (EvaluationCompleted != null) EvaluationCompleted(this, e);
                    return;
                }
                object v2;
                // v1 is captured by the right handler's closure, so it is kept until the right
                // side reports.
                object v1 = e.Result;

                EventHandler<ResultEventArgs> rightHandler = null;
                rightHandler = delegate(object s2, ResultEventArgs e2)
                {
                    _right.EvaluationCompleted -= rightHandler;
                    if (e2.Exception != null) {
                        if (EvaluationCompleted != null) EvaluationCompleted(this, e2);
                        return;
                    }
                    v2 = e2.Result;
                    // The null constant is the fallback: an Add whose operands match none of its
                    // three branches, and any node type not listed, complete with a null result
                    // rather than an error.
                    ConstantExpression ce = new ConstantExpression(null);
                    switch (_nodeType) {
                        case ExpressionType.Add:
                            // A string on either side makes Add a concatenation. This test comes
                            // before the numeric one, so "a" + 1 gives "a1" rather than a
                            // conversion error; Convert.ToString turns null into an empty string.
                            if (v1 is string || v2 is string) {
                                ce = new ConstantExpression(Convert.ToString(v1) + Convert.ToString(v2));
                            } else if (v1 is double || v1 is int || v2 is int || v2 is double) {
                                ce = new ConstantExpression(Convert.ToDouble(v1) + Convert.ToDouble(v2));
                            } else if (v1 is DateTime && v2 is TimeSpan) {
                                ce = new ConstantExpression(((DateTime)v1).Add((TimeSpan)v2));
                            }
                            break;
                        // Both operands are already evaluated at this point, so And and Or do not
                        // short-circuit; each yields a boxed bool.
                        case ExpressionType.And:
                            ce = new ConstantExpression(false);
                            if (Convert.ToBoolean(v1) && Convert.ToBoolean(v2))
                                ce = new ConstantExpression(true);
                            break;
                        case ExpressionType.Or:
                            ce = new ConstantExpression(false);
                            if (Convert.ToBoolean(v1) || Convert.ToBoolean(v2))
                                ce = new ConstantExpression(true);
                            break;
                        case ExpressionType.AddAssign:
                            ce = new ConstantExpression(Convert.ToDouble(v1) + Convert.ToDouble(v2));
                            break;
                        // Equality compares string forms, so the int 1 and the string "1" are
                        // equal, and null equals "" because Convert.ToString gives an empty string
                        // for null.
                        case ExpressionType.Equal:
                            ce = new ConstantExpression(Convert.ToString(v1) == Convert.ToString(v2));
                            break;
                        case ExpressionType.NotEqual:
                            ce = new ConstantExpression(Convert.ToString(v1) != Convert.ToString(v2));
                            break;
                        case ExpressionType.GreaterThan:
                            ce = new ConstantExpression(Convert.ToDouble(v1) > Convert.ToDouble(v2));
                            break;
                        case ExpressionType.GreaterThanOrEqual:
                            ce = new ConstantExpression(Convert.ToDouble(v1) >= Convert.ToDouble(v2));
                            break;
                        case ExpressionType.LessThan:
                            ce = new ConstantExpression(Convert.ToDouble(v1) < Convert.ToDouble(v2));
                            break;
                        case ExpressionType.LessThanOrEqual:
                            ce = new ConstantExpression(Convert.ToDouble(v1) <= Convert.ToDouble(v2));
                            break;
                        case ExpressionType.Subtract:
                            ce = new ConstantExpression(Convert.ToDouble(v1) - Convert.ToDouble(v2));
                            break;
                        case ExpressionType.Multiply:
                            ce = new ConstantExpression(Convert.ToDouble(v1) * Convert.ToDouble(v2));
                            break;
                        case ExpressionType.Divide:
                            // Division is floating point: 7 / 2 gives 3.5, and dividing by 0 gives
                            // infinity or NaN instead of throwing.
                            ce = new ConstantExpression(Convert.ToDouble(v1) / Convert.ToDouble(v2));
                            break;
                        case ExpressionType.Modulo:
                            // Double remainder keeps the sign of the left side: -7 % 3 gives -1.
                            ce = new ConstantExpression(Convert.ToDouble(v1) % Convert.ToDouble(v2));
                            break;
                    }
                    if (EvaluationCompleted != null) EvaluationCompleted(this, new ResultEventArgs(ce.Result));
                };
                // The handler is subscribed before Evaluate because an operand such as
                // ConstantExpression raises its completion synchronously inside Evaluate; a
                // handler added afterwards would miss it.
                _right.EvaluationCompleted += rightHandler;
                _right.Evaluate(scope);
            };
            _left.EvaluationCompleted += leftHandler;
            _left.Evaluate(scope);
        }
    }
}
