using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TelbeBex;
using UnityEngine;

/// <summary>
/// Drives one round of the chain-shooting mode: segments of linked balls advance along the map path
/// each frame, fired balls are inserted on contact, and matched runs are removed and scored.
/// </summary>
public class GameStylesShoot : GameStylesBase
{
	public enum Skin
	{
		Normal = 0,

		Skin1 = 1
	}

	public enum EliminateType
	{
		Ordinary = 0,

		Combo = 1
	}

	/// <summary>
	/// Pairs a fired ball with the chain ball it touched, so collision reports can be queued and
	/// resolved later inside UpdateLogic.
	/// </summary>
	public struct HitBall
	{
		public FireBall _fireBall;

		public Ball _ball;
	}

	public enum GameOverType
	{
		None = 0,

		Next = 1,

		Over = 2
	}

	private const float NormalSpeed = 1.8f;

	private const float SpeedUp = 20f;

	private const float SpeedCut = 0.5f;

	public int TotalGrade;

	public int CouncilGrade;

	public int CouncilGradeMax;

	public int TotalLevel = 1;

	public int TotleComboTime;

	public Skin m_kBallSkin;

	public Skin m_kBgSkin;

	private SpriteRenderer m_kSpriteRendererBg;

	private SpriteRenderer m_kGameBg;

	public MapConfig m_kMapConfig;

	private bool m_kStartProduceItem;

	public GameOverType m_kGameOverType;

	private LC_FireNPCController fireNPC;

	public bool m_kGamePause;

	/// <summary>
	/// Each entry is the head of one chain segment, ordered from the segment furthest back on the
	/// path to the one furthest forward; balls within a segment are linked through Pre and Next.
	/// </summary>
	private List<LC_BallContrller> mSnakeSegment = new List<LC_BallContrller>();

	/// <summary>
	/// 1 means the chain is advancing; -1 ends the round on the next UpdateLogic.
	/// </summary>
	private int mAttackState = 1;

	private float mAttackSpeed = 1f;

	private Coroutine mSlowDown;

	private List<LC_BallContrller> EliminateQueue = new List<LC_BallContrller>();

	private List<LC_BallContrller> FallbackQueue = new List<LC_BallContrller>();

	private List<HitBall> hitBalls = new List<HitBall>();

	private List<LC_FireBallController> mActiveBallQueue = new List<LC_FireBallController>();

	private int comboTime;

	private List<LC_BallContrller> comboBallContrller = new List<LC_BallContrller>();

	private GameObject m_kGfYuJing;

	public override void Init()
	{
		base.Init();
		m_kBallSkin = Skin.Skin1;
		m_kBgSkin = Skin.Skin1;
		m_kSpriteRendererBg = GameObject.Find("bgGame").GetComponent<SpriteRenderer>();
		m_kGameBg = GameObject.Find("GameScenebg").GetComponent<SpriteRenderer>();
		AMonoSingleton<AssetPoolManager>.Instance.PreLoad("GameAssets/Logic/Ball", AssetConstant.AssetsType.Model, 60);
		TotalLevel = 1;
		m_kGfYuJing = AMonoSingleton<AssetPoolManager>.Instance.Fetch("GameAssets/Gfx/effects/effects_alarm_01", AssetConstant.AssetsType.Model) as GameObject;
		m_kGfYuJing.transform.SetParent(World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform);
		m_kGfYuJing.SetActive(false);
	}

	public override void GameStart()
	{
		base.GameStart();
		RestGameData();
		int num = UnityEngine.Random.Range(1, 11);
		string text = "Map" + num;
		m_kSpriteRendererBg.sprite = Resources.Load<Sprite>("GameAssets/Textures/RGB32/ditu_" + num);
		if (m_kBgSkin == Skin.Normal)
		{
			m_kGameBg.sprite = Resources.Load<Sprite>("GameAssets/Textures/RGB32/beijing");
		}
		else if (m_kBgSkin == Skin.Skin1)
		{
			m_kGameBg.sprite = Resources.Load<Sprite>("GameAssets/Textures/RGB32/beijing_1");
		}
		m_kMapConfig = Resources.Load<MapConfig>(text);
		m_kMapConfig.InitRunningConfg();
		fireNPC = ASingleton<ComponentFactory>.Instance.Create<LC_FireNPCController, Transform, Vector3>(World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, m_kMapConfig.FirePoint);
		m_kGfYuJing.transform.position = m_kMapConfig.EndPoint;
		AMonoSingleton<App>.Instance.StartCoroutine(StartGameSpeedUp());
		World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/path_initialization");
		string[] array = new string[3] { "themeA", "themeB", "themeC" };
		World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.BGM, "GameAssets/Audio/" + array[UnityEngine.Random.Range(0, 3)], true);
	}

	public override void GameOver()
	{
		base.GameOver();
		m_kGfYuJing.SetActive(false);
		m_kGamePause = false;
		fireNPC.Dispose();
		fireNPC = null;
		World.Scene.GetComponent<AudioManagerComponent>().StopAudio(AudioChannel.AudioChannelType.BGM);
		World.Scene.GetComponent<WorldManagerComponent>().ClearSence();
	}

	public override void GamePause(bool _pause)
	{
		m_kGamePause = _pause;
	}

	public void RestGameData()
	{
		// Totals survive only when the previous round ended with Next, so advancing a level keeps
		// the score while a loss or first start resets it.
		if (m_kGameOverType == GameOverType.None || m_kGameOverType == GameOverType.Over)
		{
			TotalGrade = 0;
			TotalLevel = 1;
			TotleComboTime = 0;
		}
		mSnakeSegment.Clear();
		mActiveBallQueue.Clear();
		EliminateQueue.Clear();
		FallbackQueue.Clear();
		// Starts at the fast speed so the chain rolls onto the path quickly; StartGameSpeedUp
		// drops it to normal after 1.5 seconds.
		mAttackSpeed = 20f;
		mAttackState = 1;
		m_kGameOverType = GameOverType.None;
		CouncilGrade = 0;
		m_kStartProduceItem = false;
		// Target score grows by 10 per level, e.g. level 1 needs 100 and level 3 needs 120.
		CouncilGradeMax = (TotalLevel - 1) * 10 + 100;
		ObserverHelper<bool>.SendMessage(MessageMonitorType.RefreshGrade, this, new MessageArgs<bool>(true));
	}

	private void AddGrade(int _BallCount, EliminateType _eliminateType)
	{
		switch (_eliminateType)
		{
		case EliminateType.Ordinary:
			// An ordinary clear adds the count it is given, which CheckEliminate passes as matched
			// balls minus one, so clearing 3 balls scores 2.
			TotalGrade += _BallCount;
			CouncilGrade += _BallCount;
			break;
		case EliminateType.Combo:
			// A combo always adds a flat 10, whatever count is passed in.
			TotalGrade += 10;
			CouncilGrade += 10;
			break;
		}
		ObserverHelper<bool>.SendMessage(MessageMonitorType.RefreshGrade, this, new MessageArgs<bool>(true));
		// Reaching the target while the round is still on ends the level as a win, once: the level
		// counter advances and the state machine moves to game over with type Next.
		if (CouncilGrade >= CouncilGradeMax && m_kGameOverType == GameOverType.None)
		{
			Debug.Log("@@@@@@@@结束咯");
			TotalLevel++;
			m_kGameOverType = GameOverType.Next;
			World.Scene.GetComponent<GameStateMachineComponent>().ChangeState(StateType.Game_GameOver);
		}
	}

	public override void UpdateLogic()
	{
		base.UpdateLogic();
		if (World.Scene.GetComponent<GameStateMachineComponent>().m_eCurrentStateType == StateType.Game_Play)
		{
			// Elimination runs before fall-back, which can push new balls into EliminateQueue, so
			// those are handled on the following frame.
			CheckEliminate();
			CheckFireBallCross();
			CheckFallBackBall();
			// Chain advance and the end-point check are skipped while the chain is retreating
			// after a failure.
			if (mAttackState == 1)
			{
				CheckFirstSegmentAttack();
				CheckGameFailurePoint();
			}
			if (mAttackState == -1)
			{
				m_kGameOverType = GameOverType.Over;
				World.Scene.GetComponent<GameStateMachineComponent>().ChangeState(StateType.Game_GameOver);
			}
			else
			{
				CheckSnakeConnect();
				UpdateBallRender();
				UpdateFireBall();
				ProduceItem();
			}
		}
	}

	private int Normalrandom()
	{
		// Integer Range excludes its upper bound, so this returns 1, 2 or 3.
		return UnityEngine.Random.Range(1, 4);
	}

	private void CheckFirstSegmentAttack()
	{
		// With no segment at all, a single ball is created to start the chain.
		if (mSnakeSegment.Count == 0)
		{
			LC_BallContrller item = ASingleton<ComponentFactory>.Instance.Create<LC_BallContrller, int>(Normalrandom());
			mSnakeSegment.Add(item);
			return;
		}
		LC_BallContrller lC_BallContrller = mSnakeSegment[0];
		// Once the rearmost ball has left the entry hole a new ball is prepended one step behind
		// it, so the chain keeps feeding in.
		if (lC_BallContrller.IsNotHoleExit())
		{
			LC_BallContrller lC_BallContrller2 = ASingleton<ComponentFactory>.Instance.Create<LC_BallContrller, int>(Normalrandom());
			lC_BallContrller2.processIndex = lC_BallContrller.processIndex - 1f;
			lC_BallContrller2.Next = lC_BallContrller;
			lC_BallContrller.Pre = lC_BallContrller2;
			mSnakeSegment[0] = lC_BallContrller2;
			lC_BallContrller = lC_BallContrller2;
		}
		lC_BallContrller.processIndex += Time.deltaTime * mAttackSpeed;
		// Pushes every following ball forward so neighbours stay at least one path step apart;
		// only the rearmost ball is moved by speed directly.
		while (lC_BallContrller.Next != null)
		{
			if (lC_BallContrller.Next.processIndex < lC_BallContrller.processIndex + 1f)
			{
				lC_BallContrller.Next.processIndex = lC_BallContrller.processIndex + 1f;
			}
			lC_BallContrller = lC_BallContrller.Next;
		}
	}

	private void CheckGameFailurePoint()
	{
		int count = mSnakeSegment.Count;
		if (count == 0)
		{
			return;
		}
		LC_BallContrller lC_BallContrller = mSnakeSegment[count - 1];
		float offsetpro;
		// offsetpro is also used for the warning effect below, which is shown while the tail is
		// within 8 units of the end point.
		if (lC_BallContrller.Tail.IsArriveFailurePoint(out offsetpro))
		{
			// Setting state to -1 makes UpdateLogic end the round as Over on its next call.
			mAttackSpeed = 20f;
			mAttackState = -1;
			AMonoSingleton<App>.Instance.StartCoroutine(RestAttack());
		}
		m_kGfYuJing.SetActive(offsetpro < 8f);
	}

	private IEnumerator StartGameSpeedUp()
	{
		yield return new WaitForSeconds(1.5f);
		m_kStartProduceItem = true;
		mAttackSpeed = 1.8f;
		mAttackState = 1;
	}

	private IEnumerator RestAttack()
	{
		yield return new WaitForSeconds(2f);
		mAttackSpeed = 1.8f;
		mAttackState = 1;
	}

	private void CheckFireBallCross()
	{
		// Walks backwards so RemoveAt on the current entry leaves earlier indices valid; every hit
		// is removed whether or not it was resolved.
		for (int num = hitBalls.Count - 1; num >= 0; num--)
		{
			LC_BallContrller lC_BallContrller = null;
			int num2 = 0;
			int mSnakeSegmentIndex = 0;
			for (int num3 = mSnakeSegment.Count - 1; num3 >= 0; num3--)
			{
				if (lC_BallContrller != null)
				{
					break;
				}
				// num2 ends as the 1-based position of the hit ball in its segment; 1 means the
				// segment head was hit.
				num2 = 0;
				LC_BallContrller lC_BallContrller2 = mSnakeSegment[num3];
				do
				{
					num2++;
					if (lC_BallContrller2.m_kBall == hitBalls[num]._ball)
					{
						lC_BallContrller = lC_BallContrller2;
						mSnakeSegmentIndex = num3;
						break;
					}
					lC_BallContrller2 = lC_BallContrller2.Next;
				}
				while (lC_BallContrller2 != null);
			}
			LC_FireBallController lC_FireBallController = null;
			for (int num4 = mActiveBallQueue.Count - 1; num4 >= 0; num4--)
			{
				if (mActiveBallQueue[num4].m_kFireBall == hitBalls[num]._fireBall)
				{
					lC_FireBallController = mActiveBallQueue[num4];
					break;
				}
			}
			if (lC_FireBallController != null && lC_BallContrller != null)
			{
				LC_BallContrller lC_BallContrller3 = ASingleton<ComponentFactory>.Instance.Create<LC_BallContrller, int>((int)lC_FireBallController.m_eLogicalObjectType);
				double num5 = 0.0;
				bool flag = true;
				GameStylesShoot gameStylesShoot = ASingleton<GameStylesManager>.Instance.CurrentGameStyles as GameStylesShoot;
				Vector3 point = gameStylesShoot.m_kMapConfig.GetPoint(lC_BallContrller.processIndex + 1f);
				// The angle at the hit ball between the fired ball and the next path point decides
				// the side: over 90 degrees inserts behind the hit ball, otherwise in front.
				num5 = Angle(lC_BallContrller.getPosition(), lC_FireBallController.m_kVector3position, point);
				if (num5 > 90.0)
				{
					flag = true;
				}
				else
				{
					flag = false;
				}
				if (flag)
				{
					LC_BallContrller pre = lC_BallContrller.Pre;
					lC_BallContrller.Pre = lC_BallContrller3;
					lC_BallContrller3.Pre = pre;
					lC_BallContrller3.Next = lC_BallContrller;
					if (pre != null)
					{
						pre.Next = lC_BallContrller3;
					}
					// When inserting before a head, the new ball takes a step behind it; elsewhere
					// it takes the hit ball's index and UpdateBallAndBallDistance pushes the rest
					// forward.
					if (num2 == 1)
					{
						lC_BallContrller3.processIndex = lC_BallContrller.processIndex - 1f;
					}
					else
					{
						lC_BallContrller3.processIndex = lC_BallContrller.processIndex;
					}
				}
				else
				{
					LC_BallContrller next = lC_BallContrller.Next;
					lC_BallContrller.Next = lC_BallContrller3;
					lC_BallContrller3.Pre = lC_BallContrller;
					lC_BallContrller3.Next = next;
					if (next != null)
					{
						next.Pre = lC_BallContrller3;
					}
					lC_BallContrller3.processIndex = lC_BallContrller.processIndex + 1f;
				}
				EliminateQueue.Add(lC_BallContrller3);
				mActiveBallQueue.Remove(lC_FireBallController);
				OnBomb(lC_FireBallController);
				if (flag)
				{
					if (num2 == 1)
					{
						// A new ball inserted before the head becomes the segment head, so the
						// list entry must point to it.
						mSnakeSegment[mSnakeSegmentIndex] = lC_BallContrller3;
					}
					UpdateBallAndBallDistance(mSnakeSegment[mSnakeSegmentIndex], true);
				}
				else
				{
					UpdateBallAndBallDistance(mSnakeSegment[mSnakeSegmentIndex], true);
				}
				World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/shot01");
			}
			hitBalls.RemoveAt(num);
		}
	}

	public static double Angle(Vector3 cen, Vector3 first, Vector3 second)
	{
		double num = first.x - cen.x;
		double num2 = first.y - cen.y;
		double num3 = second.x - cen.x;
		double num4 = second.y - cen.y;
		double num5 = num * num3 + num2 * num4;
		double num6 = Math.Sqrt(num * num + num2 * num2);
		double num7 = Math.Sqrt(num3 * num3 + num4 * num4);
		double d = num5 / (num6 * num7);
		return Math.Acos(d) * 180.0 / Mathf.PI;
	}

	public void FireBallCross(FireBall _fireBall, Ball _ball)
	{
		HitBall item = default(HitBall);
		item._ball = _ball;
		item._fireBall = _fireBall;
		hitBalls.Add(item);
	}

	private IEnumerator SlowDown()
	{
		mAttackSpeed = 0.5f;
		yield return new WaitForSeconds(5f);
		mAttackSpeed = 1.8f;
	}

	private void CheckEliminate()
	{
		bool flag = false;
		Vector3 zero = Vector3.zero;
		for (int num = EliminateQueue.Count - 1; num >= 0; num--)
		{
			LC_BallContrller lC_BallContrller = EliminateQueue[num];
			LC_BallContrller targetLogicBall;
			LC_BallContrller targetLogicBallPre;
			LC_BallContrller ballContrllerBomb;
			int num2 = lC_BallContrller.TheSameColorQueue(out targetLogicBall, out targetLogicBallPre, out ballContrllerBomb);
			if (num2 >= 3)
			{
				flag = true;
				targetLogicBallPre.IsNextDelete = true;
				do
				{
					targetLogicBall.IsNextDelete = true;
					targetLogicBall = targetLogicBall.Next;
				}
				while (targetLogicBall != targetLogicBallPre);
				// A bomb in the run also marks every ball within 2 units of it across all
				// segments.
				if (ballContrllerBomb != null)
				{
					for (int num3 = mSnakeSegment.Count - 1; num3 >= 0; num3--)
					{
						for (LC_BallContrller lC_BallContrller2 = mSnakeSegment[num3]; lC_BallContrller2 != null; lC_BallContrller2 = lC_BallContrller2.Next)
						{
							float num4 = Vector3.Distance(lC_BallContrller2.getPosition(), ballContrllerBomb.getPosition());
							if (num4 < 2f)
							{
								lC_BallContrller2.IsNextDelete = true;
							}
						}
					}
				}
				AddGrade(num2 - 1, EliminateType.Ordinary);
				// A match made by a ball that rolled back to close a gap counts as a combo; any
				// other match resets the combo count.
				if (comboBallContrller.Contains(lC_BallContrller))
				{
					TotleComboTime++;
					comboTime++;
					ASingleton<UI_Manager>.Instance.Execute<UI_PlayController>("Comb", comboTime);
					AddGrade(comboTime, EliminateType.Combo);
					comboBallContrller.Remove(lC_BallContrller);
				}
				else
				{
					comboTime = 0;
				}
				// The combo count picks the sound, so combo sound files must exist for each count
				// that can be reached.
				World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/combo" + (comboTime + 1));
			}
			if (comboTime == 3)
			{
				zero = lC_BallContrller.getPosition();
			}
		}
		EliminateQueue.Clear();
		if (!flag)
		{
			return;
		}
		// Second pass: unlinks and disposes marked balls, and splits each segment into the
		// surviving runs between them.
		for (int num5 = mSnakeSegment.Count - 1; num5 >= 0; num5--)
		{
			LC_BallContrller lC_BallContrller3 = mSnakeSegment[num5];
			List<LC_BallContrller> list = new List<LC_BallContrller>();
			LC_BallContrller head = lC_BallContrller3.Head;
			LC_BallContrller tail = lC_BallContrller3.Tail;
			bool flag2 = false;
			LogicObject.LogicalObjectType logicalObjectType = LogicObject.LogicalObjectType.None;
			bool flag3 = true;
			do
			{
				// flag3 makes the first surviving ball after each deleted stretch start a new run
				// in list.
				if (!lC_BallContrller3.IsNextDelete && flag3)
				{
					list.Add(lC_BallContrller3);
					flag3 = false;
				}
				if (lC_BallContrller3.IsNextDelete)
				{
					flag3 = true;
					if (logicalObjectType == LogicObject.LogicalObjectType.None)
					{
						logicalObjectType = lC_BallContrller3.m_eLogicalObjectType;
					}
					flag2 = true;
					if (lC_BallContrller3.Pre != null)
					{
						lC_BallContrller3.Pre.Next = null;
					}
					if (lC_BallContrller3.Next != null)
					{
						lC_BallContrller3.Next.Pre = null;
					}
					if (head == lC_BallContrller3)
					{
						head = null;
					}
					if (tail == lC_BallContrller3)
					{
						tail = null;
					}
					if (comboTime == 1)
					{
						if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Blue)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_blue_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
						}
						else if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Red)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_red_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
						}
						else if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Yellow)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_yellow_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
						}
					}
					else if (comboTime == 2)
					{
						if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Blue)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_hit_blue_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
						}
						else if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Red)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_hit_red_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
						}
						else if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Yellow)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_hit_yellow_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
						}
					}
					else if (comboTime == 3)
					{
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_hit_super_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, zero);
					}
					if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Blue)
					{
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_blue_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
					}
					else if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Red)
					{
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_red_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
					}
					else if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Yellow)
					{
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_yellow_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
					}
					else if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.SlowDown)
					{
						// A new slow-down replaces the running one, so its full five seconds count.
						if (mSlowDown != null)
						{
							AMonoSingleton<App>.Instance.StopCoroutine(mSlowDown);
						}
						mSlowDown = AMonoSingleton<App>.Instance.StartCoroutine(SlowDown());
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_prop_time_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform);
					}
					else if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Colorful)
					{
						if (logicalObjectType == LogicObject.LogicalObjectType.Blue)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_blue_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
						}
						else if (logicalObjectType == LogicObject.LogicalObjectType.Red)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_red_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
						}
						else if (logicalObjectType == LogicObject.LogicalObjectType.Yellow)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_yellow_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
						}
					}
					else if (lC_BallContrller3.m_eLogicalObjectType == LogicObject.LogicalObjectType.Bomb)
					{
						World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/bomb_explosion");
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_prop_bomb_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, lC_BallContrller3.getPosition());
					}
					lC_BallContrller3.Dispose();
				}
				lC_BallContrller3 = lC_BallContrller3.Next;
			}
			while (lC_BallContrller3 != null);
			if (!flag2)
			{
				continue;
			}
			// If nothing survived, the segment's slot is removed once neighbours have been
			// checked.
			bool flag4 = list.Count == 0;
			LC_BallContrller targetBallContrller = null;
			// When a segment's own head or tail was deleted, the neighbouring segment heads are
			// added temporarily so gaps across segments can be checked for matching colours.
			if (head == null && num5 > 0)
			{
				list.Insert(0, mSnakeSegment[num5 - 1].Head);
			}
			if (tail == null && num5 + 1 <= mSnakeSegment.Count - 1)
			{
				list.Add(mSnakeSegment[num5 + 1].Head);
			}
			for (int num6 = 0; num6 < list.Count; num6++)
			{
				targetBallContrller = list[num6].Tail;
				int num7 = num6 + 1;
				if (targetBallContrller == null || num7 >= list.Count)
				{
					continue;
				}
				LC_BallContrller lC_BallContrller4 = null;
				lC_BallContrller4 = list[num7].Head;
				// When the colours on both sides of a gap match, the front piece is queued to roll
				// back toward the rear piece and flagged as a possible combo.
				if (lC_BallContrller4 != null && targetBallContrller.m_eLogicalObjectType == lC_BallContrller4.m_eLogicalObjectType)
				{
					lC_BallContrller4.BallTowards = targetBallContrller;
					FallbackQueue.Add(lC_BallContrller4);
					comboBallContrller.Add(lC_BallContrller4);
				}
			}
			if (head == null && num5 > 0)
			{
				list.Remove(mSnakeSegment[num5 - 1].Head);
			}
			if (tail == null && num5 + 1 <= mSnakeSegment.Count - 1)
			{
				list.Remove(mSnakeSegment[num5 + 1].Head);
			}
			// The first surviving run replaces this segment's slot and the others are inserted
			// after it, keeping list order along the path.
			for (int num8 = 0; num8 < list.Count; num8++)
			{
				if (num8 == 0)
				{
					mSnakeSegment[num5] = list[num8];
				}
				else
				{
					mSnakeSegment.Insert(num5 + num8, list[num8]);
				}
			}
			if (flag4)
			{
				mSnakeSegment.RemoveAt(num5);
			}
		}
	}

	private void CheckSnakeConnect()
	{
		int num = mSnakeSegment.Count;
		// Goes from the front segment backwards; when a segment's tail reaches the next segment's
		// head, they are linked and the front entry removed.
		while (num-- > 1)
		{
			LC_BallContrller lC_BallContrller = mSnakeSegment[num];
			LC_BallContrller lC_BallContrller2 = mSnakeSegment[num - 1];
			LC_BallContrller tail = lC_BallContrller2.Tail;
			if (tail.processIndex + 1f >= lC_BallContrller.processIndex)
			{
				lC_BallContrller.processIndex = tail.processIndex + 1f;
				UpdateBallAndBallDistance(lC_BallContrller);
				tail.Next = lC_BallContrller;
				lC_BallContrller.Pre = tail;
				mSnakeSegment.RemoveAt(num);
			}
		}
	}

	private void ProduceItem()
	{
		// Runs only after 5 or more combos, while the round is still on and item spawning has been
		// enabled; the combo count is then reset.
		if (TotleComboTime >= 5 && m_kGameOverType == GameOverType.None && m_kStartProduceItem)
		{
			// Picks type 4, 5 or 6; only type 4 gets the bomb effect.
			int num = UnityEngine.Random.Range(4, 7);
			List<LC_BallContrller> list = new List<LC_BallContrller>();
			for (int num2 = mSnakeSegment.Count - 1; num2 >= 0; num2--)
			{
				LC_BallContrller lC_BallContrller = mSnakeSegment[num2];
				while (lC_BallContrller != null && !lC_BallContrller.Disposed && !lC_BallContrller.IsNextDelete)
				{
					list.Add(lC_BallContrller);
					lC_BallContrller = lC_BallContrller.Next;
				}
			}
			LC_BallContrller _flyItem = ASingleton<ComponentFactory>.Instance.Create<LC_BallContrller, int>(num);
			if (num == 4)
			{
				_flyItem.AttachGfx("GameAssets/Gfx/effects/effects_prop_bomb_01");
			}
			_flyItem.m_kBall.transform.position = GameObject.Find("fayuanImage").transform.position;
			int index = UnityEngine.Random.Range(0, list.Count);
			// With an empty chain the item stays in place and is never moved or disposed.
			if (list.Count > index)
			{
				_flyItem.m_kBall.transform.DOMove(list[index].getPosition(), 0.4f).OnComplete(delegate
				{
					// The chosen ball becomes the item type only when the flight ends; if that
					// ball has been removed by then, the result depends on the ball controller.
					_flyItem.Dispose();
					list[index].UpdateBallType(num);
				});
			}
			TotleComboTime = 0;
			ObserverHelper<bool>.SendMessage(MessageMonitorType.RefreshGrade, this, new MessageArgs<bool>(true));
		}
	}

	/// <summary>
	/// Only pushes followers forward to keep one step spacing; it never pulls them back.
	/// </summary>
	private void UpdateBallAndBallDistance(LC_BallContrller b, bool _needUpdatePostion = false)
	{
		for (; b != null; b = b.Next)
		{
			if (b.Next != null && b.Next.processIndex < b.processIndex + 1f)
			{
				b.Next.processIndex = b.processIndex + 1f;
			}
			if (_needUpdatePostion)
			{
				b.UpdateBall();
			}
		}
	}

	/// <summary>
	/// Unlike UpdateBallAndBallDistance, this also pulls followers back, so the whole rolled-back
	/// piece stays packed behind its head.
	/// </summary>
	private void UpdateBallConnectDistance(LC_BallContrller b)
	{
		for (; b != null; b = b.Next)
		{
			if (b.Next != null)
			{
				b.Next.processIndex = b.processIndex + 1f;
			}
		}
	}

	private void UpdateBallRender()
	{
		int count = mSnakeSegment.Count;
		while (count-- > 0)
		{
			LC_BallContrller lC_BallContrller = mSnakeSegment[count];
			int num = 0;
			do
			{
				lC_BallContrller.UpdateBall();
				lC_BallContrller = lC_BallContrller.Next;
				num++;
			}
			while (lC_BallContrller != null);
		}
	}

	private void CheckFallBackBall()
	{
		int count = FallbackQueue.Count;
		while (count-- > 0)
		{
			LC_BallContrller lC_BallContrller = FallbackQueue[count];
			// A fall-back is dropped if either ball was removed in the meantime.
			if (lC_BallContrller.Disposed || lC_BallContrller.BallTowards.Disposed)
			{
				FallbackQueue.RemoveAt(count);
				continue;
			}
			// Rolls back at 16 path steps per second until it is one step ahead of its target,
			// then rechecks for a colour match.
			lC_BallContrller.processIndex -= Time.deltaTime * 16f;
			UpdateBallConnectDistance(lC_BallContrller);
			if (lC_BallContrller.processIndex <= lC_BallContrller.BallTowards.processIndex + 1f)
			{
				EliminateQueue.Add(lC_BallContrller);
				FallbackQueue.RemoveAt(count);
			}
		}
	}

	private void UpdateFireBall()
	{
		float deltaTime = Time.deltaTime;
		for (int num = mActiveBallQueue.Count - 1; num >= 0; num--)
		{
			LC_FireBallController lC_FireBallController = mActiveBallQueue[num];
			lC_FireBallController.Tick(deltaTime);
			if (lC_FireBallController.IsOutOfBounds())
			{
				World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/ball_destroying");
				mActiveBallQueue.RemoveAt(num);
				OnBomb(lC_FireBallController);
			}
		}
	}

	/// <summary>
	/// Removes a fired ball from the scene and disposes it after a hit or when it leaves the
	/// bounds.
	/// </summary>
	public void OnBomb(LC_FireBallController fire)
	{
		World.Scene.GetComponent<WorldManagerComponent>().RemoveLogicalObjectToSence(fire);
		fire.Dispose();
	}

	public void OnFire(int _chartype, Vector3 r)
	{
		World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/pop");
		LC_FireBallController item = ASingleton<ComponentFactory>.Instance.Create<LC_FireBallController, int, Vector3, Vector3>(_chartype, m_kMapConfig.FirePoint, r);
		mActiveBallQueue.Add(item);
		World.Scene.GetComponent<WorldManagerComponent>().AddLogicalObjectToSence(item);
	}
}
