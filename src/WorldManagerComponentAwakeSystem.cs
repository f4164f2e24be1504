/*
 * Forwards the awake event, together with its parent GameObject argument, to
 * WorldManagerComponent.Awake.
 */
using TelbeBex;
using UnityEngine;

[ObjectEventSystem]
public class WorldManagerComponentAwakeSystem : AAwake<WorldManagerComponent, GameObject>
{
    public override void Awake(WorldManagerComponent _self, GameObject _parentGameObject)
    {
        _self.Awake(_parentGameObject);
    }
}
