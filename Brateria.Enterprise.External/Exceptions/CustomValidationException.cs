/*
 * Exception that carries a list of field-level validation errors. Each constructor fills Errors,
 * and Message is built from those errors when read rather than being passed to the base class.
 */
using System;
using System.Collections.Generic;

namespace Brateria.Enterprise.External.Exceptions;

public class CustomValidationException : Exception
{
    public List<ValidationError> Errors { get; private set; }

    public CustomValidationException()
    {
        Errors = [];
    }

    public CustomValidationException(string field, string message) : this(
        [
            new ValidationError(field, message)
        ])
    {
    }

    public CustomValidationException(List<ValidationError> errors)
    {
        Errors = errors ?? [];
    }

    public CustomValidationException(ValidationError error)
    {
        Errors = [error];
    }

    public override string Message
    {
        get
        {
            if (Errors.Count == 0)
            {
                return base.Message;
            }
            // Two errors, (Name, Required) and (Age, Too low), give "Name: Required; Age: Too
            // low".
            return String.Join("; ", Errors.ConvertAll(error => $"{error.Field}: {error.Message}"));
        }
    }
}
