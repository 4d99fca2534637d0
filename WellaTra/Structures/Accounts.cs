/*
 * Database entity of an account: AccountRepository filters on IsActive and IsGlobal, and Project,
 * though declared non-null, is filled when loaded, as GetByIdWithProjectAsync does through
 * Include; ComponentBlob may be absent.
 */
namespace CECommon.Structures;

/// <summary>
/// An account of a project, under which processes are created.
/// </summary>
public class Accounts
{
    public int Id { get; set; }
    public Guid AccountGuid { get; set; }
    public string? AccountUserName { get; set; }
    public string? AccountMailbox { get; set; }
    public bool IsActive { get; set; }
    public bool IsGlobal { get; set; }
    public int ProjectId { get; set; }
    public Projects Project { get; set; } = null!;
    public int? ComponentBlobId { get; set; }
    public ComponentBlob? ComponentBlob { get; set; }
    public List<Process> Processes { get; set; } = [];
    public List<StatsProcess> StatsProcesses { get; set; } = [];
}
