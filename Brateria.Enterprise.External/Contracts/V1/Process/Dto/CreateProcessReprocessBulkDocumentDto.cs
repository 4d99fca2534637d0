/*
 * Carries the fields that vary per document in a bulk reprocess request; the project, account,
 * workflow, dossier, tenant, transaction, priority, group and validation settings sit once on
 * CreateProcessReprocessBulkRequestDto and apply to each.
 */
namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// One document of a bulk reprocessing request.
/// </summary>
public class CreateProcessReprocessBulkDocumentDto
{
    public Guid? DossierDocumentId { get; set; }
    public int? DossierDocumentIdInt { get; set; }
    public Guid? DossierDocumentParentId { get; set; }
    public string? MetaDataPath { get; set; }
    public string? PdfFilePath { get; set; }
    public string? UserFileName { get; set; }
    public string? TagDescription { get; set; }
    public string? DocumentTags { get; set; }
    public int? OldState { get; set; }
    public bool IsExcluded { get; set; }
    public bool IsParent { get; set; }
}
