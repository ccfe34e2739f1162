using UnityEngine;

/// <summary>
/// Marks a prefab that ParticleObjectPool hands out; the pool shows it on Rent and hides it on
/// Return.
/// </summary>
public class PoolParticleObject : MonoBehaviour
{
}
