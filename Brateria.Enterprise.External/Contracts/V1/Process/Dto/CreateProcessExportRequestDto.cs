namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// A new process for a dossier's export, which the Files service serves in PartCount parts.
/// </summary>
public class CreateProcessExportRequestDto
{
    public int? ProjectId { get; set; }
    public int? AccountId { get; set; }
    public int? WorkflowId { get; set; }
    public int? DossierId { get; set; }
    public string? DossierName { get; set; }
    public int? CaseId { get; set; }
    public Guid? VirtualTenantId { get; set; }
    public string? FileName { get; set; }
    public int? PartCount { get; set; }
}
