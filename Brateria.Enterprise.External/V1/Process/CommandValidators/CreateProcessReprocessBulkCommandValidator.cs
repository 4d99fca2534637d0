using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators;

/// <summary>
/// Represents a validator for the <see cref="CreateProcessReprocessBulkCommand"/> class,
/// to define and enforce validation rules for its properties.
/// </summary>
internal class CreateProcessReprocessBulkCommandValidator : AbstractValidator<CreateProcessReprocessBulkCommand>
{
    public CreateProcessReprocessBulkCommandValidator()
    {
        // A null Process is rejected here, unlike the single reprocess command, which accepts it.
        RuleFor(command => command.Process)
            .NotNull();

        // The nested validator runs only when Process is present, so a missing Process yields just
        // the NotNull failure instead of a second error or a null dereference.
        When(command => command.Process != null, () =>
        {
            RuleFor(command => command.Process!)
                .SetValidator(new CreateProcessReprocessBulkRequestDtoValidator());
        });
    }
}
