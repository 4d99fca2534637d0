/*
 * Account lookups by numeric id: existence with active state, the global flag, and the account
 * loaded with its project.
 */
using CECommon.Structures;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.Repository
{
	public interface IAccountRepository
	{
		Task<bool> ExistsAndActiveAsync(int accountId);
		Task<Accounts> GetByIdWithProjectAsync(int id);
		Task<bool> IsAccountGlobalAsync(int accountId);
	}
}
