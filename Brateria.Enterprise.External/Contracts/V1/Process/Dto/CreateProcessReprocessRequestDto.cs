/*
 * Holds, for a single document, exactly the union of the bulk request's shared settings and one
 * CreateProcessReprocessBulkDocumentDto, so every field of those two types has a namesake here.
 */
namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// Reprocessing of one dossier document from its metadata folder and its PDF.
/// </summary>
public class CreateProcessReprocessRequestDto
{
    public int? ProjectId { get; set; }
    public int? AccountId { get; set; }
    public int? WorkflowId { get; set; }
    public int? DossierId { get; set; }
    public string? DossierName { get; set; }
    public Guid? DossierDocumentId { get; set; }
    public int? DossierDocumentIdInt { get; set; }
    public Guid? DossierDocumentParentId { get; set; }
    public Guid? VirtualTenantId { get; set; }
    public string? TransactionId { get; set; }
    public string? MetaDataPath { get; set; }
    public string? PdfFilePath { get; set; }
    public string? UserFileName { get; set; }
    public string? TagDescription { get; set; }
    public string? DocumentTags { get; set; }
    public string? AccessLabel { get; set; }
    public int? OldState { get; set; }
    /// <summary>
    /// IsExcluded, IsParent and SkipValidationWhenValid are plain bool, so a request that omits
    /// them reads as false, whereas an omitted nullable field stays null.
    /// </summary>
    public bool IsExcluded { get; set; }
    public bool IsParent { get; set; }
    public int? Priority { get; set; }
    public Guid? GroupId { get; set; }
    public bool SkipValidationWhenValid { get; set; }
}
