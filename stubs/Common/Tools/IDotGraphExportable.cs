// Stand-in for the host program's Common.Tools.IDotGraphExportable: a state machine that can draw itself as a DOT graph.
namespace Common.Tools
{
    public interface IDotGraphExportable
    {
        string ExportToDotGraph();
    }
}
