/*
 * Forwards the creation int to the LC_BallContrller's own Awake.
 */
using TelbeBex;

[ObjectEventSystem]
public class LC_BallContrllerAwakeSystem : AAwake<LC_BallContrller, int>
{
	public override void Awake(LC_BallContrller self, int _charType)
	{
		self.Awake(_charType);
	}
}
