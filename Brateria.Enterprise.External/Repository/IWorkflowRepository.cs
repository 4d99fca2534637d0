/*
 * Workflow reads: one by id with its project, all workflows, and checks for account access and for
 * the global flag.
 */
using CECommon.Structures;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.Repository
{
	public interface IWorkflowRepository
	{
		Task<Workflows> GetByIdWithProjectAsync(int id);
		Task<IEnumerable<Workflows>> GetAllWorkflows();
		Task<bool> ExistsWithAccountAsync(int workflowId, Guid accountId);
		Task<bool> IsWorkflowGlobalAsync(int workflowId);
    }
}
