/*
 * Supplies the display name of the user calling the API.
 */
namespace Brateria.Enterprise.External.Services
{
    public interface IApiCallerContext
    {
        string GetUserDisplayName();
    }
}
