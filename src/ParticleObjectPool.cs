using UniRx.Toolkit;
using UnityEngine;

/// <summary>
/// Pool of copies of one particle prefab, each made under the given parent.
/// </summary>
public class ParticleObjectPool : ObjectPool<PoolParticleObject>
{
    private readonly PoolParticleObject prefab;
    private readonly Transform parent;

    public ParticleObjectPool(PoolParticleObject prefab, Transform parent)
    {
        this.prefab = prefab;
        this.parent = parent;
    }

    protected override PoolParticleObject CreateInstance()
    {
        return Object.Instantiate(prefab, parent);
    }
}
