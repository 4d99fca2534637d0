namespace CECommon.Structures;

/// <summary>
/// A service slot on a host, with the actions pending for it.
/// </summary>
public class Services
{
    public int Id { get; set; }
    public Guid ServerGuid { get; set; }
    public int ServiceIndex { get; set; }
    public int ServiceType { get; set; }
    public string? HostName { get; set; }
    public string? IpV4Address { get; set; }
    public string? IpV6Address { get; set; }
    public bool IsAbortPending { get; set; }
    public bool IsRestartPending { get; set; }
    public bool IsStartPending { get; set; }
    public bool IsStopPending { get; set; }
    public List<Process> Processes { get; set; } = [];
    public List<StatsProcess> StatsProcesses { get; set; } = [];
}
