/// <summary>
/// Holds a main and a default type and id, filled from the rewarded-ad info.
/// </summary>
public class RewardedInfor
{
    public string default_type;
    public string main_type;
    public string main_id;
    public string default_id;
}
