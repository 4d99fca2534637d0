namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// A new process for a file of the project's working folder, with its metadata as a .json file,
/// a .zip holding document.json or a folder holding document.json.
/// </summary>
public class CreateProcessRequestDto
{
    public int? ProjectId { get; set; }
    public int? AccountId { get; set; }
    public int? WorkflowId { get; set; }
    public int? DossierId { get; set; }
    public Guid? DossierDocumentId { get; set; }
    public int? DossierDocumentIdInt { get; set; }
    public Guid? VirtualTenantId { get; set; }
    public string? SubSetId { get; set; }
    public string? TransactionId { get; set; }
    public string? FilePath { get; set; }
    public string? MetaDataPath { get; set; }
    public string? MetadataFields { get; set; }
    public string? OriginalFileName { get; set; }
    public string? UserFileName { get; set; }
    public string? TagDescription { get; set; }
    public string? DocumentTags { get; set; }
    public string? AccessLabel { get; set; }
    public int? Priority { get; set; }
    public Guid? GroupId { get; set; }
}
