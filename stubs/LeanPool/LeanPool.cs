// Stand-in for Lean Pool: the game imports Lean.Pool and calls nothing from it.
namespace Lean.Pool
{
    public class LeanPool
    {
    }
}
