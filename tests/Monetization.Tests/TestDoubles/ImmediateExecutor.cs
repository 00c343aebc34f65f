using System;
using Common.Tools;

namespace Monetization.Tests.TestDoubles
{
    internal class ImmediateExecutor : IExecutor
    {
        public void Execute(Action action)
        {
            action();
        }
    }
}
