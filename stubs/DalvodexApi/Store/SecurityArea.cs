// Stand-in for the Dalvodex API server: nodes, sites (owner-depots), users and their tokens.
using System.Security.Cryptography;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Newtonsoft.Json;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>One owner at one depot (an "owner-depot", the app's client), with its place in the city → plant → depot tree.</summary>
public class SiteRow
{
    public long OdpId { get; set; }
    public string Node { get; set; }
    public int CityId { get; set; }
    public string CityName { get; set; }
    public int PlantId { get; set; }
    public string PlantName { get; set; }
    public int DepotId { get; set; }
    public string DepotName { get; set; }
    public int OwnerId { get; set; }
    public string OwnerName { get; set; }
}

public class UserRow
{
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    /// <summary>May sign in through LoginByAdmin.</summary>
    public bool IsAdmin { get; set; }
    /// <summary>The sites (OdpId) the user works at; their nodes are the nodes the user may sign in to.</summary>
    public List<long> Sites { get; set; } = new List<long>();
}

public class TokenRow
{
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public string UserName { get; set; }
    public string Node { get; set; }
    public DateTime AccessExpires { get; set; }
    public DateTime RefreshExpires { get; set; }
    /// <summary>Set when the pair was renewed: neither token of it is accepted any more.</summary>
    public bool Revoked { get; set; }
}

public class SecurityArea : Area
{
    public List<TmtnDatabaseNode> Nodes { get; set; } = new List<TmtnDatabaseNode>();
    public List<SiteRow> Sites { get; set; } = new List<SiteRow>();
    public List<UserRow> Users { get; set; } = new List<UserRow>();
    /// <summary>Issued tokens (not in the data file).</summary>
    [JsonIgnore] public List<TokenRow> Tokens { get; } = new List<TokenRow>();

    public TmtnDatabaseNode FindNode(string node) => Nodes.FirstOrDefault(n => Same(n.dbnode, node));
    public UserRow FindUser(string name) => Users.FirstOrDefault(u => Same(u.UserName, name));
    public SiteRow FindSite(long odpId) => Sites.FirstOrDefault(s => s.OdpId == odpId);
    public SiteRow FindSite(string node, long depotId, long ownerId) =>
        Sites.FirstOrDefault(s => Same(s.Node, node) && s.DepotId == depotId && s.OwnerId == ownerId);
    public IEnumerable<SiteRow> SitesOf(UserRow user, string node) =>
        Sites.Where(s => user.Sites.Contains(s.OdpId) && Same(s.Node, node));

    /// <summary>Login: the node, then user and password, then the user's sites in that node.</summary>
    public LoginModel SignIn(LoginModelQuery q)
    {
        var node = FindNode(q.dbnode) ?? throw new Refusal(400, $"El nodo {q.dbnode} no existe");
        var user = CheckPassword(q.username, q.password);
        if (!SitesOf(user, node.dbnode).Any())
            throw new Refusal(400, $"El usuario {user.UserName} no tiene acceso al nodo {node.dbnode}");
        return Issue(user, node.dbnode);
    }

    /// <summary>LoginByAdmin: an admin user with access to the given depot and owner of the node.</summary>
    public LoginModel SignInAdmin(LoginAdminModelQuery q)
    {
        var node = FindNode(q.NodeName) ?? throw new Refusal(400, $"El nodo {q.NodeName} no existe");
        var user = CheckPassword(q.Username, q.Password);
        if (!user.IsAdmin)
            throw new Refusal(400, $"El usuario {user.UserName} no es administrador");
        var site = FindSite(node.dbnode, q.DepotId, q.OwnerId)
            ?? throw new Refusal(400, $"El propietario {q.OwnerId} no existe en el almacén {q.DepotId} del nodo {node.dbnode}");
        if (!user.Sites.Contains(site.OdpId))
            throw new Refusal(400, $"El usuario {user.UserName} no administra el cliente {site.OwnerName} en {site.DepotName}");
        return Issue(user, node.dbnode);
    }

    /// <summary>RefreshToken: the unexpired refresh token of the pair whose access token is given renews both; anything else is a 401.</summary>
    public LoginModel Refresh(RefreshTokenQuery q)
    {
        var now = Store.Now;
        var pair = Tokens.FirstOrDefault(t => q != null && t.RefreshToken == q.refreshToken);
        if (pair == null || pair.Revoked || pair.RefreshExpires <= now || pair.AccessToken != q.accessToken || !Same(pair.Node, q.node))
            throw new Refusal(401, "El token de actualización no es válido o expiró");
        pair.Revoked = true;
        return Issue(FindUser(pair.UserName), pair.Node);
    }

    /// <summary>The token row of a valid, unexpired access token, or null.</summary>
    public TokenRow Authenticate(string accessToken)
    {
        var now = Store.Now;
        return Tokens.FirstOrDefault(t => t.AccessToken == accessToken && !t.Revoked && t.AccessExpires > now);
    }

    UserRow CheckPassword(string userName, string password)
    {
        var user = FindUser(userName);
        if (user == null || user.Password != password)
            throw new Refusal(400, "Usuario o contraseña incorrectos");
        return user;
    }

    LoginModel Issue(UserRow user, string node)
    {
        var now = Store.Now;
        var pair = new TokenRow
        {
            AccessToken = NewToken(),
            RefreshToken = NewToken(),
            UserName = user.UserName,
            Node = node,
            AccessExpires = now.AddSeconds(Store.Server.TokenLifetimeSeconds),
            RefreshExpires = now.AddSeconds(Store.Server.RefreshTokenLifetimeSeconds),
        };
        Tokens.Add(pair);
        return new LoginModel
        {
            accessToken = new AccessToken { token = pair.AccessToken, expires = pair.AccessExpires },
            refreshToken = new AccessToken { token = pair.RefreshToken, expires = pair.RefreshExpires },
            user_id = user.UserId,
            user_name = user.UserName,
            selectedNode = node,
            ownerdepots = Tree(SitesOf(user, node)),
        };
    }

    static string NewToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>The sites as the app's tree: city → plant → depot → owner, each level ordered by id.</summary>
    public static List<Ownerdepot> Tree(IEnumerable<SiteRow> sites) =>
        sites.GroupBy(s => s.CityId).OrderBy(c => c.Key).Select(c => new Ownerdepot
        {
            city_id = c.Key,
            city_name = c.First().CityName,
            plants = c.GroupBy(s => s.PlantId).OrderBy(p => p.Key).Select(p => new Plant
            {
                plant_id = p.Key,
                plant_name = p.First().PlantName,
                depots = p.GroupBy(s => s.DepotId).OrderBy(d => d.Key).Select(d => new Depot
                {
                    depot_id = d.Key,
                    depot_name = d.First().DepotName,
                    owners = d.OrderBy(s => s.OwnerId).Select(s => new Owner { owner_id = s.OwnerId, owner_name = s.OwnerName }).ToList(),
                }).ToList(),
            }).ToList(),
        }).ToList();
}
