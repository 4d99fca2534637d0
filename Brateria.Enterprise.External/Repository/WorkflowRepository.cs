/*
 * Workflow queries over the scoped context. The lookup by id and the account check only see
 * workflows that are active and visible to the API. The global check requires the workflow to be
 * active but not visible to the API.
 */
using CECommon.Structures;
using WellaTra;
using Microsoft.EntityFrameworkCore;
using Brateria.Common.Crosscutting.Attributes.ServiceLifetime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.Repository
{
	[ScopedLifetime]
	internal class WorkflowRepository : IWorkflowRepository
	{
		readonly ISqlDbContext _sqlDbContext;

		public WorkflowRepository(ISqlDbContext sqlDbContext)
		{
			_sqlDbContext = sqlDbContext;
		}

        public async Task<IEnumerable<Workflows>> GetAllWorkflows()
        {
			var workflows = await _sqlDbContext.Workflows.ToListAsync();

			return workflows;
        }

        public async Task<Workflows> GetByIdWithProjectAsync(int id)
		{
			// An inactive or hidden workflow returns null, the same as an unknown id.
			return await _sqlDbContext.Workflows.Where(p=> p.IsActive && p.IsApiVisible).Include(p => p.Project).FirstOrDefaultAsync(a => a.Id == id);
		}

		public async Task<bool> ExistsWithAccountAsync(int workflowId, Guid accountId)
		{
			// The account's Guid is compared in its default string form, lowercase with hyphens.
			return await _sqlDbContext.Workflows.AnyAsync(a => a.Id == workflowId && a.AccountGuids.Contains(accountId.ToString()) && a.IsActive && a.IsApiVisible);
		}

		public async Task<bool> IsWorkflowGlobalAsync(int workflowId)
		{
			return await _sqlDbContext.Workflows.AnyAsync(a => a.Id == workflowId && a.IsActive && a.IsGlobal);
		}
	}
}
