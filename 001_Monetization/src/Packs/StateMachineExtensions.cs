using Stateless;
using Stateless.Graph;

namespace Monetization.Packs
{
    /// <summary>
    /// The machine's states and transitions as a DOT graph, drawn by Stateless's UmlDotGraph.
    /// </summary>
    internal static class StateMachineExtensions
    {
        public static string ToDotGraph<TState, TTrigger>(this StateMachine<TState, TTrigger> stateMachine)
        {
            return UmlDotGraph.Format(stateMachine.GetInfo());
        }
    }
}
