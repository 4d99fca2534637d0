/*
 * Rejects a GetProcessByIdQuery whose Id is 0; a null Id passes this rule and is stopped by the
 * handler.
 */
using FluentValidation;
using Brateria.Enterprise.External.Contracts.V1.Process.Query;

namespace Brateria.Enterprise.External.V1.Process.QueryValidators
{
    internal class GetProcessByIdQueryValidator : AbstractValidator<GetProcessByIdQuery>
    {
        public GetProcessByIdQueryValidator()
        {
            RuleFor(query => query.Id).NotEqual(0);
        }
    }
}
