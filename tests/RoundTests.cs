/*
 * Drives the running game from the shared fixture to check a round end to end: feeding the chain,
 * firing and inserting balls, colour matches, scoring, combos, items, win and loss transitions,
 * effect pooling and table loading. NewRound restarts the round and swaps in a frozen chain of
 * chosen types. FireAt shoots at a chain ball and waits until the shot has landed. Chain flattens
 * every segment into one ordered list, and Types maps it to ints for assertions. Private state
 * inside Style is read and written through Field and SetField.
 */
using System.Collections.Generic;
using System.Linq;
using TelbeBex;
using UnityEngine;
using Xunit;
using static GameFixture;

[Collection("game")]
public class RoundTests
{
    /// <summary>
    /// Aim directions are measured from this point. The pointer test expects the shooter's facing
    /// to match a direction taken from here.
    /// </summary>
    private static readonly Vector3 FirePoint = new Vector3(0, -4.5f, 0);

    public RoundTests(GameFixture _fixture)
    {
        // A previous test may leave the machine in GameOver, so each test first waits for play.
        Until(() => Machine.m_eCurrentStateType == StateType.Game_Play);
    }

    /// <summary>
    /// This is the live list held by Style, so the Clear and Add calls in NewRound change the
    /// game's own chain.
    /// </summary>
    private static List<LC_BallContrller> Segments => Field<List<LC_BallContrller>>(Style, "mSnakeSegment");

    /// <summary>A fresh round (through GameOver and Ready) on Map1 whose chain is replaced by a standing one of
    /// the given types, from index 0.5 on the map's first row (y = 5.4, running toward +x).</summary>
    private static List<LC_BallContrller> NewRound(params int[] _types)
    {
        Machine.ChangeState(StateType.Game_GameOver);
        Until(() => Machine.m_eCurrentStateType == StateType.Game_Play);
        Seconds(1.6f);
        Style.m_kMapConfig = Resources.Load<MapConfig>("Map1");
        Style.m_kMapConfig.InitRunningConfg();
        // A speed of zero freezes the chain, so processIndex values and positions hold still while
        // a shot is in flight.
        SetField(Style, "mAttackSpeed", 0f);
        foreach (LC_BallContrller head in Segments)
        {
            // The next link is saved before Dispose, so the walk never reads a disposed ball's
            // links.
            for (LC_BallContrller ball = head, next; ball != null; ball = next)
            {
                next = ball.Next;
                ball.Dispose();
            }
        }
        Segments.Clear();
        var chain = _types.Select(_type => ComponentFactory.Instance.Create<LC_BallContrller, int>(_type)).ToList();
        for (int i = 0; i < chain.Count; i++)
        {
            // Balls sit one unit apart from 0.5, for example 0.5, 1.5 and 2.5 for three types.
            // UpdateBall then places each ball at its index.
            chain[i].processIndex = 0.5f + i;
            chain[i].Pre = i > 0 ? chain[i - 1] : null;
            chain[i].Next = i + 1 < chain.Count ? chain[i + 1] : null;
            chain[i].UpdateBall();
        }
        // Only the head is registered, and the rest are reached through Next. With no types the
        // round has no segments, which the out-of-bounds test relies on.
        if (chain.Count > 0) Segments.Add(chain[0]);
        return chain;
    }

    private static List<LC_BallContrller> Chain()
    {
        var balls = new List<LC_BallContrller>();
        foreach (LC_BallContrller head in Segments)
        {
            for (LC_BallContrller ball = head; ball != null; ball = ball.Next) balls.Add(ball);
        }
        return balls;
    }

    private static int[] Types() => Chain().Select(_ball => (int)_ball.m_eLogicalObjectType).ToArray();

    /// <summary>Fires a ball of the type at a point beside the target ball, and runs frames until it is inserted.</summary>
    private static void FireAt(int _type, LC_BallContrller _target, float _xOffset = 0)
    {
        Vector3 aim = _target.getPosition() + new Vector3(_xOffset, 0, 0);
        int before = Chain().Count;
        Style.OnFire(_type, (aim - FirePoint).normalized);
        // Waits up to two seconds for every fired ball to leave the active list, then expects
        // exactly one more ball in the chain.
        Until(() => Field<List<LC_FireBallController>>(Style, "mActiveBallQueue").Count == 0, 2);
        Assert.Equal(before + 1, Chain().Count);
    }

    [Fact]
    public void ChainFeedsInAndAdvancesAlongTheMap()
    {
        Machine.ChangeState(StateType.Game_GameOver);
        Until(() => Machine.m_eCurrentStateType == StateType.Game_Play);
        Seconds(1);
        int count = Chain().Count;
        LC_BallContrller front = Chain().Last();
        float index = front.processIndex;
        Seconds(1);
        Assert.True(Chain().Count > count);
        Assert.True(front.processIndex > index);
        Assert.Equal(Style.m_kMapConfig.GetPoint(front.processIndex), front.m_kBall.transform.position);
    }

    [Fact]
    public void FiredBallIsInsertedOnTheSideTheAngleRulePicks()
    {
        List<LC_BallContrller> chain = NewRound(1, 2, 1, 2, 1, 2);
        // Aiming 0.15 units to the -x side of chain[3] puts the new ball before it, giving
        // 1,2,1,3,2,1,2. Aiming to the +x side of chain[1] puts it after that ball. Objects are
        // tracked by reference, so chain[1] still means the same ball after the first insert.
        FireAt(3, chain[3], -0.15f);
        Assert.Equal(new[] { 1, 2, 1, 3, 2, 1, 2 }, Types());
        FireAt(3, chain[1], 0.15f);
        Assert.Equal(new[] { 1, 2, 3, 1, 3, 2, 1, 2 }, Types());
        List<LC_BallContrller> after = Chain();
        // After both inserts every neighbour must still be at least one unit apart, within a small
        // tolerance.
        for (int i = 1; i < after.Count; i++) Assert.True(after[i].processIndex >= after[i - 1].processIndex + 1 - 1e-4f);
    }

    [Fact]
    public void ThreeOfAColourAreRemovedAndScoredAsCountLessOne()
    {
        // Firing 1 before chain[2] makes three 1s in a row. They go, leaving 2,3,3,2, and the
        // score is 3 − 1 = 2. The UI shows grade over the target, which is 100 on this level.
        List<LC_BallContrller> chain = NewRound(2, 3, 1, 1, 3, 2);
        FireAt(1, chain[2], -0.15f);
        Seconds(0.1f);
        Assert.Equal(new[] { 2, 3, 3, 2 }, Types());
        Assert.Equal(2, Style.CouncilGrade);
        Assert.Equal("2/100", Active("UI_Play/CouncilGrade").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void MatchingGapRollsBackAndCountsACombo()
    {
        // The three 1s go first. The gap then closes between 2,2 and 2, making a second match that
        // leaves 3,3. The score is 2 for each match plus 10 for the combo, and the half-second
        // wait covers the rollback.
        List<LC_BallContrller> chain = NewRound(3, 2, 2, 1, 1, 2, 3);
        FireAt(1, chain[3], -0.15f);
        Seconds(0.5f);
        Assert.Equal(new[] { 3, 3 }, Types());
        Assert.Equal(2 + 2 + 10, Style.CouncilGrade);
        Assert.Equal(1, Style.TotleComboTime);
        Assert.Equal("1", Active("UI_Play/Comb").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void BombClearsEveryBallWithinTwoUnits()
    {
        // Firing 1 before chain[6] gives 1,1,1 next to the bomb at chain[8]. Positions are
        // captured before the wait. The band between 1.9 and 2.1 units is left unchecked so the
        // two-unit edge cannot decide the result.
        List<LC_BallContrller> chain = NewRound(2, 3, 2, 3, 2, 3, 1, 1, 4, 3, 2, 3, 2, 3, 2, 3);
        FireAt(1, chain[6], -0.15f);
        LC_BallContrller bomb = chain[8];
        var near = Chain().Where(_ball => Vector3.Distance(_ball.getPosition(), bomb.getPosition()) < 1.9f).ToList();
        var far = Chain().Where(_ball => Vector3.Distance(_ball.getPosition(), bomb.getPosition()) > 2.1f).ToList();
        Seconds(0.04f);
        Assert.All(near, _ball => Assert.DoesNotContain(_ball, Chain()));
        Assert.All(far, _ball => Assert.Contains(_ball, Chain()));
    }

    [Fact]
    public void SlowDownBallSlowsTheChainForFiveSeconds()
    {
        // The 1s match alongside the type-6 ball, which drops the speed to 0.5. Five seconds later
        // the speed is expected to be 1.8, not the zero NewRound set.
        List<LC_BallContrller> chain = NewRound(2, 1, 1, 6, 3);
        FireAt(1, chain[1], -0.15f);
        Seconds(0.1f);
        Assert.Equal(0.5f, Field<float>(Style, "mAttackSpeed"));
        Seconds(5);
        Assert.Equal(1.8f, Field<float>(Style, "mAttackSpeed"));
    }

    [Fact]
    public void FiveCombosTurnAChainBallIntoAnItem()
    {
        NewRound(1, 2, 1, 2, 1, 2);
        // Setting the combo count to 5 directly is expected to reset it to 0 and leave exactly one
        // ball of type 4 or above.
        Style.TotleComboTime = 5;
        Seconds(0.6f);
        Assert.Equal(0, Style.TotleComboTime);
        Assert.Single(Types(), _type => _type >= 4);
    }

    [Fact]
    public void ReachingTheTargetWinsAndTheNextRoundKeepsTheTotals()
    {
        List<LC_BallContrller> chain = NewRound(2, 1, 1, 3);
        // A three-ball match adds 2, which reaches the target. The totals then carry over: 500 + 2
        // = 502 at level 2, and the next target is 110.
        Style.CouncilGrade = Style.CouncilGradeMax - 2;
        Style.TotalGrade = 500;
        FireAt(1, chain[1], -0.15f);
        Seconds(0.1f);
        Assert.Equal(StateType.Game_GameOver, Machine.m_eCurrentStateType);
        Assert.Equal(GameStylesShoot.GameOverType.Next, Style.m_kGameOverType);
        Until(() => Machine.m_eCurrentStateType == StateType.Game_Play, 3);
        Assert.Equal(2, Style.TotalLevel);
        Assert.Equal(502, Style.TotalGrade);
        Assert.Equal(0, Style.CouncilGrade);
        Assert.Equal(110, Style.CouncilGradeMax);
    }

    [Fact]
    public void ComboMatchReachingTheTargetAdvancesOneLevel()
    {
        List<LC_BallContrller> chain = NewRound(3, 2, 2, 1, 1, 2, 3);
        // The combo match adds 14 against a gap of 4, yet only one level is expected to advance.
        Style.CouncilGrade = Style.CouncilGradeMax - 4;
        FireAt(1, chain[3], -0.15f);
        Seconds(0.5f);
        Assert.Equal(GameStylesShoot.GameOverType.Next, Style.m_kGameOverType);
        Until(() => Machine.m_eCurrentStateType == StateType.Game_Play, 3);
        Assert.Equal(2, Style.TotalLevel);
        Assert.Equal(110, Style.CouncilGradeMax);
    }

    [Fact]
    public void TailPassingTheFailurePointLosesAndTheNextRoundResets()
    {
        List<LC_BallContrller> chain = NewRound(1, 2, 3);
        Style.TotalGrade = 40;
        Style.TotalLevel = 3;
        // Moving the tail past FailurePoint loses the round, and the next round resets to level 1
        // with a total of 0.
        chain[2].processIndex = Style.m_kMapConfig.FailurePoint + 0.5f;
        Seconds(0.06f);
        Assert.Equal(StateType.Game_GameOver, Machine.m_eCurrentStateType);
        Assert.Equal(GameStylesShoot.GameOverType.Over, Style.m_kGameOverType);
        Until(() => Machine.m_eCurrentStateType == StateType.Game_Play, 3);
        Assert.Equal(1, Style.TotalLevel);
        Assert.Equal(0, Style.TotalGrade);
    }

    [Fact]
    public void FiredBallLeavingTheBoundsIsRemoved()
    {
        NewRound();
        Style.OnFire(1, Vector3.right);
        Seconds(0.4f);
        Assert.Empty(Field<List<LC_FireBallController>>(Style, "mActiveBallQueue"));
        Assert.Empty(Object.FindObjectsOfType<FireBall>());
    }

    [Fact]
    public void FireBallOfATypeNotInTheTableHasNoViewAndIsDisposed()
    {
        // Type 7 has no table entry (see the CharType test), so no view is created.
        var ball = ComponentFactory.Instance.Create<LC_FireBallController, int, Vector3, Vector3>(7, FirePoint, Vector3.right);
        Assert.Null(ball.m_kFireBall);
        ball.Dispose();
        Assert.True(ball.Disposed);
    }

    [Fact]
    public void ShooterAimsAtThePointerMarksTheHitAndFiresOnRelease()
    {
        List<LC_BallContrller> chain = NewRound(1, 2, 1, 2, 1, 2);
        Vector3 target = chain[2].getPosition();
        // Screen coordinates use 1280 pixels per 12 world units, centred on (360, 640). For
        // example, a ball at y = 5.4 maps to 640 + 576 = 1216.
        float x = 360 + target.x * 1280 / 12, y = 640 + target.y * 1280 / 12;
        FireNPC shooter = Object.FindObjectsOfType<FireNPC>().Single();
        Input.SimulatePointer(x, y, true);
        Seconds(0.02f);
        Assert.True(shooter.m_kArrow.activeSelf);
        Assert.True(Vector3.Distance((target - FirePoint).normalized, shooter.transform.right) < 1e-3f);
        Assert.Equal(target, shooter.m_kPoint.transform.position);
        Input.SimulatePointer(x, y, false);
        Seconds(0.02f);
        Assert.False(shooter.m_kArrow.activeSelf);
        Assert.False(shooter.m_kNewBall.gameObject.activeSelf);
        Assert.Single(Field<List<LC_FireBallController>>(Style, "mActiveBallQueue"));
        Seconds(0.3f);
        Assert.True(shooter.m_kNewBall.gameObject.activeSelf);
    }

    [Fact]
    public void EffectsGoBackToTheirPoolAfterAShortLife()
    {
        Transform actors = World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform;
        // After about a second the effect should be inactive and back in its pool. Fetch returns
        // the same object, and Recycle hands it back so the pool is left as it was found.
        World.Scene.GetComponent<GfxManagerComponent>().PlayGfx("GameAssets/Gfx/effects/effects_hit_super_01", actors, Vector3.one);
        GameObject effect = actors.Find("effects_hit_super_01").gameObject;
        Assert.Equal(Vector3.one, effect.transform.position);
        Seconds(1.1f);
        Assert.False(effect.activeInHierarchy);
        Assert.Same(effect, AssetPoolManager.Instance.Fetch("GameAssets/Gfx/effects/effects_hit_super_01", AssetConstant.AssetsType.Model));
        AssetPoolManager.Instance.Recycle(effect);
    }

    [Fact]
    public void CharTypeTableIsReadIntoEntries()
    {
        CS_CharType.DataEntry bomb = DBManager.Instance.m_kCS_CharType.GetEntryPtr(4);
        Assert.Equal("Bomb", bomb._Name);
        Assert.Equal((int)LogicObject.LogicalObjectType.Bomb, bomb._Type);
        Assert.Equal("GameAssets/Logic/Ball", bomb._ResPath);
        Assert.NotNull(Resources.Load<Sprite>(bomb._IconPath));
        Assert.Null(DBManager.Instance.m_kCS_CharType.GetEntryPtr(7));
    }

    [Fact]
    public void SameColourRunCountsWildcardsButNotOtherColours()
    {
        // The run starts from balls[2] and extends back to balls[1], stopping at the 2. It extends
        // forward through 5, 6, 1 and 4, stopping at the 3, for a count of 6. The bomb is
        // balls[6], and the trailing 1 is not counted.
        var types = new[] { 2, 1, 1, 5, 6, 1, 4, 3, 1 };
        var balls = types.Select(_type => new LC_BallContrller { m_eLogicalObjectType = (LogicObject.LogicalObjectType)_type }).ToArray();
        // Links are set both ways because the run is walked through both Pre and Next.
        for (int i = 1; i < balls.Length; i++)
        {
            balls[i].Pre = balls[i - 1];
            balls[i - 1].Next = balls[i];
        }
        int count = balls[2].TheSameColorQueue(out LC_BallContrller first, out LC_BallContrller last, out LC_BallContrller bomb);
        Assert.Equal(6, count);
        Assert.Same(balls[1], first);
        Assert.Same(balls[6], last);
        Assert.Same(balls[6], bomb);
    }
}
