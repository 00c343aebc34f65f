// Stand-in for the host program's Common.Tools.IExecutor: runs an action where the host wants it run.
using System;

namespace Common.Tools
{
    public interface IExecutor
    {
        void Execute(Action action);
    }
}
