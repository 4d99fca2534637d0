namespace Brateria.Enterprise.External.Resources;

/// <summary>
/// The messages of the errors the handlers, validators and repositories raise; {0} takes the id.
/// </summary>
public static class ExceptionMessages
{
    public const string AccountWithIdDoesNotExist = "Account with id {0} does not exist.";
    public const string WorkflowWithIdDoesNotExist = "Workflow with id {0} does not exist.";
    public const string AccountAndFlowMustHaveSameProject = "Account and workflow must belong to the same project.";
    public const string ProcessWithIdDoesNotExist = "Process with id {0} does not exist.";
    public const string ProcessWithIdDoesNotExistAnymore = "Process with id {0} does not exist anymore.";
}
