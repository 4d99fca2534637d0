/*
 * Declares an asynchronous contract for building document processes from three request kinds, a
 * new process, a reprocess and an export, each also given an account, a workflow and a working
 * folder.
 */
using CECommon.Interfaces;
using Brateria.Enterprise.External.Contracts.V1.Process.Dto;

namespace Brateria.Enterprise.External.V1.Process.Creators;

public interface IDocProcessCreator
{
    Task<IDocumentProcess> CreateDocProcessAsync(CreateProcessRequestDto req, Guid accountGuid, Guid workflowGuid, string workingFolder);
    Task<IDocumentProcess> CreateDocProcessReprocessAsync(CreateProcessReprocessRequestDto req, Guid accountGuid, Guid workflowGuid, string workingFolder);
    Task<IDocumentProcess> CreateDocProcessExportAsync(CreateProcessExportRequestDto req, Guid accountGuid, Guid workflowGuid, string workingFolder);
}
