namespace CECommon.Structures;

/// <summary>
/// A stored component that accounts refer to.
/// </summary>
public class ComponentBlob
{
    public int Id { get; set; }
    public List<Accounts> Accounts { get; set; } = [];
}
