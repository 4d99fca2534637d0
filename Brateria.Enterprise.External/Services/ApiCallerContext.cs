/*
 * Works out a display name for the current HTTP caller. A missing context or an unauthenticated
 * identity gets a fixed fallback name. Authenticated users get the first non-blank value from a
 * fixed order of claims and the identity name.
 */
using Microsoft.AspNetCore.Http;
using System.Security.Claims;

namespace Brateria.Enterprise.External.Services;

public class ApiCallerContext : IApiCallerContext
{
    private const string DefaultUserDisplayName = "DossierManager API";
    private readonly IHttpContextAccessor _httpContextAccessor;

    public ApiCallerContext(IHttpContextAccessor httpContextAccessor)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    public string GetUserDisplayName()
    {
        var user = _httpContextAccessor.HttpContext?.User;
        if (user?.Identity?.IsAuthenticated != true)
        {
            return DefaultUserDisplayName;
        }

        // Order sets priority: if "UserName" holds only whitespace but "preferred_username" has a
        // value, the latter is used; if every value is blank, the fallback is returned.
        return FirstNonEmpty(
            user.FindFirstValue("UserName"),
            user.FindFirstValue("preferred_username"),
            user.FindFirstValue(ClaimTypes.Email),
            user.FindFirstValue(ClaimTypes.Name),
            user.FindFirstValue("name"),
            user.Identity.Name,
            user.FindFirstValue("UserUniqueIdentifier")) ?? DefaultUserDisplayName;
    }

    private static string? FirstNonEmpty(params string?[] values)
    {
        return values.FirstOrDefault(value => !string.IsNullOrWhiteSpace(value));
    }
}
