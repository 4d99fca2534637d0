namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// Reprocessing of several documents of one dossier; the settings here apply to each document.
/// </summary>
public class CreateProcessReprocessBulkRequestDto
{
    public int? ProjectId { get; set; }
    public int? AccountId { get; set; }
    public int? WorkflowId { get; set; }
    public int? DossierId { get; set; }
    public string? DossierName { get; set; }
    public Guid? VirtualTenantId { get; set; }
    public string? TransactionId { get; set; }
    public string? AccessLabel { get; set; }
    public int? Priority { get; set; }
    public Guid? GroupId { get; set; }
    public bool SkipValidationWhenValid { get; set; }
    public List<CreateProcessReprocessBulkDocumentDto>? Documents { get; set; }
}
