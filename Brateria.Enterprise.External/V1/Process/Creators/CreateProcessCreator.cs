/*
 * Builds a new Process record from a create-process request. The request and its ProjectId,
 * AccountId and WorkflowId must be present. The record's Version comes from the running assembly's
 * file version. It starts inactive in ProcessedAuto state, with zero license counts and the
 * dossier manager flag set.
 */
using CECommon;
using CECommon.Structures;
using Brateria.Common.Crosscutting.Attributes.ServiceLifetime;
using Brateria.Common.Crosscutting.Exceptions;
using Brateria.Common.Crosscutting.Interfaces;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;
using System.Diagnostics;
using System.Reflection;

namespace Brateria.Enterprise.External.V1.Process.Creators
{
    [ScopedLifetime]
    internal class CreateProcessCreator : ICreator<CreateProcessRequestDto, CECommon.Structures.Process>
    {
        public CreateProcessCreator(ITimestampProvider timestampProvider) { }

        public async ValueTask<CECommon.Structures.Process> CreateAsync(CreateProcessRequestDto source)
        {
            // A null request is rejected first, so the property checks below never dereference
            // null. The three IDs are then checked in order, and the first missing one is the one
            // reported.
            if (source == null)
                throw new RequiredPropertyIsNullException(nameof(Process));

            if (source.ProjectId is null)
                throw new RequiredPropertyIsNullException(nameof(source.ProjectId));

            if (source.AccountId is null)
                throw new RequiredPropertyIsNullException(nameof(source.AccountId));

            if (source.WorkflowId is null)
                throw new RequiredPropertyIsNullException(nameof(source.WorkflowId));

            // One local-clock reading is shared by all five time fields, so a new process starts
            // with its start, end and last-update times exactly equal.
            DateTime importTime = DateTime.Now;              
            FileVersionInfo FvInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            
            // Priority falls back to 5 only when the request leaves it null: a request with
            // Priority 2 keeps 2, and one without gets 5.
            return new CECommon.Structures.Process
            {
                ProjectId = source.ProjectId,
                AccountId = source.AccountId,
                WorkflowId = source.WorkflowId,
                StartDownloadTime = importTime,
                StartProcessTime = importTime,
                EndDownloadTime = importTime,
                EndProcessTime = importTime,
                LastUpdateTime = importTime,
                LicenseCount = 0,
                AdvLicenseCount = 0,
                Priority = source.Priority ?? 5,
                GroupId = source.GroupId,
                ActivityState = ActivityStates.Inactive,
                ProcessState = ProcessStates.ProcessedAuto,
                Version = FvInfo.FileVersion,
                ProcessTagDescription = source.TagDescription,
                AccessLabel = source.AccessLabel,
                IsDossierManagerProcess = true
            };
        }
    }
}
