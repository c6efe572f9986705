// Stand-in for the Dalvodex API server: nodes, sign-in, admin sign-in and token refresh.
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Stubs.Api.Store;

namespace Dalvodex.Stubs.Api.Routes;

public static class SecurityRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<TmtnDatabaseNode> (dbnode, dbnode_description)
        app.Get("/api/GetNodes", c => Reply.Rows(c.Store.Security.Nodes), anonymous: true);

        // ServiceResponse<LoginModel>: tokens and the ownerdepots tree
        app.Post("/api/Login", c => Reply.Row(c.Store.Security.SignIn(c.Body<LoginModelQuery>())), anonymous: true);

        // ServiceResponse<LoginModel> with a new token pair; any refusal, even a bad body, is a 401
        app.Post("/api/RefreshToken", c =>
        {
            RefreshTokenQuery q;
            try { q = c.Body<RefreshTokenQuery>(); }
            catch (Refusal) { q = null; }
            return Reply.Row(c.Store.Security.Refresh(q));
        }, anonymous: true);

        // ServiceResponse<LoginModel> of the admin user
        app.Post("/api/LoginByAdmin", c => Reply.Row(c.Store.Security.SignInAdmin(c.Body<LoginAdminModelQuery>())));
    }
}
