/*
 * Pairs a field name with the message saying why its value was rejected.
 */
namespace Brateria.Enterprise.External.Exceptions;

public class ValidationError
{
    public string Field { get; set; }
    public string Message { get; set; }
    public ValidationError(string field, string message)
    {
        Field = field;
        Message = message;
    }
}
