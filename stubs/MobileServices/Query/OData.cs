// Stand-in for the Azure Mobile Apps query translator: turns a table query's LINQ operators into OData $filter/$orderby/$skip/$top.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    internal class ODataQuery
    {
        public List<string> Filters { get; } = new List<string>();
        public List<string> Orderings { get; } = new List<string>();
        public int? Skip { get; set; }
        public int? Top { get; set; }
        public LambdaExpression Selector { get; private set; }

        public static ODataQuery Translate(Expression expression, MobileServiceContractResolver resolver)
        {
            var query = new ODataQuery();
            query.Add(expression, resolver);
            return query;
        }

        // Rows of a table answer: a plain array, or an object holding "results".
        public static IList<JObject> Results(JToken token)
        {
            var rows = token is JObject wrapped ? wrapped["results"] : token;
            return rows is JArray array ? array.OfType<JObject>().ToList() : new List<JObject>();
        }

        public string ToQueryString(bool includeTotalCount, bool includeDeleted)
            => ToQueryString(Skip, Top, includeTotalCount, includeDeleted);

        /// <summary>
        /// A Select is kept only in Selector and never written out as $select, unlike the real
        /// client, which sends the projection to the server as $select.
        /// </summary>
        public string ToQueryString(int? skip, int? top, bool includeTotalCount, bool includeDeleted)
        {
            var parts = new List<string>();
            if (Filters.Count > 0)
            {
                parts.Add("$filter=" + MobileServiceClient.EscapeQuery(Filters.Count == 1 ? Filters[0] : string.Join(" and ", Filters.Select(f => "(" + f + ")"))));
            }
            if (Orderings.Count > 0)
            {
                parts.Add("$orderby=" + MobileServiceClient.EscapeQuery(string.Join(",", Orderings)));
            }
            if (skip.HasValue)
            {
                parts.Add("$skip=" + skip.Value);
            }
            if (top.HasValue)
            {
                parts.Add("$top=" + top.Value);
            }
            if (includeTotalCount)
            {
                parts.Add("$inlinecount=allpages");
            }
            if (includeDeleted)
            {
                parts.Add("__includeDeleted=true");
            }
            return string.Join("&", parts);
        }

        private void Add(Expression expression, MobileServiceContractResolver resolver)
        {
            if (!(expression is MethodCallExpression call))
            {
                return;
            }
            Add(call.Arguments[0], resolver);
            if (Selector != null)
            {
                throw new NotSupportedException($"'{call.Method.Name}' after 'Select' is not supported in a table query.");
            }
            var lambda = call.Arguments.Count > 1 ? StripQuotes(call.Arguments[1]) as LambdaExpression : null;
            switch (call.Method.Name)
            {
                case "Where":
                    var filter = new FilterWriter(lambda.Parameters[0], resolver).Write(lambda.Body);
                    if (filter != "true")
                    {
                        Filters.Add(filter);
                    }
                    break;
                case "OrderBy":
                case "OrderByDescending":
                    Orderings.Clear();
                    Orderings.Add(new FilterWriter(lambda.Parameters[0], resolver).Write(lambda.Body) + (call.Method.Name.EndsWith("Descending") ? " desc" : string.Empty));
                    break;
                case "ThenBy":
                case "ThenByDescending":
                    Orderings.Add(new FilterWriter(lambda.Parameters[0], resolver).Write(lambda.Body) + (call.Method.Name.EndsWith("Descending") ? " desc" : string.Empty));
                    break;
                case "Skip":
                    var skip = (int)FilterWriter.Evaluate(call.Arguments[1]);
                    Skip = (Skip ?? 0) + skip;
                    Top = Top.HasValue ? Math.Max(0, Top.Value - skip) : (int?)null;
                    break;
                case "Take":
                    var take = (int)FilterWriter.Evaluate(call.Arguments[1]);
                    Top = Top.HasValue ? Math.Min(Top.Value, take) : take;
                    break;
                case "Select":
                    Selector = lambda;
                    break;
                default:
                    throw new NotSupportedException($"'{call.Method.Name}' is not supported in a table query.");
            }
        }

        private static Expression StripQuotes(Expression expression)
            => expression is UnaryExpression unary && unary.NodeType == ExpressionType.Quote ? unary.Operand : expression;
    }

    // Writes one lambda body as an OData expression; parts that do not use the row are evaluated and written as literals.
    internal class FilterWriter
    {
        private readonly ParameterExpression _row;
        private readonly MobileServiceContractResolver _resolver;

        public FilterWriter(ParameterExpression row, MobileServiceContractResolver resolver)
        {
            _row = row;
            _resolver = resolver;
        }

        public string Write(Expression expression)
        {
            if (!UsesRow(expression))
            {
                return Literal(Evaluate(expression));
            }
            switch (expression)
            {
                case BinaryExpression binary when binary.NodeType == ExpressionType.Add && binary.Type == typeof(string):
                    return $"concat({Write(binary.Left)},{Write(binary.Right)})";
                case BinaryExpression binary:
                    return $"({Write(binary.Left)} {Operator(binary.NodeType)} {Write(binary.Right)})";
                case UnaryExpression unary when unary.NodeType == ExpressionType.Not:
                    return $"not({Write(unary.Operand)})";
                case UnaryExpression unary when unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked || unary.NodeType == ExpressionType.Quote:
                    return Write(unary.Operand);
                case MemberExpression member:
                    return Member(member);
                case MethodCallExpression call:
                    return Method(call);
                default:
                    throw new NotSupportedException($"The expression '{expression}' is not supported in a table query.");
            }
        }

        private string Member(MemberExpression member)
        {
            var owner = member.Expression?.Type;
            if (owner != null && Nullable.GetUnderlyingType(owner) != null)
            {
                return member.Member.Name == "HasValue" ? $"({Write(member.Expression)} ne null)" : Write(member.Expression);
            }
            if (owner == typeof(string) && member.Member.Name == "Length")
            {
                return $"length({Write(member.Expression)})";
            }
            var name = _resolver.ResolveMemberName(owner, member.Member.Name);
            return member.Expression == _row ? name : Write(member.Expression) + "/" + name;
        }

        private string Method(MethodCallExpression call)
        {
            var method = call.Method;
            var args = call.Arguments;
            if (method.Name == "Contains" && (method.DeclaringType == typeof(Enumerable) || (call.Object != null && call.Object.Type != typeof(string))))
            {
                var list = method.IsStatic ? args[0] : call.Object;
                var item = method.IsStatic ? args[1] : args[0];
                var values = ((IEnumerable)Evaluate(list) ?? new object[0]).Cast<object>().Select(v => $"{Write(item)} eq {Literal(v)}").ToList();
                return values.Count == 0 ? "false" : "(" + string.Join(" or ", values) + ")";
            }
            if (method.DeclaringType == typeof(string))
            {
                switch (method.Name)
                {
                    case "ToLower":
                    case "ToLowerInvariant":
                        return $"tolower({Write(call.Object)})";
                    case "ToUpper":
                    case "ToUpperInvariant":
                        return $"toupper({Write(call.Object)})";
                    case "Trim":
                        return $"trim({Write(call.Object)})";
                    case "Contains":
                        return $"substringof({Write(args[0])},{Write(call.Object)})";
                    case "StartsWith":
                        return $"startswith({Write(call.Object)},{Write(args[0])})";
                    case "EndsWith":
                        return $"endswith({Write(call.Object)},{Write(args[0])})";
                    case "IndexOf":
                        return $"indexof({Write(call.Object)},{Write(args[0])})";
                    case "Replace":
                        return $"replace({Write(call.Object)},{Write(args[0])},{Write(args[1])})";
                    case "Substring":
                        return $"substring({Write(call.Object)},{string.Join(",", args.Select(Write))})";
                    case "Equals" when call.Object != null:
                        return $"({Write(call.Object)} eq {Write(args[0])})";
                    case "Concat":
                        return args.Select(Write).Aggregate((left, right) => $"concat({left},{right})");
                    case "IsNullOrEmpty":
                        return $"(({Write(args[0])} eq null) or ({Write(args[0])} eq ''))";
                }
            }
            if (method.Name == "Equals" && call.Object != null && args.Count == 1)
            {
                return $"({Write(call.Object)} eq {Write(args[0])})";
            }
            throw new NotSupportedException($"The method '{method.Name}' is not supported in a table query.");
        }

        private static string Operator(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Equal: return "eq";
                case ExpressionType.NotEqual: return "ne";
                case ExpressionType.LessThan: return "lt";
                case ExpressionType.LessThanOrEqual: return "le";
                case ExpressionType.GreaterThan: return "gt";
                case ExpressionType.GreaterThanOrEqual: return "ge";
                case ExpressionType.AndAlso:
                case ExpressionType.And: return "and";
                case ExpressionType.OrElse:
                case ExpressionType.Or: return "or";
                case ExpressionType.Add: return "add";
                case ExpressionType.Subtract: return "sub";
                case ExpressionType.Multiply: return "mul";
                case ExpressionType.Divide: return "div";
                case ExpressionType.Modulo: return "mod";
                default: throw new NotSupportedException($"The operator '{type}' is not supported in a table query.");
            }
        }

        public static string Literal(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string text: return "'" + text.Replace("'", "''") + "'";
                case char c: return "'" + (c == '\'' ? "''" : c.ToString()) + "'";
                case bool flag: return flag ? "true" : "false";
                case Guid guid: return $"guid'{guid}'";
                case DateTimeOffset time: return $"datetimeoffset'{time.ToUniversalTime():yyyy-MM-dd'T'HH:mm:ss.fff'Z'}'";
                case DateTime time: return $"datetime'{time.ToUniversalTime():yyyy-MM-dd'T'HH:mm:ss.fff'Z'}'";
                case Enum e: return Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case IFormattable number: return number.ToString(null, CultureInfo.InvariantCulture);
                default: return Literal(value.ToString());
            }
        }

        public static object Evaluate(Expression expression)
            => expression is ConstantExpression constant ? constant.Value : Expression.Lambda(expression).Compile().DynamicInvoke();

        private bool UsesRow(Expression expression)
        {
            var finder = new ParameterFinder(_row);
            finder.Visit(expression);
            return finder.Found;
        }

        private class ParameterFinder : ExpressionVisitor
        {
            private readonly ParameterExpression _parameter;

            public ParameterFinder(ParameterExpression parameter) => _parameter = parameter;

            public bool Found { get; private set; }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                Found |= node == _parameter;
                return node;
            }
        }
    }
}
