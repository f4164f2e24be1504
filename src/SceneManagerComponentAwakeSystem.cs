/*
 * Forwards the framework's awake event for SceneManagerComponent to its own Awake method.
 */
using TelbeBex;
using UnityEngine;

[ObjectEventSystem]
public class SceneManagerComponentAwakeSystem : AAwake<SceneManagerComponent>
{
    public override void Awake(SceneManagerComponent self)
    {
        self.Awake();
    }
}
