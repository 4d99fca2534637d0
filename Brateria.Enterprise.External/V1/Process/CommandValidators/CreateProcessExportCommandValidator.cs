using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using CreateProcessRequestDtoValidator = Brateria.Enterprise.External.V1.Process.CommandValidators.CreateProcessRequestDtoValidator;
using CreateProcessReprocessRequestDtoValidator = Brateria.Enterprise.External.V1.Process.CommandValidators.CreateProcessReprocessRequestDtoValidator;
using CreateProcessExportRequestDtoValidator = Brateria.Enterprise.External.V1.Process.CommandValidators.CreateProcessExportRequestDtoValidator;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators
{
    internal class CreateProcessExportCommandValidator : AbstractValidator<CreateProcessExportCommand>
    {
        public CreateProcessExportCommandValidator()
        {
            // A null Process gets no nested validation here, so a command without a body passes
            // this validator.
            RuleFor(command => command.Process)
                .SetValidator(new CreateProcessExportRequestDtoValidator()!)
                .When(command => command.Process != null);
        }
    }
}
