/*
 * Entity Framework access to users, role claims, groups and tenants. Lookups are scoped by the
 * external tenant id string, and each single-row read returns null when nothing matches.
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
	internal class SecurityRepository : ISecurityRepository
	{
		readonly ISqlDbContext _sqlDbContext;

		public SecurityRepository(ISqlDbContext sqlDbContext)
		{
			_sqlDbContext = sqlDbContext;
		}

		public async Task<SecurityUser> CreateUserAsync(SecurityUser user)
		{
			_sqlDbContext.SecurityUsers.Add(user);
			await _sqlDbContext.SaveChangesAsync();

			// The same instance is returned, with any database-generated values filled in by the
			// save.
			return user;
		}

		public async Task<SecurityUser> GetUserByIdWithRolesAsync(string id, string tenantId)
		{
			// A match needs both the external user id and the tenant. Roles are loaded too, so the
			// caller can check them without another query.
			return await _sqlDbContext.SecurityUsers.Include(p => p.UserRoles).FirstOrDefaultAsync(p => p.UserExtId.Equals(id) && p.TenantId == tenantId);
		}

		public async Task<List<SecurityRoleClaim>> GetRoleClaimsByIdAsync(int roleId)
		{
			return await _sqlDbContext.SecurityRoleClaims.Where(p => p.Role.Id == roleId).ToListAsync();
		}

		public async Task<SecurityGroup> GetSecurityGroupByIdAndTenantAsync(string groupId, string tenantId)
		{
			// Locked groups are filtered out, so a locked group reads as null just like a missing
			// one.
			return await _sqlDbContext.SecurityGroups.Include(p => p.GroupRoles).FirstOrDefaultAsync(p => p.GroupExtId == groupId && p.TenantId == tenantId && !p.IsLocked);
		}

		public async Task<int?> GetTenantByExternalIdAsync(string tenantId)
		{
			// The cast to int? makes a missing tenant come back as null instead of 0.
			var tenant = await _sqlDbContext.Tenants.Where(p => p.TenantId == tenantId).Select(p => (int?)p.Id).FirstOrDefaultAsync();
			return tenant;
		}
	}
}
