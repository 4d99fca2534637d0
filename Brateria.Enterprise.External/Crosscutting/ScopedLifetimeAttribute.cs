namespace Brateria.Common.Crosscutting.Attributes.ServiceLifetime;

/// <summary>
/// Marks a class that the start registers as scoped under each of its interfaces.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class ScopedLifetimeAttribute : Attribute
{
}
