namespace Brateria.Common.Crosscutting.Interfaces;

/// <summary>
/// Builds a TResult from a TSource.
/// </summary>
public interface ICreator<TSource, TResult>
{
    ValueTask<TResult> CreateAsync(TSource source);
}

/// <summary>
/// The source of the current time that the creators are given.
/// </summary>
public interface ITimestampProvider
{
}
