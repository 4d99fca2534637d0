/*
 * Validates a create-process request. The ids must not be zero and the dossier document id must
 * not be the empty Guid. An access label, when given, must not be empty. NotEqual lets null
 * through, so absent project, account and workflow ids are left to the handler's checks.
 */
using System;
using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.V1.Process.CommandValidators
{
    internal class CreateProcessRequestDtoValidator : AbstractValidator<CreateProcessRequestDto>
    {
        public CreateProcessRequestDtoValidator()
        {
            RuleFor(request => request.ProjectId).NotEqual(0);
            RuleFor(request => request.AccountId).NotEqual(0);
            RuleFor(request => request.WorkflowId).NotEqual(0);
            RuleFor(request => request.DossierId).NotEqual(0);
            RuleFor(request => request.DossierDocumentId).NotEqual(Guid.Empty);
            RuleFor(request => request.DossierDocumentIdInt).NotEqual(0);
            When(request => request.AccessLabel != null, () =>
            {
                RuleFor(request => request.AccessLabel).NotEmpty();
            });
        }
    }
}
