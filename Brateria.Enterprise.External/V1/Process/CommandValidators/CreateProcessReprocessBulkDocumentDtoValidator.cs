using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators;

/// <summary>
/// Represents a validator for the <see cref="CreateProcessReprocessBulkDocumentDto"/> class,
/// to define and enforce validation rules for its properties.
/// </summary>
internal class CreateProcessReprocessBulkDocumentDtoValidator : AbstractValidator<CreateProcessReprocessBulkDocumentDto>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateProcessReprocessBulkDocumentDtoValidator"/> class.
    /// <br /><br />
    /// This constructor defines validation rules for the properties of the
    /// <see cref="CreateProcessReprocessBulkDocumentDto"/> object. These rules enforce conditions
    /// such as non-empty values, value ranges, and other domain-specific constraints.
    /// </summary>
    public CreateProcessReprocessBulkDocumentDtoValidator()
    {
        // NotEmpty rejects null, empty and whitespace-only strings for these paths and names.
        RuleFor(request => request.MetaDataPath).NotEmpty();
        RuleFor(request => request.UserFileName).NotEmpty();
        RuleFor(request => request.PdfFilePath).NotEmpty();
        // For a Guid, NotEmpty already rejects Guid.Empty, so NotEqual repeats that check and
        // reports a second message for the same value.
        RuleFor(request => request.DossierDocumentId).NotEmpty().NotEqual(Guid.Empty);
        // TagDescription must be non-empty and at most 200 characters; 201 characters fail.
        RuleFor(request => request.TagDescription).NotEmpty().MaximumLength(200);
    }
}
