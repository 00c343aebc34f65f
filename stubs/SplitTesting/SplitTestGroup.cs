// Stand-in for the host program's split-test group: equal to the Groups member of the same name.
using System;

namespace SplitTesting
{
    public struct SplitTestGroup
    {
        private readonly string _name;

        public SplitTestGroup(string name)
        {
            _name = name;
        }

        public static bool operator ==(SplitTestGroup group, Enum member)
        {
            return string.Equals(group._name, member.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public static bool operator !=(SplitTestGroup group, Enum member)
        {
            return !(group == member);
        }

        public override bool Equals(object obj)
        {
            return obj is SplitTestGroup && ((SplitTestGroup) obj)._name == _name;
        }

        public override int GetHashCode()
        {
            return _name == null ? 0 : _name.GetHashCode();
        }
    }
}
