namespace CECommon;

/// <summary>
/// Where a process or one of its steps stands in the engine's queue.
/// </summary>
public enum ActivityStates
{
    Inactive,
    New,
    Pending,
    Waiting,
    Running,
    Completed
}

/// <summary>
/// The kind of work a process does.
/// </summary>
public enum ActivityTypes
{
    ProcessReordering
}

/// <summary>
/// The outcome of a process.
/// </summary>
public enum ProcessStates
{
    ProcessedAuto,
    ReorderingInProgress
}

/// <summary>
/// What an imported object was read from.
/// </summary>
public enum ImportObjectTypes
{
    File,
    ActPackage
}
