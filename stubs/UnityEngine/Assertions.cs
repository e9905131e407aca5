// Stands in for Unity's engine: UnityEngine.Assertions. The game imports it and uses none of it.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
