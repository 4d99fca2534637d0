namespace CECommon.Structures;

/// <summary>
/// A user, known by its external id within a tenant.
/// </summary>
public class SecurityUser
{
    public int Id { get; set; }
    public string UserExtId { get; set; } = null!;
    public string? TenantId { get; set; }
    public List<SecurityUserRole> UserRoles { get; set; } = [];
    public List<UserSetting> UserSettings { get; set; } = [];
    public List<ExtInfoUser> ExtInfoUsers { get; set; } = [];
    public List<Process> Processes { get; set; } = [];
}

/// <summary>
/// A role, with its claims.
/// </summary>
public class SecurityRole
{
    public int Id { get; set; }
    public string NormalizedName { get; set; } = null!;
    public List<SecurityRoleClaim> Claims { get; set; } = [];
    public List<SecurityUserRole> UserRoles { get; set; } = [];
    public List<SecurityGroupRole> GroupRoles { get; set; } = [];
}

/// <summary>
/// A claim that a role grants.
/// </summary>
public class SecurityRoleClaim
{
    public int Id { get; set; }
    public SecurityRole Role { get; set; } = null!;
}

/// <summary>
/// Gives a user a role.
/// </summary>
public class SecurityUserRole
{
    public int UserId { get; set; }
    public SecurityUser User { get; set; } = null!;
    public int RoleId { get; set; }
    public SecurityRole Role { get; set; } = null!;
}

/// <summary>
/// A group, known by its external id within a tenant; a locked group is not used.
/// </summary>
public class SecurityGroup
{
    public int Id { get; set; }
    public string GroupExtId { get; set; } = null!;
    public string? TenantId { get; set; }
    public bool IsLocked { get; set; }
    public List<SecurityGroupRole> GroupRoles { get; set; } = [];
}

/// <summary>
/// Gives a group a role.
/// </summary>
public class SecurityGroupRole
{
    public int GroupId { get; set; }
    public SecurityGroup Group { get; set; } = null!;
    public int RoleId { get; set; }
    public SecurityRole Role { get; set; } = null!;
}

/// <summary>
/// A tenant, known by its external id.
/// </summary>
public class Tenants
{
    public int Id { get; set; }
    public string TenantId { get; set; } = null!;
}
