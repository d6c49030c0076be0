// Stand-in for the client's UIOperateExtend: the size a title or honour is shown at.
namespace Dalnoro.Enums
{
    public enum UIOperateExtend : byte
    {
        Medium,
    }
}
