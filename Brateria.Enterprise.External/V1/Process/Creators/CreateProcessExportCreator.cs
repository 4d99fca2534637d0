/*
 * Builds a new Process record from an export request, following the same pattern as the plain
 * create path but stricter and with more fixed values. It needs a DossierId as well as the
 * project, account and workflow IDs. It always uses priority 5 and sets no group or access label.
 * All five time fields share one local clock reading, and the version comes from this assembly's
 * file version.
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
    internal class CreateProcessExportCreator : ICreator<CreateProcessExportRequestDto, CECommon.Structures.Process>
    {
        public CreateProcessExportCreator(ITimestampProvider timestampProvider) { }

        public async ValueTask<CECommon.Structures.Process> CreateAsync(CreateProcessExportRequestDto source)
        {
            if (source == null)
                throw new RequiredPropertyIsNullException(nameof(Process));

            if (source.ProjectId is null)
                throw new RequiredPropertyIsNullException(nameof(source.ProjectId));

            if (source.AccountId is null)
                throw new RequiredPropertyIsNullException(nameof(source.AccountId));

            if (source.WorkflowId is null)
                throw new RequiredPropertyIsNullException(nameof(source.WorkflowId));

            // DossierId is required here because it is the one request value written into the tag
            // description below.
            if (source.DossierId is null)
                throw new RequiredPropertyIsNullException(nameof(source.DossierId));

            DateTime importTime = DateTime.Now;              
            FileVersionInfo FvInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            
            // The DossierId is kept only inside ProcessTagDescription: a DossierId of 42 yields
            // the text "DossierId: 42". Priority is fixed at 5 whatever the request holds.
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
                Priority = 5,
                ActivityState = ActivityStates.Inactive,
                ProcessState = ProcessStates.ProcessedAuto,
                Version = FvInfo.FileVersion,
                ProcessTagDescription = $"DossierId: {source.DossierId}",
                IsDossierManagerProcess = true
            };
        }
    }
}
