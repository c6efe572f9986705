// Stand-in for the Dalvodex API server: how a route reads its request (query-string DTOs, JSON
// bodies, path ids), checks the Bearer token and answers as ServiceResponse<T> JSON (Newtonsoft,
// the property names of 001's types).
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using Dalvodex.Entity.Common.Models.Responses;
using Dalvodex.Entity.Common.Models.Responses.Entities;
using Dalvodex.Stubs.Api.Store;
using Newtonsoft.Json;

namespace Dalvodex.Stubs.Api.Routes;

/// <summary>One request as a route handler sees it. Handlers run under the store's lock.</summary>
public sealed class Call
{
    readonly string body;

    internal Call(HttpContext http, DalvodexStore store, string body, TokenRow token)
    {
        Http = http; Store = store; this.body = body; Token = token;
    }

    public HttpContext Http { get; }
    public DalvodexStore Store { get; }
    /// <summary>The caller's token (user and node); null on the routes that need none.</summary>
    public TokenRow Token { get; }

    /// <summary>A DTO from the query string: its property names are the keys (any case).</summary>
    public T Query<T>() where T : new()
    {
        var dto = new T();
        foreach (var p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
        {
            string text = Http.Request.Query[p.Name];
            if (!string.IsNullOrEmpty(text))
                p.SetValue(dto, Reply.Parse(text, p.PropertyType, p.Name));
        }
        return Reply.Validate(dto);
    }

    /// <summary>A DTO from the JSON body.</summary>
    public T Body<T>()
    {
        if (string.IsNullOrWhiteSpace(body))
            throw new Refusal(400, "Falta el cuerpo de la petición");
        T dto;
        try { dto = JsonConvert.DeserializeObject<T>(body); }
        catch (JsonException e) { throw new Refusal(400, "El cuerpo de la petición no es válido: " + e.Message); }
        return Reply.Validate(dto);
    }

    /// <summary>A primitive from the query string (a parameter that is not the path id).</summary>
    public T Arg<T>(string name)
    {
        string text = Http.Request.Query[name];
        return string.IsNullOrEmpty(text) ? default : (T)Reply.Parse(text, typeof(T), name);
    }

    /// <summary>The {id} path segment.</summary>
    public long Id => (long)Reply.Parse(Http.GetRouteValue("id")?.ToString(), typeof(long), "id");
}

public static class Reply
{
    static readonly JsonSerializerSettings Json = new JsonSerializerSettings();

    /// <summary>200 with the rows in data.payload.</summary>
    public static IResult Rows<T>(IEnumerable<T> rows)
    {
        var list = rows.ToList();
        return Answer(200, new ServiceResponse<T>
        {
            data = new data<T> { payload = list },
            meta = new meta { total_rows = list.Count, returned_rows = list.Count, limit = list.Count, page = 1, total_pages = 1 },
        });
    }

    /// <summary>200 with one row in data.payload.</summary>
    public static IResult Row<T>(T row) => Rows(new[] { row });

    /// <summary>A failure: that HTTP status, and status and error.error_msg in the body.</summary>
    public static IResult Fail(int status, string message) => Answer(status, new ServiceResponse<object>
    {
        status = status,
        message = message,
        error = new error { error_code = status.ToString(CultureInfo.InvariantCulture), error_msg = message },
    });

    static IResult Answer(int status, object body) =>
        Results.Text(JsonConvert.SerializeObject(body, Json), "application/json; charset=utf-8", statusCode: status);

    public static void Get(this IEndpointRouteBuilder app, string route, Func<Call, IResult> handler, bool anonymous = false) =>
        Map(app, "GET", route, handler, anonymous);

    public static void Post(this IEndpointRouteBuilder app, string route, Func<Call, IResult> handler, bool anonymous = false) =>
        Map(app, "POST", route, handler, anonymous);

    static void Map(IEndpointRouteBuilder app, string verb, string route, Func<Call, IResult> handler, bool anonymous)
    {
        app.MapMethods(route, new[] { verb }, async (HttpContext http) =>
        {
            var store = http.RequestServices.GetRequiredService<DalvodexStore>();
            var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
            lock (store.Gate)
            {
                try
                {
                    TokenRow token = null;
                    if (!anonymous && (token = store.Security.Authenticate(Bearer(http))) == null)
                    {
                        http.Response.Headers.WWWAuthenticate = "Bearer";
                        return Fail(401, "Token no válido o expirado");
                    }
                    return handler(new Call(http, store, body, token));
                }
                catch (Refusal r) { return Fail(r.Status, r.Message); }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"{verb} {http.Request.Path}: {e}");
                    return Fail(500, e.Message);
                }
            }
        });
    }

    static string Bearer(HttpContext http)
    {
        string header = http.Request.Headers.Authorization;
        return header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
    }

    internal static object Parse(string text, Type type, string name)
    {
        var t = Nullable.GetUnderlyingType(type) ?? type;
        try
        {
            if (text == null) throw new FormatException();
            if (t == typeof(string)) return text;
            if (t.IsEnum) return Enum.Parse(t, text, true);
            if (t == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException or ArgumentException)
        {
            throw new Refusal(400, $"Valor no válido para {name}: '{text}'");
        }
    }

    /// <summary>Checks the DTO's data annotations ([Required], [StringLength]...).</summary>
    internal static T Validate<T>(T dto)
    {
        if (dto == null)
            throw new Refusal(400, "Falta el cuerpo de la petición");
        var errors = new List<ValidationResult>();
        if (!Validator.TryValidateObject(dto, new ValidationContext(dto), errors, validateAllProperties: true))
            throw new Refusal(400, string.Join(" ", errors.Select(e => e.ErrorMessage)));
        return dto;
    }
}
