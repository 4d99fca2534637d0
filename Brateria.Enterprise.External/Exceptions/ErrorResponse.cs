/*
 * Response body holding validation errors, built either from an existing list, which it keeps as
 * given, or from a single field and message.
 */
using System.Collections.Generic;

namespace Brateria.Enterprise.External.Exceptions;

public class ErrorResponse
{
    public List<ValidationError> Errors { get; set; } = [];

    public ErrorResponse(List<ValidationError> errors)
    {
        Errors = errors;
    }

    public ErrorResponse(string field, string message)
    {
        Errors.Add(new ValidationError(field, message));
    }
}
