namespace Brateria.Common.Crosscutting.Exceptions;

/// <summary>
/// A property that a request must carry was null.
/// </summary>
public class RequiredPropertyIsNullException : Exception
{
    public string PropertyName { get; }

    public RequiredPropertyIsNullException(string propertyName)
        : base($"{propertyName} is required.")
    {
        PropertyName = propertyName;
    }
}
