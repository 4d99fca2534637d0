/*
 * The process as read back: Id, CreatedDateTime, DocumentCount, DocumentCountError and Priority
 * are not nullable and always carry a value, zero or the default date when unset, while project,
 * account and flow ids, the label, note, tags and version may be null.
 */
namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// A process as the API answers it.
/// </summary>
public class GetProcessResponseDto
{
    public int Id { get; set; }
    public int? ProjectId { get; set; }
    public int? AccountId { get; set; }
    public int? FlowId { get; set; }
    public string? AccessLabel { get; set; }
    public string? CallbackUrl { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public int DocumentCount { get; set; }
    public int DocumentCountError { get; set; }
    public string? Note { get; set; }
    public int Priority { get; set; }
    public string? Tag1 { get; set; }
    public string? Tag2 { get; set; }
    public string? Tag3 { get; set; }
    public string? Tag4 { get; set; }
    public string? Tag5 { get; set; }
    public string? TagDescription { get; set; }
    public string? Version { get; set; }
}
