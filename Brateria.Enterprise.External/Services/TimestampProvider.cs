using Brateria.Common.Crosscutting.Interfaces;

namespace Brateria.Enterprise.External.Services;

/// <summary>
/// The ITimestampProvider the creators are given.
/// </summary>
public class TimestampProvider : ITimestampProvider
{
}
