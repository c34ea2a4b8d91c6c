// Stand-in for the Blend SDK's Microsoft.Expression.Interactions: the one type the editor (006)
// names, to have the assembly loaded before its window is built.
namespace Microsoft.Expression.Interactivity.Core
{
    /// <summary>
    /// The type whose array the editor creates; it carries no values here.
    /// </summary>
    public enum ForwardChaining
    {
    }
}
