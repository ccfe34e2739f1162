using UnityEngine;

/// <summary>
/// The reward particles behind result dialogs; they are shown while this object is active.
/// </summary>
public class ParticleController : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
