using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators;

/// <summary>
/// Represents a validator for the <see cref="CreateProcessReprocessCommand"/> class,
/// to define and enforce validation rules for its properties.
/// </summary>
internal class CreateProcessReprocessCommandValidator : AbstractValidator<CreateProcessReprocessCommand>
{
    public CreateProcessReprocessCommandValidator()
    {
        // A null Process passes without error, because no rule applies outside this condition.
        When(command => command.Process != null, () => {
            RuleFor(command => command.Process!)
                .SetValidator(new CreateProcessReprocessRequestDtoValidator()!);
        });
    }
}
