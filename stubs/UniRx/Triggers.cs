// Stand-in for UniRx.Triggers (outside library, not served by NuGet): src only names this namespace in a using.
namespace UniRx.Triggers
{
    /// <summary>Named by a using only: src calls nothing from UniRx.Triggers; this class just makes the namespace exist.</summary>
    public class ObservableDestroyTrigger : UnityEngine.MonoBehaviour
    {
    }
}
