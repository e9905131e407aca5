// Stands in for the Unity UI Extensions package: ListItemButton.cs imports its namespace but uses none of its types,
// so the namespace only has to exist.
namespace UnityEngine.UI.Extensions
{
    internal static class UIExtensions
    {
    }
}
