using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators;

/// <summary>
/// Represents a validator for the <see cref="CreateProcessExportRequestDto"/> class,
/// to define and enforce validation rules for its properties.
/// </summary>
internal class CreateProcessExportRequestDtoValidator : AbstractValidator<CreateProcessExportRequestDto>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateProcessExportRequestDtoValidator"/> class.
    /// <br /><br />
    /// This constructor defines validation rules for the properties of the
    /// <see cref="CreateProcessExportRequestDto"/> object. These rules enforce conditions
    /// such as non-empty values, value ranges, and other domain-specific constraints.
    /// </summary>
    public CreateProcessExportRequestDtoValidator()
    {
        // Zero is rejected for each identifier; negative values pass these rules.
        RuleFor(request => request.ProjectId).NotEqual(0);
        RuleFor(request => request.AccountId).NotEqual(0);
        RuleFor(request => request.WorkflowId).NotEqual(0);
        RuleFor(request => request.DossierId).NotEqual(0);
        RuleFor(request => request.FileName).NotEmpty();
        // PartCount must be given and lie from 1 to 100 inclusive; NotNull only adds a check if
        // the property is nullable, and a value of 0 or 101 fails.
        RuleFor(request => request.PartCount).NotNull().InclusiveBetween(DossierManagerExportLimits.MinPartCount, DossierManagerExportLimits.MaxPartCount);
    }
}
