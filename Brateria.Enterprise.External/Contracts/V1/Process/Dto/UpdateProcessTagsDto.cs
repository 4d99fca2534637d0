namespace Brateria.Enterprise.External.Contracts.V1.Process.Dto;

/// <summary>
/// The new tag description and tags of a process.
/// </summary>
public class UpdateProcessTagsDto
{
    public int? Id { get; set; }
    public string? ProcessTagDescription { get; set; }
    public string? ProcessTag1 { get; set; }
    public string? ProcessTag2 { get; set; }
    public string? ProcessTag3 { get; set; }
    public string? ProcessTag4 { get; set; }
    public string? ProcessTag5 { get; set; }
}
