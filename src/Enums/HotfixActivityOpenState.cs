using System;
using Dalnoro.App.Activity;

namespace Dalnoro.Enums
{
    /// <summary>
    /// The activity states the hot-fix compares with, read from the client's ActivityOpenState (Open:
    /// Activity; Shop: Over, whose shop may stay open) and from ActivityShowState (open: Show), so that
    /// either can be cast to it or compared with it.
    /// </summary>
    public struct HotfixActivityOpenState : IEquatable<HotfixActivityOpenState>
    {
        public static readonly HotfixActivityOpenState open = new HotfixActivityOpenState((int)ActivityOpenState.Activity);
        public static readonly HotfixActivityOpenState Open = open;
        public static readonly HotfixActivityOpenState Shop = new HotfixActivityOpenState((int)ActivityOpenState.Over);

        private readonly int _value;

        private HotfixActivityOpenState(int value)
        {
            _value = value;
        }

        public static implicit operator HotfixActivityOpenState(ActivityOpenState state)
        {
            return new HotfixActivityOpenState((int)state);
        }

        // A shown activity counts as open; the other show states match no open state.
        public static explicit operator HotfixActivityOpenState(ActivityShowState state)
        {
            return state == ActivityShowState.Show ? open : new HotfixActivityOpenState(int.MinValue + (int)state);
        }

        public static bool operator ==(HotfixActivityOpenState a, HotfixActivityOpenState b)
        {
            return a._value == b._value;
        }

        public static bool operator !=(HotfixActivityOpenState a, HotfixActivityOpenState b)
        {
            return a._value != b._value;
        }

        public bool Equals(HotfixActivityOpenState other)
        {
            return _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is HotfixActivityOpenState other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _value;
        }
    }
}
