/*
 * Contract for checking required and optional paths, each tagged with a field name and optional
 * context roots, and for joining relative segments onto a base path.
 */
namespace Brateria.Enterprise.External.Services;

public interface IDossierManagerSharedFileStorePathGuard
{
    string ValidateRequiredPath(string fieldName, string path, params string[] contextualRoots);

    string ValidateOptionalPath(string fieldName, string path, params string[] contextualRoots);

    string CombineTrustedPath(string fieldName, string trustedBasePath, params string[] relativeSegments);
}
