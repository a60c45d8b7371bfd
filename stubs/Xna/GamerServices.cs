// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices, which MonoGame does not have: the
// console's system overlay (Guide), which is never shown here.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsVisible { get { return false; } }
    }
}
