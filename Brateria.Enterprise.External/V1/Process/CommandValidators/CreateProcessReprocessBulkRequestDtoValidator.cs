using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators;

/// <summary>
/// Represents a validator for the <see cref="CreateProcessReprocessBulkRequestDto"/> class,
/// to define and enforce validation rules for its properties.
/// </summary>
internal class CreateProcessReprocessBulkRequestDtoValidator : AbstractValidator<CreateProcessReprocessBulkRequestDto>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateProcessReprocessBulkRequestDtoValidator"/> class.
    /// <br /><br />
    /// This constructor defines validation rules for the properties of the
    /// <see cref="CreateProcessReprocessBulkRequestDto"/> object. These rules enforce conditions
    /// such as non-empty values, value ranges, and other domain-specific constraints.
    /// </summary>
    public CreateProcessReprocessBulkRequestDtoValidator()
    {
        // NotNull fails a missing identifier and NotEqual fails an explicit zero.
        RuleFor(request => request.ProjectId).NotNull().NotEqual(0);
        RuleFor(request => request.AccountId).NotNull().NotEqual(0);
        RuleFor(request => request.WorkflowId).NotNull().NotEqual(0);
        RuleFor(request => request.DossierId).NotNull().NotEqual(0);
        RuleFor(request => request.DossierName).NotEmpty();
        // The tenant must be a non-empty Guid; NotEmpty alone already rejects Guid.Empty.
        RuleFor(request => request.VirtualTenantId).NotEmpty().NotEqual(Guid.Empty);

        // AccessLabel is optional: null passes, but a value that is given may not be empty or
        // whitespace.
        When(request => request.AccessLabel != null, () =>
        {
            RuleFor(request => request.AccessLabel).NotEmpty();
        });

        // The list must exist and contain at least one document; an empty list fails here.
        RuleFor(request => request.Documents).NotNull().NotEmpty();
        
        // The per-document rules are registered only when the list exists, so a null list yields
        // only the failure above.
        When(request => request.Documents != null, () =>
        {
            RuleForEach(request => request.Documents!).SetValidator(new CreateProcessReprocessBulkDocumentDtoValidator());
        });
    }
}
