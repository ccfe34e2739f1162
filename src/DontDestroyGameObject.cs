/*
 * Keeps the GameObject this component is attached to alive across scene loads.
 */
using UnityEngine;

/// <summary>
/// 破棄禁止
/// </summary>
public class DontDestroyGameObject : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
