/*
 * Read-only Entity Framework queries over projects through the scoped context. The
 * [ScopedLifetime] scan registers this class under IProjectRepository.
 */
using CECommon.Structures;
using WellaTra;
using Microsoft.EntityFrameworkCore;
using Brateria.Common.Crosscutting.Attributes.ServiceLifetime;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.Repository
{
	[ScopedLifetime]
	internal class ProjectRepository : IProjectRepository
	{
		readonly ISqlDbContext _sqlDbContext;

		public ProjectRepository(ISqlDbContext sqlDbContext)
		{
			_sqlDbContext = sqlDbContext;
		}

        public async Task<IEnumerable<Projects>> GetAllProjects()
        {
	        var  projects = await _sqlDbContext.Projects.ToListAsync();
	        return projects;
        }

        public async Task<Projects> GetByIdAsync(int id)
		{
			// Returns null when no project has this id.
			return await _sqlDbContext.Projects.FirstOrDefaultAsync(a => a.Id == id);
		}
	}
}
