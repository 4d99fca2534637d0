/*
 * Runs as a MediatR pipeline step: each validator registered for the request type runs in turn,
 * their failures are gathered, and next reaches the handler only when none failed; otherwise one
 * CustomValidationException is thrown, which Program.cs answers as 400.
 */
using FluentValidation;
using MediatR;
using Brateria.Enterprise.External.Exceptions;

namespace Brateria.Enterprise.External.Extensions;

/// <summary>
/// Runs the request's validators before its handler, and throws their failures as one
/// CustomValidationException.
/// </summary>
public class ValidationBehaviour<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : notnull
{
    private readonly IEnumerable<IValidator<TRequest>> _validators;

    public ValidationBehaviour(IEnumerable<IValidator<TRequest>> validators)
    {
        _validators = validators;
    }

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
    {
        var errors = new List<ValidationError>();
        foreach (var validator in _validators)
        {
            var result = await validator.ValidateAsync(request, cancellationToken);
            errors.AddRange(result.Errors.Select(failure => new ValidationError(failure.PropertyName, failure.ErrorMessage)));
        }

        // With no validators registered the list stays empty and the request passes straight to
        // the handler.
        if (errors.Count > 0)
        {
            throw new CustomValidationException(errors);
        }

        return await next();
    }
}
