// Part of the plain stand-in of the platform's servers: the mobile-service tables at /tables/{Type} (OData $filter/$orderby/$skip/$top, __includeDeleted, POST/PATCH/DELETE).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Serves row tables over HTTP from the in-memory Store. Map adds an empty list for each name
    /// in Known and routes GET, POST, PATCH and DELETE to the handlers. Rows takes a table's rows
    /// from a Derived generator, which is read-only, or from the stored list; stored rows are
    /// limited to rows with no "_org" or the caller's org. It then applies any Scope filter, drops
    /// rows marked deleted unless asked to keep them, and matches other query parameters against a
    /// member of that name or its "_" form. Read compiles $filter with OData into a row predicate,
    /// sorts by $orderby through OData.Compare, pages with $skip and $top (50 when not given), and
    /// wraps the page with a count on $inlinecount=allpages; a malformed query gives 400. Writes
    /// reach only stored tables: Stamp sets the id, timestamps, version counters and org, Delete
    /// keeps the row as a tombstone, and Public strips every "_" member from the copy that is sent
    /// back.
    /// </summary>
    public static class Tables
    {
        // Read-only tables computed from the data held, by table name.
        public static readonly Dictionary<string, Func<Ctx, IEnumerable<JObject>>> Derived = new(StringComparer.OrdinalIgnoreCase);
        // Extra row filters for stored tables (for example: only the caller's own rows).
        public static readonly Dictionary<string, Func<Ctx, JObject, bool>> Scope = new(StringComparer.OrdinalIgnoreCase);

        private static readonly string[] Known = { "DeliverProject", "DeliverProjectCover", "ChallengeIdeaCover", "ChallengeSuggestionCover", "ChallengeChatLastViewedMessage" };

        public static void Map(WebApplication app)
        {
            foreach (var name in Known) Store.Data.Tables.TryAdd(name, new List<JObject>());
            app.On("GET", "/tables/{table}", Read);
            app.On("GET", "/tables/{table}/{id}", c => Rows(c, true).FirstOrDefault(r => Id(r) == c.Route("id")) is JObject row ? Public(row) : Web.NotFound());
            app.On("POST", "/tables/{table}", Insert);
            app.On("PATCH", "/tables/{table}/{id}", Update);
            app.On("DELETE", "/tables/{table}/{id}", Delete);
        }

        public static string Id(JObject row) => row.GetValue("id", StringComparison.OrdinalIgnoreCase)?.ToString();

        // Sets the system members a table row carries; a changed row gets a new updatedAt and version.
        public static void Stamp(JObject row, string org, bool changed)
        {
            var now = Store.Now;
            row["id"] = Id(row) ?? Guid.NewGuid().ToString();
            if (row["createdAt"] == null || row["createdAt"].Type == JTokenType.Null) row["createdAt"] = now;
            if (changed || row["updatedAt"] == null) row["updatedAt"] = now;
            var version = (row.Value<int?>("_version") ?? 0) + (changed || row["version"] == null ? 1 : 0);
            row["_version"] = version;
            row["version"] = Store.Version(version);
            if (row["deleted"] == null) row["deleted"] = false;
            if (org != null) row["_org"] = org;
        }

        // Rows as sent: members starting with "_" are the server's own.
        public static JObject Public(JObject row)
        {
            var copy = (JObject)row.DeepClone();
            foreach (var p in copy.Properties().Where(p => p.Name.StartsWith("_")).ToList()) p.Remove();
            return copy;
        }

        private static IEnumerable<JObject> Rows(Ctx c, bool includeDeleted)
        {
            var table = c.Route("table");
            IEnumerable<JObject> rows;
            if (Derived.TryGetValue(table, out var make)) rows = make(c);
            else if (Store.Data.Tables.TryGetValue(table, out var stored))
                rows = stored.Where(r => r.Value<string>("_org") == null || r.Value<string>("_org") == c.Org.Key);
            else return null;
            if (Scope.TryGetValue(table, out var scope)) rows = rows.Where(r => scope(c, r));
            if (!includeDeleted) rows = rows.Where(r => r.Value<bool?>("deleted") != true);
            // Other query parameters select rows by a member of the same name (challengeId=... and the like).
            foreach (var q in c.Http.Request.Query.Where(q => !q.Key.StartsWith("$") && !q.Key.StartsWith("__")))
            {
                var value = q.Value.ToString();
                rows = rows.Where(r => (r.GetValue(q.Key, StringComparison.OrdinalIgnoreCase) ?? r.GetValue("_" + q.Key, StringComparison.OrdinalIgnoreCase)) is not JToken v
                    || string.Equals(v.ToString(), value, StringComparison.OrdinalIgnoreCase));
            }
            return rows;
        }

        private static object Read(Ctx c)
        {
            var rows = Rows(c, c.Query("__includeDeleted") == "true");
            if (rows == null)
            {
                Console.Error.WriteLine($"[backend] unknown table: {c.Http.Request.Method} {c.Http.Request.Path}{c.Http.Request.QueryString}");
                return Web.NotFound();
            }
            List<JObject> list;
            try
            {
                var filter = c.Query("$filter");
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    var expr = new OData(filter).Parse();
                    rows = rows.Where(r => OData.Truthy(expr(r)));
                }
                list = rows.ToList();
                var orderBy = c.Query("$orderby");
                if (!string.IsNullOrWhiteSpace(orderBy))
                {
                    IOrderedEnumerable<JObject> ordered = null;
                    foreach (var part in orderBy.Split(','))
                    {
                        var words = part.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        var key = new OData(words[0]).Parse();
                        var desc = words.Length > 1 && words[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
                        var comparer = Comparer<object>.Create(OData.Compare);
                        ordered = ordered == null
                            ? (desc ? list.OrderByDescending(key, comparer) : list.OrderBy(key, comparer))
                            : (desc ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
                    }
                    list = ordered.ToList();
                }
            }
            catch (FormatException e)
            {
                return Web.Bad("The query is not valid OData: " + e.Message);
            }
            var total = list.Count;
            var skip = int.TryParse(c.Query("$skip"), out var s) ? s : 0;
            var top = int.TryParse(c.Query("$top"), out var t) ? t : 50;
            var page = new JArray(list.Skip(skip).Take(top).Select(Public));
            return c.Query("$inlinecount") == "allpages" ? new JObject { ["results"] = page, ["count"] = total } : page;
        }

        private static List<JObject> Stored(Ctx c) => Derived.ContainsKey(c.Route("table")) ? null : Store.Data.Tables.GetValueOrDefault(c.Route("table"));

        private static object Insert(Ctx c)
        {
            var stored = Stored(c);
            if (stored == null) return Derived.ContainsKey(c.Route("table")) ? Web.Error(405, "The table is read-only") : Web.NotFound();
            if (c.Body is not JObject item) return Web.Bad("A JSON object is required");
            var id = Id(item);
            if (id != null && stored.Any(r => Id(r) == id)) return Web.Error(409, "An item with the same id already exists");
            var row = new JObject();
            foreach (var p in item.Properties().Where(p => !p.Name.StartsWith("_") && p.Name is not ("version" or "updatedAt" or "createdAt" or "deleted"))) row[p.Name] = p.Value;
            Stamp(row, c.Org.Key, true);
            stored.Add(row);
            return Web.Json(Public(row), 201);
        }

        private static object Update(Ctx c)
        {
            var stored = Stored(c);
            if (stored == null) return Derived.ContainsKey(c.Route("table")) ? Web.Error(405, "The table is read-only") : Web.NotFound();
            var row = Rows(c, false)?.FirstOrDefault(r => Id(r) == c.Route("id"));
            if (row == null) return Web.NotFound();
            if (c.Body is not JObject item) return Web.Bad("A JSON object is required");
            foreach (var p in item.Properties().Where(p => !p.Name.StartsWith("_") && p.Name is not ("id" or "version" or "updatedAt" or "createdAt" or "deleted"))) row[p.Name] = p.Value;
            Stamp(row, null, true);
            return Public(row);
        }

        private static object Delete(Ctx c)
        {
            if (Stored(c) == null) return Derived.ContainsKey(c.Route("table")) ? Web.Error(405, "The table is read-only") : Web.NotFound();
            var row = Rows(c, false)?.FirstOrDefault(r => Id(r) == c.Route("id"));
            if (row == null) return Web.NotFound();
            row["deleted"] = true; // kept as a tombstone so incremental pulls learn of it
            Stamp(row, null, true);
            return Public(row);
        }
    }

    // A small OData v3 expression reader: comparisons, and/or/not, parentheses, literals, members and the common string functions.
    public class OData
    {
        private readonly string _text;
        private int _pos;

        public OData(string text) { _text = text; }

        public Func<JObject, object> Parse()
        {
            var e = Or();
            Skip();
            if (_pos < _text.Length) throw new FormatException($"unexpected '{_text[_pos..]}'");
            return e;
        }

        private void Skip() { while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos])) _pos++; }

        private bool Word(string w)
        {
            Skip();
            if (string.Compare(_text, _pos, w, 0, w.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            var end = _pos + w.Length;
            if (end < _text.Length && (char.IsLetterOrDigit(_text[end]) || _text[end] == '_')) return false;
            _pos = end;
            return true;
        }

        private bool Sym(char ch)
        {
            Skip();
            if (_pos < _text.Length && _text[_pos] == ch) { _pos++; return true; }
            return false;
        }

        private Func<JObject, object> Or()
        {
            var left = And();
            while (Word("or")) { var l = left; var r = And(); left = row => Truthy(l(row)) || Truthy(r(row)); }
            return left;
        }

        private Func<JObject, object> And()
        {
            var left = Not();
            while (Word("and")) { var l = left; var r = Not(); left = row => Truthy(l(row)) && Truthy(r(row)); }
            return left;
        }

        private Func<JObject, object> Not()
        {
            if (Word("not")) { var inner = Not(); return row => !Truthy(inner(row)); }
            return Comparison();
        }

        private Func<JObject, object> Comparison()
        {
            var left = Primary();
            foreach (var op in new[] { "eq", "ne", "gt", "ge", "lt", "le" })
            {
                if (!Word(op)) continue;
                var right = Primary();
                return op switch
                {
                    "eq" => row => Compare(left(row), right(row)) == 0,
                    "ne" => row => Compare(left(row), right(row)) != 0,
                    "gt" => row => Ordered(left(row), right(row), c => c > 0),
                    "ge" => row => Ordered(left(row), right(row), c => c >= 0),
                    "lt" => row => Ordered(left(row), right(row), c => c < 0),
                    _ => (Func<JObject, object>)(row => Ordered(left(row), right(row), c => c <= 0))
                };
            }
            return left;
        }

        private static bool Ordered(object a, object b, Func<int, bool> test) => a != null && b != null && test(Compare(a, b));

        private Func<JObject, object> Primary()
        {
            Skip();
            if (_pos >= _text.Length) throw new FormatException("unexpected end");
            if (Sym('(')) { var inner = Or(); if (!Sym(')')) throw new FormatException("missing ')'"); return inner; }
            var ch = _text[_pos];
            if (ch == '\'') { var s = Quoted(); return _ => s; }
            if (char.IsDigit(ch) || ch == '-' || ch == '.')
            {
                var start = _pos++;
                while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.' || _text[_pos] == 'E' || _text[_pos] == 'e')) _pos++;
                var number = double.Parse(_text[start.._pos], CultureInfo.InvariantCulture);
                if (_pos < _text.Length && "LMDFlmdf".Contains(_text[_pos])) _pos++;
                return _ => number;
            }
            var begin = _pos;
            while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] is '_' or '/' or '.')) _pos++;
            var name = _text[begin.._pos];
            if (name.Length == 0) throw new FormatException($"unexpected '{ch}'");
            if (_pos < _text.Length && _text[_pos] == '\'')
            {
                var literal = Quoted();
                switch (name.ToLowerInvariant())
                {
                    case "guid": var g = Guid.Parse(literal); return _ => g;
                    case "datetimeoffset":
                    case "datetime": var d = ParseDate(literal); return _ => d;
                    default: throw new FormatException($"unknown literal type {name}");
                }
            }
            switch (name.ToLowerInvariant())
            {
                case "true": return _ => true;
                case "false": return _ => false;
                case "null": return _ => null;
            }
            if (Sym('('))
            {
                var args = new List<Func<JObject, object>>();
                if (!Sym(')'))
                {
                    do args.Add(Or()); while (Sym(','));
                    if (!Sym(')')) throw new FormatException("missing ')' after arguments");
                }
                return Function(name.ToLowerInvariant(), args);
            }
            var path = name.Split('/');
            return row =>
            {
                JToken token = row;
                foreach (var part in path) token = (token as JObject)?.GetValue(part, StringComparison.OrdinalIgnoreCase);
                return Value(token);
            };
        }

        private string Quoted()
        {
            _pos++;
            var sb = new System.Text.StringBuilder();
            while (true)
            {
                if (_pos >= _text.Length) throw new FormatException("unterminated string");
                var ch = _text[_pos++];
                if (ch == '\'')
                {
                    if (_pos < _text.Length && _text[_pos] == '\'') { sb.Append('\''); _pos++; continue; }
                    return sb.ToString();
                }
                sb.Append(ch);
            }
        }

        private static Func<JObject, object> Function(string name, List<Func<JObject, object>> a)
        {
            string S(JObject row, int i) => a[i](row)?.ToString() ?? "";
            return name switch
            {
                "substringof" => row => S(row, 1).Contains(S(row, 0), StringComparison.Ordinal),
                "contains" => row => S(row, 0).Contains(S(row, 1), StringComparison.Ordinal),
                "startswith" => row => S(row, 0).StartsWith(S(row, 1), StringComparison.Ordinal),
                "endswith" => row => S(row, 0).EndsWith(S(row, 1), StringComparison.Ordinal),
                "tolower" => row => a[0](row)?.ToString().ToLowerInvariant(),
                "toupper" => row => a[0](row)?.ToString().ToUpperInvariant(),
                "trim" => row => a[0](row)?.ToString().Trim(),
                "length" => row => (double)S(row, 0).Length,
                "indexof" => row => (double)S(row, 0).IndexOf(S(row, 1), StringComparison.Ordinal),
                "concat" => row => string.Concat(a.Select(f => f(row)?.ToString())),
                "replace" => row => S(row, 0).Replace(S(row, 1), S(row, 2)),
                _ => throw new FormatException($"unknown function {name}")
            };
        }

        private static DateTimeOffset ParseDate(string text) =>
            DateTimeOffset.Parse(text.Replace(' ', '+'), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);

        private static object Value(JToken token) => token switch
        {
            null => null,
            JValue v when v.Type == JTokenType.Null => null,
            JValue v when v.Type is JTokenType.Integer or JTokenType.Float => Convert.ToDouble(v.Value, CultureInfo.InvariantCulture),
            JValue v when v.Type == JTokenType.Boolean => (bool)v,
            JValue v when v.Type == JTokenType.Date => v.Value is DateTimeOffset dto ? dto : new DateTimeOffset(((DateTime)v.Value).ToUniversalTime()),
            JValue v => v.ToString(CultureInfo.InvariantCulture),
            _ => token.ToString()
        };

        public static bool Truthy(object value) => value is true;

        // Compares two values of a row or query: numbers, dates, guids (in either form), booleans, strings; null sorts first.
        public static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a is double x && b is double y) return x.CompareTo(y);
            if (a is DateTimeOffset || b is DateTimeOffset)
            {
                var da = a is DateTimeOffset d1 ? d1 : DateTimeOffset.TryParse(a.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var p1) ? p1 : (DateTimeOffset?)null;
                var db = b is DateTimeOffset d2 ? d2 : DateTimeOffset.TryParse(b.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var p2) ? p2 : (DateTimeOffset?)null;
                if (da.HasValue && db.HasValue) return da.Value.CompareTo(db.Value);
            }
            if (a is bool ba && b is bool bb) return ba.CompareTo(bb);
            if (a is double || b is double)
            {
                if (double.TryParse(a.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var na) && double.TryParse(b.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var nb)) return na.CompareTo(nb);
            }
            if (Guid.TryParse(a.ToString(), out var ga) && Guid.TryParse(b.ToString(), out var gb)) return ga.CompareTo(gb);
            return string.CompareOrdinal(a.ToString(), b.ToString());
        }
    }
}
