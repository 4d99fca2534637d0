/*
 * Requires a delete-by-group command to carry a group id that is neither null nor the empty Guid;
 * NotEqual alone would let null pass.
 */
using System;
using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Command;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators
{
    internal class DeleteProcessesByGroupIdCommandValidator : AbstractValidator<DeleteProcessesByGroupIdCommand>
    {
        public DeleteProcessesByGroupIdCommandValidator()
        {
            RuleFor(command => command.GroupId)
                .NotNull()
                .NotEqual(Guid.Empty);
        }
    }
}
