// Stand-in for the client's profile readers: honor and title ids from a server record.
using Dalnoro.Defined;
using Qingame.Sproto;

public static class UserInfoUtil
{
    public static uint GetHonorId(SpObject obj, string key = "HonorId")
    {
        return obj != null && obj[key] != null ? obj[key].AsUint() : 0;
    }

    // With isDefault, a missing title reads as the project's default title.
    public static uint GetTitleId(SpObject obj, string key = "TitleId", bool isDefault = true)
    {
        uint id = obj != null && obj[key] != null ? obj[key].AsUint() : 0;
        return id == 0 && isDefault ? ProjectDefined.GetInstance().titleId : id;
    }
}
