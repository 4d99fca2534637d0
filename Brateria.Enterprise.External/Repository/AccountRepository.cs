using CECommon.Structures;
using WellaTra;
using Microsoft.EntityFrameworkCore;
using Brateria.Common.Crosscutting.Attributes.ServiceLifetime;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.Repository
{
	/// <summary>
	/// Scoped, sharing the request's context.
	/// </summary>
	[ScopedLifetime]
	internal class AccountRepository : IAccountRepository
	{
		readonly ISqlDbContext _sqlDbContext;

		public AccountRepository(ISqlDbContext sqlDbContext)
		{
			_sqlDbContext = sqlDbContext;
		}

		public async Task<bool> ExistsAndActiveAsync(int accountId)
		{
			return await _sqlDbContext.Accounts.AnyAsync(a => a.Id == accountId && a.IsActive);
		}

		/// <summary>
		/// The project is loaded with the account. Returns null when no row has the id.
		/// </summary>
		public async Task<Accounts> GetByIdWithProjectAsync(int id)
		{
			return await _sqlDbContext.Accounts.Include(p => p.Project).FirstOrDefaultAsync(a => a.Id == id);
		}

		public async Task<bool> IsAccountGlobalAsync(int accountId)
		{
			// Only active and global, as for workflows.
			return await _sqlDbContext.Accounts.AnyAsync(a => a.Id == accountId && a.IsActive && a.IsGlobal);
		}
	}
}
