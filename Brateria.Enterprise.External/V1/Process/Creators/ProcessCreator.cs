/*
 * Maps a stored Process to the GetProcessResponseDto returned by the API. Each field is copied
 * under its response name, e.g. WorkflowId becomes FlowId and StartProcessTime becomes
 * CreatedDateTime.
 */
using Brateria.Common.Crosscutting.Attributes.ServiceLifetime;
using Brateria.Common.Crosscutting.Interfaces;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using System;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.V1.Process.Creators;

[ScopedLifetime]
internal class ProcessCreator : ICreator<CECommon.Structures.Process, GetProcessResponseDto>
{
    public async ValueTask<GetProcessResponseDto> CreateAsync(CECommon.Structures.Process source)
    {
        // The document counts are fixed at one document and zero errors, whatever the source
        // holds.
        var response = new GetProcessResponseDto
        {
            Id = source.Id,
            ProjectId = source.ProjectId,
            AccountId = source.AccountId,
            FlowId = source.WorkflowId,
            AccessLabel = source.AccessLabel,
            CallbackUrl = source.CallbackUri,
            CreatedDateTime = source.StartProcessTime,
            DocumentCount = 1,
            DocumentCountError = 0,
            Note = source.ProcessNote,
            Priority = source.Priority,
            Tag1 = source.ProcessTag1,
            Tag2 = source.ProcessTag2,
            Tag3 = source.ProcessTag3,
            Tag4 = source.ProcessTag4,
            Tag5 = source.ProcessTag5,
            TagDescription = source.ProcessTagDescription,
            Version = source.Version
        };

        return response;
    }
}
