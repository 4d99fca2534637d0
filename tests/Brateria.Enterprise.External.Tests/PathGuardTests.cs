/*
 * Checks the path guard from the program's container against an ApiFactory working folder. A
 * required path must be non-blank, must exist, and must lie inside one of the given roots. A blank
 * optional path is passed through unchanged. A trusted combine may not climb out of its base. Each
 * refusal is a CustomValidationException naming the field.
 */
using Brateria.Enterprise.External.Exceptions;
using Brateria.Enterprise.External.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Brateria.Enterprise.External.Tests;

/// <summary>
/// The rules of the path guard that the program registers, which every job's paths pass.
/// </summary>
public class PathGuardTests
{
    private static IDossierManagerSharedFileStorePathGuard Guard(ApiFactory api) =>
        api.Services.CreateScope().ServiceProvider.GetRequiredService<IDossierManagerSharedFileStorePathGuard>();

    [Fact]
    public void RequiredPath_IsRefusedWhenBlankMissingOrOutsideTheRoots()
    {
        using var api = ApiFactory.Seeded();
        var guard = Guard(api);
        string inside = api.WriteFile("API/a.pdf", "%PDF");
        // wf2 starts with the same characters as wf, so this case catches a root test made by
        // string prefix alone.
        string sibling = Path.Combine(api.Root, "wf2", "b.pdf");
        Directory.CreateDirectory(Path.GetDirectoryName(sibling)!);
        File.WriteAllText(sibling, "%PDF");

        // In order: blank, missing file, sibling folder, a ".." route into that sibling, and the
        // root itself, which is a folder, not a file.
        string[] refused =
        [
            " ",
            Path.Combine(api.WorkingFolder, "API", "missing.pdf"),
            sibling,
            Path.Combine(api.WorkingFolder, "..", "wf2", "b.pdf"),
            api.WorkingFolder,
        ];
        foreach (string path in refused)
        {
            var error = Assert.Single(Assert.Throws<CustomValidationException>(() => guard.ValidateRequiredPath("FilePath", path, api.WorkingFolder)).Errors);
            Assert.Equal("FilePath", error.Field);
        }

        // With no roots given, even an existing file inside the working folder is refused.
        Assert.Throws<CustomValidationException>(() => guard.ValidateRequiredPath("FilePath", inside));
        // The ".." is resolved and the normalized path is returned. The empty first root does not
        // block a match on the next one.
        Assert.Equal(inside, guard.ValidateRequiredPath("FilePath", Path.Combine(api.WorkingFolder, "API", "..", "API", "a.pdf"), "", api.WorkingFolder));
    }

    [Fact]
    public void OptionalPath_KeepsABlankPath_AndTrustedCombine_RefusesLeavingTheBase()
    {
        using var api = ApiFactory.Seeded();
        var guard = Guard(api);

        Assert.Equal("", guard.ValidateOptionalPath("MetaDataPath", "", api.WorkingFolder));
        // A non-blank optional path must still lie under the root.
        Assert.Throws<CustomValidationException>(() => guard.ValidateOptionalPath("MetaDataPath", "/nowhere", api.WorkingFolder));
        Assert.Equal(Path.Combine(api.WorkingFolder, "z", "batch.json"), guard.CombineTrustedPath("Path", api.WorkingFolder, "z", "batch.json"));
        // The ".." leaves the base, so the combine is refused.
        Assert.Throws<CustomValidationException>(() => guard.CombineTrustedPath("Path", api.WorkingFolder, "..", "batch.json"));
    }
}
