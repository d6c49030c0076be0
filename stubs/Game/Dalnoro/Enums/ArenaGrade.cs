// Stand-in for the client's ArenaGrade: the arena grades.

namespace Dalnoro.Enums
{
    public enum ArenaGrade : byte
    {
        None = 0,
    }
}
