/*
 * Validates an update-process-tags command by handing its Process DTO to a nested validator. When
 * the DTO has an Id, the nested validator requires it to be nonzero and to name a process the
 * repository finds. A null Process, or a DTO without an Id, passes these rules.
 */
using FluentValidation;
using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Common.Crosscutting.Extensions;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using Brateria.Enterprise.External.Repository;
using Brateria.Enterprise.External.Resources;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators
{
    internal class UpdateProcessCommandValidator : AbstractValidator<UpdateProcessTagsCommand>
    {
        public UpdateProcessCommandValidator(IProcessRepository processRepository)
        {
            When(command => command.Process != null, () =>
            {
                // Failures raised by the DTO validator are reported under the command's Process
                // property.
                RuleFor(command => command.Process).SetValidator(new UpdateProcessDtoValidator(processRepository));
            });

        }
    }

    internal class UpdateProcessDtoValidator : AbstractValidator<UpdateProcessTagsDto>
    {
        public UpdateProcessDtoValidator(IProcessRepository processRepository)
        {
            When(dto => dto.Id.HasValue, () =>
            {
                // The Stop cascade keeps a zero Id from reaching the repository lookup.
                ClassLevelCascadeMode = CascadeMode.Stop;
                RuleFor(dto => dto.Id)
                    .NotEqual(0);
                RuleFor(dto => dto)
                    .Custom((dto, context) =>
                    {
                        if (!dto.Id.HasValue)
                            throw new RequiredPropertyIsNullException("Id");
                        // The lookup is awaited synchronously through Result. An unknown Id such
                        // as 42 yields the not-found message formatted with 42.
                        if (processRepository.GetByIdAsync(dto.Id.Value).Result == null)
                        {
                            context.AddFailure(
                                ExceptionMessages.ProcessWithIdDoesNotExist.FormatWith(dto.Id.Value));
                        }
                    });
            });
        }
    }
}
