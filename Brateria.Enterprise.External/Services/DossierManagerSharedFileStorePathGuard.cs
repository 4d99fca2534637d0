using Brateria.Enterprise.External.Exceptions;

namespace Brateria.Enterprise.External.Services;

public class DossierManagerSharedFileStorePathGuard : IDossierManagerSharedFileStorePathGuard
{
    private static readonly StringComparison PathComparison =
        OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

    /// <summary>
    /// Returns the full path when it is given, exists, and lies inside one of the roots.
    /// </summary>
    public string ValidateRequiredPath(string fieldName, string path, params string[] contextualRoots)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            throw new CustomValidationException(fieldName, "A path is required.");
        }

        string fullPath = Path.GetFullPath(path);
        if (!File.Exists(fullPath) && !Directory.Exists(fullPath))
        {
            throw new CustomValidationException(fieldName, "The path does not exist.");
        }

        if (!contextualRoots.Any(root => !string.IsNullOrWhiteSpace(root) && IsInside(fullPath, root)))
        {
            throw new CustomValidationException(fieldName, "The path lies outside the shared file store.");
        }

        return fullPath;
    }

    /// <summary>
    /// A blank path is returned as it is; any other is checked as a required one.
    /// </summary>
    public string ValidateOptionalPath(string fieldName, string path, params string[] contextualRoots)
    {
        return string.IsNullOrWhiteSpace(path) ? path : ValidateRequiredPath(fieldName, path, contextualRoots);
    }

    /// <summary>
    /// Combines the segments under the trusted base, and refuses a result that leaves it.
    /// </summary>
    public string CombineTrustedPath(string fieldName, string trustedBasePath, params string[] relativeSegments)
    {
        string fullPath = Path.GetFullPath(Path.Combine([trustedBasePath, .. relativeSegments]));
        if (!IsInside(fullPath, trustedBasePath))
        {
            throw new CustomValidationException(fieldName, "The path lies outside the shared file store.");
        }

        return fullPath;
    }

    private static bool IsInside(string fullPath, string root)
    {
        string rootPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(root)) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(rootPath, PathComparison);
    }
}
