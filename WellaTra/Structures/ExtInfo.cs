namespace CECommon.Structures;

/// <summary>
/// Extra information shared with users, per batch.
/// </summary>
public class ExtInfo
{
    public int Id { get; set; }
    public List<ExtInfoUser> ExtInfoUsers { get; set; } = [];
}

/// <summary>
/// Links an ExtInfo to a user, per batch state.
/// </summary>
public class ExtInfoUser
{
    public int ExtInfoId { get; set; }
    public ExtInfo Info { get; set; } = null!;
    public int UserId { get; set; }
    public SecurityUser User { get; set; } = null!;
    public bool BatchClosed { get; set; }
}

/// <summary>
/// A file known by its path and hash.
/// </summary>
public class ExtInfoFile
{
    public int Id { get; set; }
    public string Filepath { get; set; } = null!;
    public string? Hash { get; set; }
}
