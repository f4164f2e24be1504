/*
 * Runs one round of a chain-shooting mode: a chain of balls advances along the map path by
 * processIndex, fired balls are inserted into it, and same-colour runs of three or more are
 * removed. The chain is kept as segments in mSnakeSegment, each entry the first ball of a run
 * linked through Pre and Next, ordered by rising processIndex, with neighbours at least 1 apart.
 * Each play tick in UpdateLogic resolves queued eliminations, then the hits queued by
 * FireBallCross, then fallbacks; it then advances the first segment, checks the failure point, and
 * rejoins segments that touch. AddGrade ends the level as Next when the target is met, and the
 * failure point ends it as Over. RestGameData must run at each GameStart before the speed-up
 * coroutine takes over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TelbeBex;
using UnityEngine;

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

	/// <summary>
	/// Speeds are in processIndex units per second and are scaled by Time.deltaTime; SpeedUp holds
	/// for the opening 1.5 s and after a failure, and SpeedCut holds during a slow-down item.
	/// </summary>
	private const float NormalSpeed = 1.8f;

	private const float SpeedUp = 20f;

	private const float SpeedCut = 0.5f;

	/// <summary>
	/// Kept across levels; RestGameData clears it only when the previous round ended as None or
	/// Over.
	/// </summary>
	public int TotalGrade;

	/// <summary>
	/// Points within the current level, compared with CouncilGradeMax in AddGrade.
	/// </summary>
	public int CouncilGrade;

	public int CouncilGradeMax;

	public int TotalLevel = 1;

	/// <summary>
	/// Count of combos since the last item; ProduceItem fires at 5 and resets it.
	/// </summary>
	public int TotleComboTime;

	public Skin m_kBallSkin;

	public Skin m_kBgSkin;

	private SpriteRenderer m_kSpriteRendererBg;

	private SpriteRenderer m_kGameBg;

	public MapConfig m_kMapConfig;

	private bool m_kStartProduceItem;

	/// <summary>
	/// None while playing, Next after a win, Over after a failure; RestGameData reads it to decide
	/// whether the totals carry over.
	/// </summary>
	public GameOverType m_kGameOverType;

	private LC_FireNPCController fireNPC;

	public bool m_kGamePause;

	/// <summary>
	/// Index 0 is the rearmost segment, where new balls enter; the last entry holds the ball
	/// nearest the end of the path.
	/// </summary>
	private List<LC_BallContrller> mSnakeSegment = new List<LC_BallContrller>();

	/// <summary>
	/// 1 while the chain advances; -1 once the failure point is reached, which UpdateLogic turns
	/// into game over in the same tick.
	/// </summary>
	private int mAttackState = 1;

	private float mAttackSpeed = 1f;

	private Coroutine mSlowDown;

	/// <summary>
	/// Balls to test for a same-colour run; filled by inserted balls and by fallbacks that have
	/// closed their gap.
	/// </summary>
	private List<LC_BallContrller> EliminateQueue = new List<LC_BallContrller>();

	/// <summary>
	/// Segment heads sliding backward toward a tail of the same colour after an elimination split
	/// the chain.
	/// </summary>
	private List<LC_BallContrller> FallbackQueue = new List<LC_BallContrller>();

	/// <summary>
	/// Collisions queued by FireBallCross so that the chain is changed only inside the logic tick.
	/// </summary>
	private List<HitBall> hitBalls = new List<HitBall>();

	private List<LC_FireBallController> mActiveBallQueue = new List<LC_FireBallController>();

	/// <summary>
	/// Length of the current chain of fallback-caused eliminations; any elimination not started by
	/// a fallback ball resets it to 0.
	/// </summary>
	private int comboTime;

	/// <summary>
	/// Heads sent into fallback; when one of them causes an elimination, that elimination counts as
	/// a combo.
	/// </summary>
	private List<LC_BallContrller> comboBallContrller = new List<LC_BallContrller>();

	/// <summary>
	/// Warning effect, placed at the map's EndPoint and shown while the front ball is near it.
	/// </summary>
	private GameObject m_kGfYuJing;

	/// <summary>
	/// One-time setup: the scene must contain bgGame and GameScenebg, since GetComponent is called
	/// on the result of GameObject.Find.
	/// </summary>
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
		// Range with int bounds excludes the upper bound, so mapIndex is 1 to 10, and the same
		// index picks both the background sprite and the MapConfig asset.
		int mapIndex = UnityEngine.Random.Range(1, 11);
		string mapName = "Map" + mapIndex;
		m_kSpriteRendererBg.sprite = Resources.Load<Sprite>("GameAssets/Textures/RGB32/ditu_" + mapIndex);
		if (m_kBgSkin == Skin.Normal)
		{
			m_kGameBg.sprite = Resources.Load<Sprite>("GameAssets/Textures/RGB32/beijing");
		}
		else if (m_kBgSkin == Skin.Skin1)
		{
			m_kGameBg.sprite = Resources.Load<Sprite>("GameAssets/Textures/RGB32/beijing_1");
		}
		m_kMapConfig = Resources.Load<MapConfig>(mapName);
		m_kMapConfig.InitRunningConfg();
		fireNPC = ASingleton<ComponentFactory>.Instance.Create<LC_FireNPCController, Transform, Vector3>(World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, m_kMapConfig.FirePoint);
		m_kGfYuJing.transform.position = m_kMapConfig.EndPoint;
		// RestGameData left the speed at SpeedUp; this coroutine switches to NormalSpeed and
		// allows items after 1.5 s.
		AMonoSingleton<App>.Instance.StartCoroutine(StartGameSpeedUp());
		World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/path_initialization");
		string[] themes = { "themeA", "themeB", "themeC" };
		// The random index is 0, 1 or 2, one per theme.
		World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.BGM, "GameAssets/Audio/" + themes[UnityEngine.Random.Range(0, 3)], true);
	}

	public override void GameOver()
	{
		base.GameOver();
		m_kGfYuJing.SetActive(false);
		m_kGamePause = false;
		// Disposes the NPC created in GameStart, so GameOver is expected to follow each GameStart.
		fireNPC.Dispose();
		fireNPC = null;
		World.Scene.GetComponent<AudioManagerComponent>().StopAudio(AudioChannel.AudioChannelType.BGM);
		World.Scene.GetComponent<WorldManagerComponent>().ClearSence();
	}

	public override void GamePause(bool _pause)
	{
		m_kGamePause = _pause;
	}

	/// <summary>
	/// Level totals survive a Next ending, so TotalGrade accumulates across won levels.
	/// </summary>
	public void RestGameData()
	{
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
		mAttackSpeed = SpeedUp;
		mAttackState = 1;
		m_kGameOverType = GameOverType.None;
		CouncilGrade = 0;
		m_kStartProduceItem = false;
		// Target grows by 10 per level: level 1 needs 100 points and level 3 needs 120.
		CouncilGradeMax = (TotalLevel - 1) * 10 + 100;
		ObserverHelper<bool>.SendMessage(MessageMonitorType.RefreshGrade, this, new MessageArgs<bool>(true));
	}

	/// <summary>
	/// Ordinary adds the ball count given; Combo adds a flat 10 and ignores the count.
	/// </summary>
	private void AddGrade(int _BallCount, EliminateType _eliminateType)
	{
		switch (_eliminateType)
		{
		case EliminateType.Ordinary:
			TotalGrade += _BallCount;
			CouncilGrade += _BallCount;
			break;
		case EliminateType.Combo:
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

	/// <summary>
	/// Order matters: CheckEliminate runs before CheckFireBallCross, so a ball inserted this tick
	/// is tested for a run on the next tick.
	/// </summary>
	public override void UpdateLogic()
	{
		base.UpdateLogic();
		if (World.Scene.GetComponent<GameStateMachineComponent>().m_eCurrentStateType == StateType.Game_Play)
		{
			CheckEliminate();
			CheckFireBallCross();
			CheckFallBackBall();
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

	/// <summary>
	/// Returns 1, 2 or 3 and is used as the type of each newly spawned chain ball.
	/// </summary>
	private int Normalrandom()
	{
		return UnityEngine.Random.Range(1, 4);
	}

	/// <summary>
	/// Drives only the first segment: adds a ball behind its head when IsNotHoleExit reports so,
	/// moves the head forward, and pushes each following ball to at least 1 ahead of the one behind
	/// it. For example, at speed 1.8 and a 0.02 s frame the head gains 0.036. Segments further
	/// ahead are not carried along; they are reached only when CheckSnakeConnect links them.
	/// </summary>
	private void CheckFirstSegmentAttack()
	{
		if (mSnakeSegment.Count == 0)
		{
			LC_BallContrller first = ASingleton<ComponentFactory>.Instance.Create<LC_BallContrller, int>(Normalrandom());
			mSnakeSegment.Add(first);
			return;
		}
		LC_BallContrller ball = mSnakeSegment[0];
		if (ball.IsNotHoleExit())
		{
			LC_BallContrller newBall = ASingleton<ComponentFactory>.Instance.Create<LC_BallContrller, int>(Normalrandom());
			newBall.processIndex = ball.processIndex - 1f;
			newBall.Next = ball;
			ball.Pre = newBall;
			mSnakeSegment[0] = newBall;
			ball = newBall;
		}
		ball.processIndex += Time.deltaTime * mAttackSpeed;
		while (ball.Next != null)
		{
			if (ball.Next.processIndex < ball.processIndex + 1f)
			{
				ball.Next.processIndex = ball.processIndex + 1f;
			}
			ball = ball.Next;
		}
	}

	/// <summary>
	/// Tests the tail of the last segment, the ball furthest along the path; offsetpro also drives
	/// the warning effect, which is shown while it is below 8.
	/// </summary>
	private void CheckGameFailurePoint()
	{
		int count = mSnakeSegment.Count;
		if (count == 0)
		{
			return;
		}
		LC_BallContrller frontSegment = mSnakeSegment[count - 1];
		float offsetpro;
		if (frontSegment.Tail.IsArriveFailurePoint(out offsetpro))
		{
			mAttackSpeed = SpeedUp;
			mAttackState = -1;
			// After 2 s RestAttack restores NormalSpeed and state 1 for the next round.
			AMonoSingleton<App>.Instance.StartCoroutine(RestAttack());
		}
		m_kGfYuJing.SetActive(offsetpro < 8f);
	}

	private IEnumerator StartGameSpeedUp()
	{
		yield return new WaitForSeconds(1.5f);
		m_kStartProduceItem = true;
		mAttackSpeed = NormalSpeed;
		mAttackState = 1;
	}

	private IEnumerator RestAttack()
	{
		yield return new WaitForSeconds(2f);
		mAttackSpeed = NormalSpeed;
		mAttackState = 1;
	}

	/// <summary>
	/// For each queued hit, finds the struck chain ball and the matching active fire ball; hits
	/// that match neither are dropped. A new ball of the fire ball's type is linked in front of or
	/// behind the target, queued for elimination, and the fire ball is removed.
	/// </summary>
	private void CheckFireBallCross()
	{
		for (int hitIndex = hitBalls.Count - 1; hitIndex >= 0; hitIndex--)
		{
			LC_BallContrller target = null;
			int positionInSegment = 0;
			int mSnakeSegmentIndex = 0;
			for (int segmentIndex = mSnakeSegment.Count - 1; segmentIndex >= 0; segmentIndex--)
			{
				if (target != null)
				{
					break;
				}
				// positionInSegment ends as the 1-based position of the hit ball in its segment; 1
				// means the segment head was hit.
				positionInSegment = 0;
				LC_BallContrller ball = mSnakeSegment[segmentIndex];
				do
				{
					positionInSegment++;
					if (ball.m_kBall == hitBalls[hitIndex]._ball)
					{
						target = ball;
						mSnakeSegmentIndex = segmentIndex;
						break;
					}
					ball = ball.Next;
				}
				while (ball != null);
			}
			// Matches by the fire ball's object so that the controller can be removed from
			// mActiveBallQueue.
			LC_FireBallController fireBall = null;
			for (int i = mActiveBallQueue.Count - 1; i >= 0; i--)
			{
				if (mActiveBallQueue[i].m_kFireBall == hitBalls[hitIndex]._fireBall)
				{
					fireBall = mActiveBallQueue[i];
					break;
				}
			}
			if (fireBall != null && target != null)
			{
				LC_BallContrller newBall = ASingleton<ComponentFactory>.Instance.Create<LC_BallContrller, int>((int)fireBall.m_eLogicalObjectType);
				Vector3 point = m_kMapConfig.GetPoint(target.processIndex + 1f);
				// The angle at the target between the fire ball and the path point one unit ahead;
				// above 90 degrees the fire ball is behind the target along the path, so the new
				// ball goes on the Pre side.
				bool insertBehind = Angle(target.getPosition(), fireBall.m_kVector3position, point) > 90.0;
				if (insertBehind)
				{
					LC_BallContrller pre = target.Pre;
					target.Pre = newBall;
					newBall.Pre = pre;
					newBall.Next = target;
					if (pre != null)
					{
						pre.Next = newBall;
					}
					// When the head is hit, the new ball takes processIndex one below it and
					// becomes the new head. Otherwise it takes the target's place and the later
					// push moves the target and the rest forward: a target at 10 becomes 11 and
					// the new ball sits at 10.
					if (positionInSegment == 1)
					{
						newBall.processIndex = target.processIndex - 1f;
					}
					else
					{
						newBall.processIndex = target.processIndex;
					}
				}
				else
				{
					LC_BallContrller next = target.Next;
					target.Next = newBall;
					newBall.Pre = target;
					newBall.Next = next;
					if (next != null)
					{
						next.Pre = newBall;
					}
					// Inserted after the target at processIndex + 1; UpdateBallAndBallDistance
					// then pushes any following ball that is closer than 1.
					newBall.processIndex = target.processIndex + 1f;
				}
				EliminateQueue.Add(newBall);
				mActiveBallQueue.Remove(fireBall);
				OnBomb(fireBall);
				if (insertBehind)
				{
					if (positionInSegment == 1)
					{
						mSnakeSegment[mSnakeSegmentIndex] = newBall;
					}
					UpdateBallAndBallDistance(mSnakeSegment[mSnakeSegmentIndex], true);
				}
				else
				{
					UpdateBallAndBallDistance(mSnakeSegment[mSnakeSegmentIndex], true);
				}
				World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/shot01");
			}
			hitBalls.RemoveAt(hitIndex);
		}
	}

	/// <summary>
	/// Returns the angle at cen in degrees, from 0 to 180, using only x and y: first at (1,0) and
	/// second at (0,1) relative to cen give 90.
	/// </summary>
	public static double Angle(Vector3 cen, Vector3 first, Vector3 second)
	{
		double ax = first.x - cen.x;
		double ay = first.y - cen.y;
		double bx = second.x - cen.x;
		double by = second.y - cen.y;
		double dot = ax * bx + ay * by;
		double lengthA = Math.Sqrt(ax * ax + ay * ay);
		double lengthB = Math.Sqrt(bx * bx + by * by);
		double cos = dot / (lengthA * lengthB);
		return Math.Acos(cos) * 180.0 / Mathf.PI;
	}

	/// <summary>
	/// Called on collision; it only queues the pair, and CheckFireBallCross applies it on the next
	/// play tick.
	/// </summary>
	public void FireBallCross(FireBall _fireBall, Ball _ball)
	{
		hitBalls.Add(new HitBall { _ball = _ball, _fireBall = _fireBall });
	}

	/// <summary>
	/// Holds SpeedCut for 5 s and then sets NormalSpeed, whatever speed was active before.
	/// </summary>
	private IEnumerator SlowDown()
	{
		mAttackSpeed = SpeedCut;
		yield return new WaitForSeconds(5f);
		mAttackSpeed = NormalSpeed;
	}

	/// <summary>
	/// In the first phase, each queued ball with a same-colour run of at least 3 marks that run,
	/// plus any bomb radius, with IsNextDelete and scores it. In the second phase each segment is
	/// walked: marked balls are unlinked and disposed, the surviving pieces become new segments,
	/// and pieces whose facing ends match in colour are sent into fallback.
	/// </summary>
	private void CheckEliminate()
	{
		bool eliminated = false;
		Vector3 comboPosition = Vector3.zero;
		for (int i = EliminateQueue.Count - 1; i >= 0; i--)
		{
			LC_BallContrller ball = EliminateQueue[i];
			LC_BallContrller targetLogicBall;
			LC_BallContrller targetLogicBallPre;
			LC_BallContrller ballContrllerBomb;
			int sameColorCount = ball.TheSameColorQueue(out targetLogicBall, out targetLogicBallPre, out ballContrllerBomb);
			if (sameColorCount >= 3)
			{
				eliminated = true;
				// Marks from targetLogicBall forward until it reaches targetLogicBallPre, which
				// was marked first, so both ends of the run are included.
				targetLogicBallPre.IsNextDelete = true;
				do
				{
					targetLogicBall.IsNextDelete = true;
					targetLogicBall = targetLogicBall.Next;
				}
				while (targetLogicBall != targetLogicBallPre);
				if (ballContrllerBomb != null)
				{
					// A bomb in the run marks every ball within 2 world units of it, in any
					// segment.
					for (int segmentIndex = mSnakeSegment.Count - 1; segmentIndex >= 0; segmentIndex--)
					{
						for (LC_BallContrller other = mSnakeSegment[segmentIndex]; other != null; other = other.Next)
						{
							float distance = Vector3.Distance(other.getPosition(), ballContrllerBomb.getPosition());
							if (distance < 2f)
							{
								other.IsNextDelete = true;
							}
						}
					}
				}
				// Scores the run count minus one: a count of 4 gives 3 points.
				AddGrade(sameColorCount - 1, EliminateType.Ordinary);
				if (comboBallContrller.Contains(ball))
				{
					TotleComboTime++;
					comboTime++;
					ASingleton<UI_Manager>.Instance.Execute<UI_PlayController>("Comb", comboTime);
					AddGrade(comboTime, EliminateType.Combo);
					comboBallContrller.Remove(ball);
				}
				else
				{
					comboTime = 0;
				}
				// The clip suffix is comboTime + 1, so an ordinary removal plays combo1 and the
				// first combo plays combo2.
				World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/combo" + (comboTime + 1));
			}
			// Records where the third combo happened for the single super effect played in the
			// second phase.
			if (comboTime == 3)
			{
				comboPosition = ball.getPosition();
			}
		}
		// Cleared even for balls that did not form a run; they are tested again only if they are
		// queued again.
		EliminateQueue.Clear();
		if (!eliminated)
		{
			return;
		}
		// Walks segments from the end so that runs inserted after segmentIndex do not shift the
		// indices still to be visited.
		for (int segmentIndex = mSnakeSegment.Count - 1; segmentIndex >= 0; segmentIndex--)
		{
			LC_BallContrller ball = mSnakeSegment[segmentIndex];
			List<LC_BallContrller> runs = new List<LC_BallContrller>();
			// Taken before unlinking and set to null below when deleted, so afterwards null means
			// this segment's first or last ball was removed.
			LC_BallContrller head = ball.Head;
			LC_BallContrller tail = ball.Tail;
			bool anyDeleted = false;
			// Colour of the first deleted ball, used to tint a Colorful ball's effect.
			LogicObject.LogicalObjectType logicalObjectType = LogicObject.LogicalObjectType.None;
			bool startsRun = true;
			do
			{
				// startsRun makes the first surviving ball after each deleted stretch start a new
				// entry in runs.
				if (!ball.IsNextDelete && startsRun)
				{
					runs.Add(ball);
					startsRun = false;
				}
				if (ball.IsNextDelete)
				{
					startsRun = true;
					if (logicalObjectType == LogicObject.LogicalObjectType.None)
					{
						logicalObjectType = ball.m_eLogicalObjectType;
					}
					anyDeleted = true;
					// Only the neighbours' links to the deleted ball are cleared, which splits the
					// chain so each group of survivors becomes its own run.
					if (ball.Pre != null)
					{
						ball.Pre.Next = null;
					}
					if (ball.Next != null)
					{
						ball.Next.Pre = null;
					}
					if (head == ball)
					{
						head = null;
					}
					if (tail == ball)
					{
						tail = null;
					}
					// comboTime picks the effect tier: 1 plays highlight, 2 plays hit, and 3 plays
					// the super effect at comboPosition; higher counts add none of these.
					if (comboTime == 1)
					{
						if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Blue)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_blue_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
						}
						else if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Red)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_red_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
						}
						else if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Yellow)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_yellow_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
						}
					}
					else if (comboTime == 2)
					{
						if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Blue)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_hit_blue_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
						}
						else if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Red)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_hit_red_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
						}
						else if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Yellow)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_hit_yellow_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
						}
					}
					else if (comboTime == 3)
					{
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_hit_super_01", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, comboPosition);
					}
					if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Blue)
					{
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_blue_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
					}
					else if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Red)
					{
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_red_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
					}
					else if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Yellow)
					{
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_yellow_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
					}
					else if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.SlowDown)
					{
						// A new slow-down replaces the running one, so its full five seconds count.
						if (mSlowDown != null)
						{
							AMonoSingleton<App>.Instance.StopCoroutine(mSlowDown);
						}
						mSlowDown = AMonoSingleton<App>.Instance.StartCoroutine(SlowDown());
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_prop_time_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform);
					}
					else if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Colorful)
					{
						if (logicalObjectType == LogicObject.LogicalObjectType.Blue)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_blue_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
						}
						else if (logicalObjectType == LogicObject.LogicalObjectType.Red)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_red_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
						}
						else if (logicalObjectType == LogicObject.LogicalObjectType.Yellow)
						{
							World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_Highlight_yellow_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
						}
					}
					else if (ball.m_eLogicalObjectType == LogicObject.LogicalObjectType.Bomb)
					{
						World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/bomb_explosion");
						World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_prop_bomb_02", World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform, ball.getPosition());
					}
					ball.Dispose();
				}
				// The deleted ball's own Next was not cleared above, so the walk continues past it
				// to the next survivor.
				ball = ball.Next;
			}
			while (ball != null);
			if (!anyDeleted)
			{
				continue;
			}
			bool noneSurvived = runs.Count == 0;
			LC_BallContrller targetBallContrller = null;
			// If this segment's first ball was deleted, the previous segment's head is put in
			// front, so its tail is compared with the first survivor here; for runs [A, B] this
			// gives [P, A, B].
			if (head == null && segmentIndex > 0)
			{
				runs.Insert(0, mSnakeSegment[segmentIndex - 1].Head);
			}
			if (tail == null && segmentIndex + 1 <= mSnakeSegment.Count - 1)
			{
				runs.Add(mSnakeSegment[segmentIndex + 1].Head);
			}
			// Each run's tail is compared with the next run's head; on a colour match the head
			// falls back toward that tail and becomes a combo candidate.
			for (int i = 0; i < runs.Count; i++)
			{
				targetBallContrller = runs[i].Tail;
				int nextIndex = i + 1;
				if (targetBallContrller == null || nextIndex >= runs.Count)
				{
					continue;
				}
				LC_BallContrller nextHead = runs[nextIndex].Head;
				if (nextHead != null && targetBallContrller.m_eLogicalObjectType == nextHead.m_eLogicalObjectType)
				{
					nextHead.BallTowards = targetBallContrller;
					FallbackQueue.Add(nextHead);
					comboBallContrller.Add(nextHead);
				}
			}
			// The borrowed neighbouring heads are taken out again so those segments are not listed
			// twice when runs are written back.
			if (head == null && segmentIndex > 0)
			{
				runs.Remove(mSnakeSegment[segmentIndex - 1].Head);
			}
			if (tail == null && segmentIndex + 1 <= mSnakeSegment.Count - 1)
			{
				runs.Remove(mSnakeSegment[segmentIndex + 1].Head);
			}
			// The first surviving run replaces this segment's slot and the others are inserted
			// after it, keeping their order along the path.
			for (int i = 0; i < runs.Count; i++)
			{
				if (i == 0)
				{
					mSnakeSegment[segmentIndex] = runs[i];
				}
				else
				{
					mSnakeSegment.Insert(segmentIndex + i, runs[i]);
				}
			}
			// With no survivors the loop above wrote nothing, so the slot still refers to a
			// deleted ball and is removed.
			if (noneSurvived)
			{
				mSnakeSegment.RemoveAt(segmentIndex);
			}
		}
	}

	/// <summary>
	/// Walks pairs from the front backward; when the rear tail comes within 1 of the front head,
	/// the front is placed at exactly tail + 1, linked on, and dropped from the list. For example,
	/// tail 20.3 and head 21.0 join with the head at 21.3. Removing at index leaves the lower
	/// indices still to be visited in place.
	/// </summary>
	private void CheckSnakeConnect()
	{
		int index = mSnakeSegment.Count;
		while (index-- > 1)
		{
			LC_BallContrller front = mSnakeSegment[index];
			LC_BallContrller rear = mSnakeSegment[index - 1];
			LC_BallContrller tail = rear.Tail;
			if (tail.processIndex + 1f >= front.processIndex)
			{
				front.processIndex = tail.processIndex + 1f;
				UpdateBallAndBallDistance(front);
				tail.Next = front;
				front.Pre = tail;
				mSnakeSegment.RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Runs after 5 combos, during play, and only once the opening speed-up has ended. The flying
	/// item is tweened to a random live ball over 0.4 s, and that ball is then turned into the item
	/// type.
	/// </summary>
	private void ProduceItem()
	{
		if (TotleComboTime >= 5 && m_kGameOverType == GameOverType.None && m_kStartProduceItem)
		{
			// Range with int bounds gives 4, 5 or 6; type 4 also gets the bomb effect attached.
			int itemType = UnityEngine.Random.Range(4, 7);
			List<LC_BallContrller> balls = new List<LC_BallContrller>();
			for (int segmentIndex = mSnakeSegment.Count - 1; segmentIndex >= 0; segmentIndex--)
			{
				LC_BallContrller ball = mSnakeSegment[segmentIndex];
				// Collection stops at the first disposed or marked ball in each segment.
				while (ball != null && !ball.Disposed && !ball.IsNextDelete)
				{
					balls.Add(ball);
					ball = ball.Next;
				}
			}
			LC_BallContrller _flyItem = ASingleton<ComponentFactory>.Instance.Create<LC_BallContrller, int>(itemType);
			if (itemType == 4)
			{
				_flyItem.AttachGfx("GameAssets/Gfx/effects/effects_prop_bomb_01");
			}
			_flyItem.m_kBall.transform.position = GameObject.Find("fayuanImage").transform.position;
			// On an empty list, Range(0, 0) returns 0, and the guard below skips the tween.
			int index = UnityEngine.Random.Range(0, balls.Count);
			if (balls.Count > index)
			{
				_flyItem.m_kBall.transform.DOMove(balls[index].getPosition(), 0.4f).OnComplete(delegate
				{
					_flyItem.Dispose();
					balls[index].UpdateBallType(itemType);
				});
			}
			// Reset whether or not a target ball was found.
			TotleComboTime = 0;
			ObserverHelper<bool>.SendMessage(MessageMonitorType.RefreshGrade, this, new MessageArgs<bool>(true));
		}
	}

	/// <summary>
	/// Only pushes later balls forward to a gap of at least 1 and never pulls them back; it
	/// optionally refreshes each ball's position.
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
	/// Sets an exact gap of 1, so the balls after a falling-back head are pulled along with it.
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
			LC_BallContrller ball = mSnakeSegment[count];
			do
			{
				ball.UpdateBall();
				ball = ball.Next;
			}
			while (ball != null);
		}
	}

	/// <summary>
	/// Moves each fallback head back 16 units per second, dragging its followers. Once it is within
	/// 1 of the target tail it is queued for elimination, and CheckSnakeConnect performs the actual
	/// join. An entry is dropped if either ball was disposed, and backward iteration keeps RemoveAt
	/// safe.
	/// </summary>
	private void CheckFallBackBall()
	{
		int count = FallbackQueue.Count;
		while (count-- > 0)
		{
			LC_BallContrller ball = FallbackQueue[count];
			if (ball.Disposed || ball.BallTowards.Disposed)
			{
				FallbackQueue.RemoveAt(count);
				continue;
			}
			ball.processIndex -= Time.deltaTime * 16f;
			UpdateBallConnectDistance(ball);
			if (ball.processIndex <= ball.BallTowards.processIndex + 1f)
			{
				EliminateQueue.Add(ball);
				FallbackQueue.RemoveAt(count);
			}
		}
	}

	/// <summary>
	/// Iterates backward so removing an out-of-bounds fire ball does not skip the next one.
	/// </summary>
	private void UpdateFireBall()
	{
		float deltaTime = Time.deltaTime;
		for (int i = mActiveBallQueue.Count - 1; i >= 0; i--)
		{
			LC_FireBallController fireBall = mActiveBallQueue[i];
			fireBall.Tick(deltaTime);
			if (fireBall.IsOutOfBounds())
			{
				World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/ball_destroying");
				mActiveBallQueue.RemoveAt(i);
				OnBomb(fireBall);
			}
		}
	}

	/// <summary>
	/// Removes the fire ball from the scene before disposing it; used both for hits and for balls
	/// that leave the bounds.
	/// </summary>
	public void OnBomb(LC_FireBallController fire)
	{
		World.Scene.GetComponent<WorldManagerComponent>().RemoveLogicalObjectToSence(fire);
		fire.Dispose();
	}

	/// <summary>
	/// Spawns at the map's FirePoint with r, and registers in mActiveBallQueue so
	/// CheckFireBallCross can match later hits to it.
	/// </summary>
	public void OnFire(int _chartype, Vector3 r)
	{
		World.Scene.GetComponent<AudioManagerComponent>().PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/pop");
		LC_FireBallController fireBall = ASingleton<ComponentFactory>.Instance.Create<LC_FireBallController, int, Vector3, Vector3>(_chartype, m_kMapConfig.FirePoint, r);
		mActiveBallQueue.Add(fireBall);
		World.Scene.GetComponent<WorldManagerComponent>().AddLogicalObjectToSence(fireBall);
	}
}
