/*
 * Validates a delete-process command only when it carries an Id. That Id must not be zero and must
 * name a process the repository finds. A command without an Id passes with no rule applied.
 */
using FluentValidation;
using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Common.Crosscutting.Extensions;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;
using Brateria.Enterprise.External.Repository;
using Brateria.Enterprise.External.Resources;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators
{
    internal class DeleteProcessCommandValidator : AbstractValidator<DeleteProcessCommand>
    {
        public DeleteProcessCommandValidator(IProcessRepository processRepository)
        {
            When(dto => dto.Id.HasValue, () =>
            {
                // The Stop cascade makes a zero Id fail without running the repository lookup
                // below.
                ClassLevelCascadeMode = CascadeMode.Stop;
                RuleFor(dto => dto.Id)
                    .NotEqual(0);
                RuleFor(dto => dto)
                    .Custom((dto, context) =>
                    {
                        if (!dto.Id.HasValue)
                            throw new RequiredPropertyIsNullException("Id");
                        // Custom is synchronous, so the lookup is awaited through Result. An
                        // unknown Id such as 42 adds the not-found message formatted with 42.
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
