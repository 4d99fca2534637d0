/*
 * Validates a CreateProcessCommand by running CreateProcessRequestDtoValidator on its Process. The
 * nested rules apply only when Process is present, so a command whose Process is null passes this
 * rule.
 */
using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators
{
    internal class CreateProcessCommandValidator : AbstractValidator<CreateProcessCommand>
    {
        public CreateProcessCommandValidator()
        {
            RuleFor(command => command.Process)
                .SetValidator(new CreateProcessRequestDtoValidator()!)
                .When(command => command.Process != null);
        }
    }
}
