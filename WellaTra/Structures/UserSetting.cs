namespace CECommon.Structures;

/// <summary>
/// One named setting of a user.
/// </summary>
public class UserSetting
{
    public string SettingName { get; set; } = null!;
    public int UserId { get; set; }
    public SecurityUser User { get; set; } = null!;
}
