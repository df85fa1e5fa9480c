/*
 * Parses an expression string once into a tree and evaluates it on demand. The constructor
 * tokenizes the text, then parses it by precedence climbing into value, variable, operator and
 * call nodes, recording each variable name it meets. Bind supplies values and Eval walks the tree.
 * The operator and function tables are static and shared by all instances; the function table is
 * built by reflection. Numbers become decimal wherever they enter, from literals, Bind and
 * function results, so operators see a single numeric type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evrinex.MathEval.Common;
using Evrinex.MathEval.Functions;
using Evrinex.MathEval.Operators;

namespace Evrinex.MathEval
{
    //=====================================================================================
    // A parsed expression: numbers, 'strings' or "strings", true/false, variables,
    // function calls name(arg, ...), parentheses and the operators of BinaryOperators
    // and UnaryOperators. Parse errors are collected at construction, evaluation
    // errors by Eval; GetError returns both.
    //=====================================================================================
    public class Expression
    {
        /// <summary>
        /// Keyed by each operator's GetOp symbol; ToDictionary throws on a repeated symbol.
        /// Precedence and associativity come from GetPrec and GetAss.
        /// </summary>
        private static readonly Dictionary<string, IOperator> BinaryOperators = ToTable(
            new ArithmeticOperator("+"), new ArithmeticOperator("-"), new ArithmeticOperator("*"),
            new ArithmeticOperator("/"), new ArithmeticOperator("%"), new ArithmeticOperator("^"),
            new ComparisonOperator("=="), new ComparisonOperator("!="), new ComparisonOperator("<"),
            new ComparisonOperator("<="), new ComparisonOperator(">"), new ComparisonOperator(">="),
            new LogicalOperator("&&"), new LogicalOperator("||"));

        /// <summary>
        /// Minus is in both tables; ParseUnary takes the unary meaning only where an operand is
        /// expected, as in "-a" or "2*-a".
        /// </summary>
        private static readonly Dictionary<string, IOperator> UnaryOperators = ToTable(
            new UnaryOperator("-"), new UnaryOperator("!"));

        // longest first, so that "<=" is read before "<"
        private static readonly string[] OperatorSymbols = BinaryOperators.Keys.Union(UnaryOperators.Keys)
            .OrderByDescending(s => s.Length).ToArray();

        /// <summary>
        /// Maps a function name to all its definitions, which differ in ArgCount; lookup ignores
        /// case, so "Max" and "MAX" name the same function.
        /// </summary>
        private static readonly Dictionary<string, List<(FunctionDef Def, IFunction Function)>> Functions = LoadFunctions();

        /// <summary>
        /// Supplies WorkingCulture for conversions and is passed to every operator and function.
        /// </summary>
        private readonly ExpressionContext _context = new ExpressionContext();
        private readonly List<string> _errors = new List<string>();
        /// <summary>
        /// Names in order of first appearance without duplicates; filled while parsing, so
        /// getVariables is complete once the constructor returns.
        /// </summary>
        private readonly List<string> _variables = new List<string>();
        /// <summary>
        /// Uses the default case-sensitive comparer, so "a" and "A" are separate variables.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly List<Token> _tokens = new List<Token>();
        /// <summary>
        /// Stays null when parsing throws; Eval never reaches it then, because the error is already
        /// in _errors.
        /// </summary>
        private readonly Node _root;
        /// <summary>
        /// Index of the current token; it only moves forward.
        /// </summary>
        private int _pos;

        public Expression(string expression)
        {
            try
            {
                Tokenize(expression ?? string.Empty);
                _root = ParseBinary(0);
                // Tokens left after a complete expression are an error, e.g. "1 2" reports
                // "Unexpected '2' at position 2".
                if (Current.Kind != TokenKind.End)
                {
                    throw Unexpected();
                }
            }
            catch (FormatException ex)
            {
                // Parsing stops at the first thrown format error, so at most one such message is
                // added here, after any errors ParseCall recorded without throwing.
                _errors.Add(ex.Message);
            }
        }

        public List<string> GetError()
        {
            // Returns the list itself, so failures that a later Eval records also appear in a list
            // obtained earlier.
            return _errors;
        }

        public List<string> getVariables()
        {
            return _variables;
        }

        public void Bind(string name, object value)
        {
            // Rebinding a name replaces its value; a char is stored as a one-character string and
            // a built-in number as decimal, e.g. Bind("x", 3) stores 3m.
            _values[name] = Normalize(value);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Evaluate the expression and convert the result to T. On failure the reason is
        /// added to GetError() and an exception is thrown.
        /// </summary>
        //--------------------------------------------------------------------------------
        public T Eval<T>()
        {
            // Once any message is recorded, every later Eval throws without evaluating, even after
            // the cause is rebound, because a failed Eval leaves its message in _errors.
            if (_errors.Count == 0)
            {
                try
                {
                    // A null result, for example from a function that returns null, becomes an
                    // error instead of being converted.
                    object value = _root.Eval(this) ?? throw new InvalidOperationException("The expression has no value");
                    // A value already of type T is returned unchanged; otherwise
                    // Convert.ChangeType applies the working culture, e.g. 2.5m asked as double
                    // gives 2.5, while non-numeric text asked as a number throws and is recorded.
                    return value is T result ? result : (T)Convert.ChangeType(value, typeof(T), _context.WorkingCulture);
                }
                catch (Exception ex)
                {
                    _errors.Add(ex.Message);
                }
            }
            // Every recorded message, from parsing and evaluation alike, is joined one per line
            // into the exception text.
            throw new InvalidOperationException(string.Join(Environment.NewLine, _errors));
        }

        // numbers are carried as decimal and characters as strings, whatever a caller or a function hands over
        private object Normalize(object value)
        {
            // IsNumber does not include char, so a char is turned into a string here rather than
            // into a number.
            if (value is char)
            {
                return value.ToString();
            }
            // Other values, such as strings, bools, lists or null, pass through unchanged.
            return Afe_Common.IsNumber(value) ? Afe_Common.ToDecimal(value, _context.WorkingCulture) : value;
        }

        private static Dictionary<string, IOperator> ToTable(params IOperator[] operators)
        {
            return operators.ToDictionary(op => op.GetOp());
        }

        private static Dictionary<string, List<(FunctionDef, IFunction)>> LoadFunctions()
        {
            var table = new Dictionary<string, List<(FunctionDef, IFunction)>>(StringComparer.OrdinalIgnoreCase);
            // Each concrete IFunction class in that assembly is created once through its
            // parameterless constructor; Activator throws for a class without one, which fails the
            // static initialization of Expression.
            var types = typeof(IFunction).Assembly.GetTypes()
                .Where(t => typeof(IFunction).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
            foreach (var type in types)
            {
                var function = (IFunction)Activator.CreateInstance(type);
                // One instance can supply several definitions, possibly under different names, and
                // all of them share it.
                foreach (var def in function.GetInfo())
                {
                    if (!table.TryGetValue(def.Name, out var defs))
                    {
                        table[def.Name] = defs = new List<(FunctionDef, IFunction)>();
                    }
                    // Definitions keep discovery order; ParseCall takes the first one whose
                    // ArgCount matches.
                    defs.Add((def, function));
                }
            }
            return table;
        }

        #region Tokenizer

        private enum TokenKind { Number, String, Identifier, Operator, LParen, RParen, Comma, End }

        /// <summary>
        /// Position is the start index in the source text and appears only in error messages.
        /// </summary>
        private record Token(TokenKind Kind, string Text, int Position);

        private void Tokenize(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                // A leading dot starts a number only when a digit follows, so ".5" is a number and
                // a lone "." falls through to the operator lookup and is rejected there.
                if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
                    // Digits and dots are taken together, so "1.2.3" becomes one token that
                    // decimal.TryParse in ParsePrimary rejects.
                    _tokens.Add(new Token(TokenKind.Number, text.Substring(start, i - start), start));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                    // true and false are read as identifiers too; ParsePrimary tells them apart
                    // from variables.
                    _tokens.Add(new Token(TokenKind.Identifier, text.Substring(start, i - start), start));
                }
                else if (c == '"' || c == '\'')
                {
                    // No escape sequences: the text runs to the next occurrence of the same quote,
                    // so a double quote may appear inside single quotes and the other way round.
                    int end = text.IndexOf(c, i + 1);
                    if (end < 0)
                    {
                        throw new FormatException($"Unterminated string at position {start}");
                    }
                    // The token text excludes the quotes while Position still points at the
                    // opening quote.
                    _tokens.Add(new Token(TokenKind.String, text.Substring(i + 1, end - i - 1), start));
                    i = end + 1;
                }
                else if (c == '(' || c == ')' || c == ',')
                {
                    _tokens.Add(new Token(c == '(' ? TokenKind.LParen : c == ')' ? TokenKind.RParen : TokenKind.Comma, c.ToString(), start));
                    i++;
                }
                else
                {
                    // Symbols are tried longest first, so "<=" wins over "<"; a lone "=" or "&"
                    // matches no symbol and throws.
                    string op = OperatorSymbols.FirstOrDefault(s => string.CompareOrdinal(text, i, s, 0, s.Length) == 0)
                        ?? throw new FormatException($"Unknown character '{c}' at position {start}");
                    _tokens.Add(new Token(TokenKind.Operator, op, start));
                    i += op.Length;
                }
            }
            // End sentinel at the text length lets the parser read Current without bounds checks;
            // no parser step advances past it.
            _tokens.Add(new Token(TokenKind.End, string.Empty, text.Length));
        }

        #endregion

        #region Parser

        private Token Current => _tokens[_pos];

        private FormatException Unexpected()
        {
            return Current.Kind == TokenKind.End
                ? new FormatException("Unexpected end of expression")
                : new FormatException($"Unexpected '{Current.Text}' at position {Current.Position}");
        }

        // precedence climbing: operators binding at least as tightly as minPrec
        private Node ParseBinary(int minPrec)
        {
            Node left = ParseUnary();
            // Only binary operators continue the loop, so a unary-only symbol such as the "!" in
            // "a ! b" ends it and the constructor reports it as unexpected.
            while (Current.Kind == TokenKind.Operator
                && BinaryOperators.TryGetValue(Current.Text, out var op) && op.GetPrec() >= minPrec)
            {
                _pos++;
                // Left-associative operators recurse with precedence plus one, so in "1 - 2 - 3"
                // the inner call takes only 2 and stops at the second minus, giving (1 - 2) - 3; a
                // right-associative operator recurses at its own precedence and groups the right
                // side first.
                Node right = ParseBinary(op.GetAss() == Afe_Common.Assoc.Left ? op.GetPrec() + 1 : op.GetPrec());
                left = new OperatorNode(op, left, right);
            }
            return left;
        }

        private Node ParseUnary()
        {
            if (Current.Kind == TokenKind.Operator && UnaryOperators.TryGetValue(Current.Text, out var op))
            {
                _pos++;
                // The operand is parsed at the unary operator's own precedence, so only binary
                // operators binding at least as tightly go inside it; the null left child is what
                // marks the unary form in OperatorNode.
                return new OperatorNode(op, null, ParseBinary(op.GetPrec()));
            }
            return ParsePrimary();
        }

        private Node ParsePrimary()
        {
            Token token = Current;
            switch (token.Kind)
            {
                case TokenKind.Number:
                    _pos++;
                    // Parsed with the invariant culture, so the dot is the decimal point whatever
                    // WorkingCulture is; values beyond decimal's range also fail here.
                    if (!decimal.TryParse(token.Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var number))
                    {
                        throw new FormatException($"Invalid number '{token.Text}' at position {token.Position}");
                    }
                    return new ValueNode(number);
                case TokenKind.String:
                    _pos++;
                    return new ValueNode(token.Text);
                case TokenKind.LParen:
                    _pos++;
                    Node inner = ParseBinary(0);
                    Expect(TokenKind.RParen);
                    return inner;
                case TokenKind.Identifier:
                    _pos++;
                    // An identifier directly followed by '(' is a call, so the same name can also
                    // serve as a variable elsewhere.
                    if (Current.Kind == TokenKind.LParen)
                    {
                        return ParseCall(token);
                    }
                    if (token.Text.Equals("true", StringComparison.OrdinalIgnoreCase) || token.Text.Equals("false", StringComparison.OrdinalIgnoreCase))
                    {
                        // bool.Parse ignores case, matching the case-insensitive test, so "TRUE"
                        // works and is never recorded as a variable.
                        return new ValueNode(bool.Parse(token.Text));
                    }
                    if (!_variables.Contains(token.Text))
                    {
                        _variables.Add(token.Text);
                    }
                    return new VariableNode(token.Text);
                default:
                    throw Unexpected();
            }
        }

        private Node ParseCall(Token name)
        {
            _pos++;
            var args = new List<Node>();
            // Empty parentheses give zero arguments; a trailing comma as in "f(1,)" fails in
            // ParseBinary with an unexpected ')'.
            if (Current.Kind != TokenKind.RParen)
            {
                args.Add(ParseBinary(0));
                while (Current.Kind == TokenKind.Comma)
                {
                    _pos++;
                    args.Add(ParseBinary(0));
                }
            }
            Expect(TokenKind.RParen);

            // Unknown names and wrong argument counts are recorded without throwing, so parsing
            // goes on and can report later problems; the null ValueNode placeholder is never
            // evaluated, because Eval refuses to run once there are errors.
            if (!Functions.TryGetValue(name.Text, out var defs))
            {
                _errors.Add($"Unknown function '{name.Text}' at position {name.Position}");
                return new ValueNode(null);
            }
            // An exact ArgCount match wins; otherwise a definition with ArgCount -1 takes any
            // non-zero count, e.g. with definitions for 2 and -1, f(a,b) uses the first, f(a,b,c)
            // the second, and f() neither.
            var match = defs.FirstOrDefault(d => d.Def.ArgCount == args.Count);
            if (match.Function == null)
            {
                match = defs.FirstOrDefault(d => d.Def.ArgCount == -1 && args.Count > 0);
            }
            if (match.Function == null)
            {
                _errors.Add($"Function '{name.Text}' does not take {args.Count} argument(s)");
                return new ValueNode(null);
            }
            return new CallNode(match.Function, args);
        }

        private void Expect(TokenKind kind)
        {
            // Consumes the token only when it has the expected kind; otherwise the message names
            // the token found and its position.
            if (Current.Kind != kind)
            {
                throw Unexpected();
            }
            _pos++;
        }

        #endregion

        #region Syntax tree

        private abstract class Node
        {
            public abstract object Eval(Expression e);
        }

        private class ValueNode : Node
        {
            private readonly object _value;

            public ValueNode(object value)
            {
                _value = value;
            }

            public override object Eval(Expression e)
            {
                return _value;
            }
        }

        private class VariableNode : Node
        {
            private readonly string _name;

            public VariableNode(string name)
            {
                _name = name;
            }

            public override object Eval(Expression e)
            {
                // Looked up at evaluation time, so values may be bound or changed between Eval
                // calls; an unbound name throws, and Eval records the message.
                return e._values.TryGetValue(_name, out var value)
                    ? value
                    : throw new InvalidOperationException($"Unknown variable '{_name}'");
            }
        }

        private class OperatorNode : Node
        {
            private readonly IOperator _op;
            private readonly Node _left;
            private readonly Node _right;

            public OperatorNode(IOperator op, Node left, Node right)
            {
                _op = op;
                _left = left;
                _right = right;
            }

            public override object Eval(Expression e)
            {
                // Left is null for unary operators; both operands are evaluated before the type
                // check, with no short-circuit, so "false && x" still needs x bound.
                object left = _left?.Eval(e);
                object right = _right.Eval(e);
                // A null from Validate means the operand types are not accepted; a null operand
                // passes a null type.
                if (_op.Validate(left?.GetType(), right?.GetType()) == null)
                {
                    throw new InvalidOperationException(_left == null
                        ? $"Operator '{_op.GetOp()}' cannot be applied to {right?.GetType().Name ?? "null"}"
                        : $"Operator '{_op.GetOp()}' cannot be applied to {left?.GetType().Name ?? "null"} and {right?.GetType().Name ?? "null"}");
                }
                return _op.Calculate(left, right, e._context);
            }
        }

        private class CallNode : Node
        {
            private readonly IFunction _function;
            private readonly List<Node> _args;

            public CallNode(IFunction function, List<Node> args)
            {
                _function = function;
                _args = args;
            }

            public override object Eval(Expression e)
            {
                var args = new Dictionary<string, object>();
                for (int i = 0; i < _args.Count; i++)
                {
                    // Arguments are passed by position under the keys "1", "2" and so on, each
                    // evaluated left to right before the call.
                    args[(i + 1).ToString(CultureInfo.InvariantCulture)] = _args[i].Eval(e);
                }
                // The result is normalized like a bound value, so a function returning an int
                // hands a decimal to the rest of the tree.
                return e.Normalize(_function.Execute(args, e._context));
            }
        }

        #endregion
    }
}
