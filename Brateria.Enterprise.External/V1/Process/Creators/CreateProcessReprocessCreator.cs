/*
 * Builds a new Process record for reprocessing a dossier document. It checks the same three
 * required IDs as the create path and copies priority, group, tag description and access label the
 * same way. It also carries the document's parent ID, its excluded and parent flags, and the
 * SkipValidationWhenValid setting onto the record. Like the other creators, it starts the process
 * inactive in ProcessedAuto state, with zero license counts and one shared local time on every
 * timestamp.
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
    internal class CreateProcessReprocessCreator : ICreator<CreateProcessReprocessRequestDto, CECommon.Structures.Process>
    {
        public CreateProcessReprocessCreator(ITimestampProvider timestampProvider) { }

        public async ValueTask<CECommon.Structures.Process> CreateAsync(CreateProcessReprocessRequestDto source)
        {
            if (source == null)
                throw new RequiredPropertyIsNullException(nameof(Process));

            if (source.ProjectId is null)
                throw new RequiredPropertyIsNullException(nameof(source.ProjectId));

            if (source.AccountId is null)
                throw new RequiredPropertyIsNullException(nameof(source.AccountId));

            // Only these three IDs are enforced; the dossier document fields are copied as given,
            // without any checks.
            if (source.WorkflowId is null)
                throw new RequiredPropertyIsNullException(nameof(source.WorkflowId));
            
            DateTime importTime = DateTime.Now;              
            FileVersionInfo FvInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            
            // Priority 5 applies only when the request gives none. The request's IsExcluded and
            // IsParent flags land in DossierDocumentIsExcluded and DossierDocumentIsParent.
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
                DossierDocumentParentId = source.DossierDocumentParentId,
                DossierDocumentIsExcluded = source.IsExcluded,
                DossierDocumentIsParent = source.IsParent,
                SkipValidationWhenValid = source.SkipValidationWhenValid,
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
