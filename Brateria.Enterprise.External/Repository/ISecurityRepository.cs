/*
 * Security data access: adds users, and reads users with roles, role claims, groups and tenant ids
 * by external or tenant-scoped keys.
 */
using CECommon.Structures;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brateria.Enterprise.External.Repository
{
	public interface ISecurityRepository
	{
		Task<SecurityUser> CreateUserAsync(SecurityUser user);
		Task<SecurityUser> GetUserByIdWithRolesAsync(string id, string tenantId);
		Task<List<SecurityRoleClaim>> GetRoleClaimsByIdAsync(int roleId);
		Task<SecurityGroup> GetSecurityGroupByIdAndTenantAsync(string groupId, string tenantId);
		Task<int?> GetTenantByExternalIdAsync(string tenantId);
	}
}
