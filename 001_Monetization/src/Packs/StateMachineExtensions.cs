using Stateless;
using Stateless.Graph;

namespace Monetization.Packs
{
    /// <summary>
    /// The DOT export that Stateless now keeps in UmlDotGraph, under the name the machines call.
    /// </summary>
    internal static class StateMachineExtensions
    {
        public static string ToDotGraph<TState, TTrigger>(this StateMachine<TState, TTrigger> stateMachine)
        {
            return UmlDotGraph.Format(stateMachine.GetInfo());
        }
    }
}
