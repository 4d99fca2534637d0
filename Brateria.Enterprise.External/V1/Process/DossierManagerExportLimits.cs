/*
 * Holds the inclusive 1 to 100 bounds for a part count, and turns a nullable count into a checked
 * int or throws.
 */
using System;

namespace Brateria.Enterprise.External.V1.Process;

internal static class DossierManagerExportLimits
{
    public const int MinPartCount = 1;
    public const int MaxPartCount = 100;

    public static int ValidatePartCount(int? partCount)
    {
        if (!partCount.HasValue)
        {
            throw new ArgumentNullException(nameof(partCount), "PartCount is required.");
        }

        // Both bounds are inclusive: 1 and 100 pass, while 0 or 101 throw with the rejected value
        // attached.
        if (partCount < MinPartCount || partCount > MaxPartCount)
            throw new ArgumentOutOfRangeException(
                nameof(partCount),
                partCount,
                $"PartCount must be between {MinPartCount} and {MaxPartCount}.");

        return partCount.Value;
    }
}
