using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators;

/// <summary>
/// Represents a validator for the <see cref="CreateProcessReprocessRequestDto"/> class,
/// to define and enforce validation rules for its properties.
/// </summary>
internal class CreateProcessReprocessRequestDtoValidator : AbstractValidator<CreateProcessReprocessRequestDto>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateProcessReprocessRequestDtoValidator"/> class.
    /// <br /><br />
    /// This constructor defines validation rules for the properties of the
    /// <see cref="CreateProcessReprocessRequestDto"/> object. These rules enforce conditions
    /// such as non-empty values, value ranges, and other domain-specific constraints.
    /// </summary>
    public CreateProcessReprocessRequestDtoValidator()
    {
        // Only zero is rejected, so negative identifiers pass these rules.
        RuleFor(request => request.ProjectId).NotEqual(0);
        RuleFor(request => request.AccountId).NotEqual(0);
        RuleFor(request => request.WorkflowId).NotEqual(0);
        RuleFor(request => request.DossierId).NotEqual(0);
        // DossierDocumentId must not be Guid.Empty.
        RuleFor(request => request.DossierDocumentId).NotEqual(Guid.Empty);

        // AccessLabel may be omitted, but when it is sent it must not be empty or whitespace.
        When(request => request.AccessLabel != null, () => {
            RuleFor(request => request.AccessLabel).NotEmpty();
        });
    }
}
