/*
 * Tests that drive the game through text commands and check what it prints and what it leaves in
 * the scene. The constructor resets the shared game state, seeds Unity's random generator and
 * boots the program before each test. Play routes commands through Program.Command under Capture,
 * which redirects the process-wide Console.Out; the assembly attribute runs tests one at a time so
 * no two captures share that writer. The helpers find the head, the snake's number and the rows in
 * the active scene, and RunUntil steps frames. Die builds on these to end a round at the first
 * block row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the player afresh and drives it with its commands.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so this runs before every test; the state is reset
    /// first because TheGame.Instance outlives each test.
    /// </summary>
    public GameTests()
    {
        TheGame.Instance.CurrentState = GameState.WaitForStart;
        // A fixed seed makes row layouts and numbers repeat from run to run, which the row
        // positions used by the tests depend on.
        UnityEngine.Random.InitState(7);
        Program.Boot();
    }

    private static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    private static string Play(params string[] commands) => Capture(() => Array.ForEach(commands, Program.Command));
    /// <summary>
    /// Reads the number after a label and a space, e.g. "logo angle 12.5" with label "logo angle"
    /// gives 12.5; with no match the group is empty and float.Parse throws.
    /// </summary>
    private static float Number(string text, string before) => float.Parse(Regex.Match(text, before + " ([0-9.]+)").Groups[1].Value);
    private static GameObject[] Roots() => SceneManager.GetActiveScene().GetRootGameObjects();
    private static Transform Head() => Roots().First(g => g.CompareTag(Tags.SnakeHead)).transform;
    private static int Snake() => int.Parse(CountText(Head()).text);
    /// <summary>
    /// GameObject.Find only returns active objects, so a hidden panel counts as not shown.
    /// </summary>
    private static bool Shown(string name) => GameObject.Find(name) != null;

    private static List<Transform> Row(float z = float.NaN)
    {
        // Keeps elements less than 1 from z, so z 41 keeps 40.5 but not 42; with the default NaN
        // every comparison is false, so all row elements are kept.
        return RowElements().Where(e => !(Math.Abs(e.position.z - z) >= 1)).ToList();
    }

    /// <summary>
    /// Steps at most 2000 frames and then asserts, so a condition that never comes fails the test
    /// instead of hanging it.
    /// </summary>
    private static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 2000 && !done(); i++)
        {
            Host.Frame();
        }
        Assert.True(done());
    }

    // Starts the round and runs the snake into the first row of blocks, made too strong to eat; gives the
    // snake's number as it meets them.
    private static int Die()
    {
        Play("tap");
        // 99 is more than the snake can pay off, so it cannot get through this row.
        Row(41).ForEach(e => CountText(e).text = "99");
        RunUntil(() => Head().position.z > 38);
        int snake = Snake();
        // The round stops in Pause once the snake has no balls left.
        RunUntil(() => TheGame.Instance.CurrentState == GameState.Pause);
        return snake;
    }

    [Fact]
    public void StartScreenShowsBannerAndSoundTurnsOffAndOn()
    {
        Assert.Matches("scene StartScene, banner ad shown\n(.*\n)*sound on", Play("show"));
        Assert.Contains("sound: click", Play("click setSound"));
        // With sound off the click plays nothing.
        Assert.DoesNotContain("sound:", Play("click restore"));
        Assert.Contains("sound off", Play("show"));
        Assert.Contains("sound on", Play("click setSound", "show"));
        Assert.Contains("sound: click", Play("click restore"));
    }

    [Fact]
    public void RemoveAdsUnpaidKeepsAdsAndPaidRemovesThemForGood()
    {
        Assert.Contains("removeads not paid", Play("click removeAD"));
        Assert.Contains("restored nothing", Play("click restore"));
        Assert.True(Phone.BannerShown);
        Phone.SetPaying(true);
        Assert.Contains("removeads paid", Play("click removeAD"));
        Assert.False(Phone.BannerShown);
        Assert.Contains("restored " + PlatformConstants.item_id_remove_ad, Play("click restore"));
        // With no reward video the round goes straight to game over, so no continue panel
        // intervenes.
        Phone.RewardVideoReady = false;
        Play("click startGame");
        Die();
        string output = Play("run 0.6");
        Assert.True(Shown("GameOverPanel"));
        Assert.DoesNotContain("banner ad shown", output);
        Assert.DoesNotContain("full-screen ad", output);
    }

    [Fact]
    public void RateLeaderboardAndShareNameTheSameGameOnBothScreens()
    {
        string start = Play("click RateGame", "click showLeaderborad", "click shareGame");
        Assert.Contains("store page of " + PlatformConstants.app_id, start);
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID, best 0", start);
        Assert.Contains("share \"Come and steer a snake of balls down the tunnel with me!\" " + PlatformConstants.share_url + " " + PlatformConstants.share_thumbimg, start);
        Phone.RewardVideoReady = false;
        Play("click startGame");
        Die();
        string over = Play("run 0.6", "click RateGame", "click shareGame");
        Assert.Contains("store page of " + PlatformConstants.app_id, over);
        // [1-9][0-9]* requires a score of at least 1, with no leading zero.
        Assert.Matches("share \"I scored [1-9][0-9]* steering .*\" " + Regex.Escape(PlatformConstants.share_url + " " + PlatformConstants.share_thumbimg), over);
    }

    [Fact]
    public void ButtonBarScalesOutAndBackIgnoringClicksWhileMovingAndLogoTurns()
    {
        float angle = Number(Play("show"), "logo angle");
        // The second click comes 0.1 s in, while the bar is still shrinking, and is ignored; so
        // the bar ends at scale 0 rather than back at 1.
        Assert.Contains("button bar scale 0\n", Play("click toggleButtonBar", "run 0.1", "click toggleButtonBar", "run 0.2", "show"));
        string show = Play("click toggleButtonBar", "run 0.3", "show");
        Assert.Contains("button bar scale 1\n", show);
        // The logo keeps turning, gaining over 30 degrees between the two readings.
        Assert.True(Number(show, "logo angle") > angle + 30);
    }

    [Fact]
    public void AlertDialogIsLocalized()
    {
        Assert.Contains("alert \"Come and steer", Capture(() => TheGame.Instance.ShowAlertDialog("Share_Msg", "Share_Msg_for_over")));
    }

    [Fact]
    public void PlayOpensGameSceneWithSnakeStartPanelRowsAndTunnel()
    {
        string show = Play("click startGame", "show");
        Assert.Contains("scene GameScene", show);
        Assert.Contains("panel StartPanel", show);
        Assert.Contains("tunnel rings 4, from z 0", show);
        Assert.Equal(5, Regex.Matches(show, "row at z").Count);
        Assert.Equal(4, TheGame.Instance.CurrentBalls);
    }

    [Fact]
    public void SwipeStartsTheRoundAndTheBodyFollowsTheSteeredHead()
    {
        string output = Play("click startGame", "drag 5", "show");
        Assert.Contains("banner ad hidden", output);
        Assert.Contains("text Score: 0", output);
        Assert.Equal(4, Roots().Count(g => g.CompareTag(Tags.SnakeBall)));
        // 162 is the drag for one lane, as in the ball test below, which drags 162 times the
        // ball's lane.
        Assert.Equal(1, Number(Play("drag 162", "run 2", "show"), "head in lane"));
        Assert.InRange(Head().position.z, 29, 31.5f);
        // Sorted by z descending, so body[0] is the ball right behind the head.
        List<Transform> body = Roots().Where(g => g.CompareTag(Tags.SnakeBall)).Select(g => g.transform).OrderByDescending(t => t.position.z).ToList();
        Assert.InRange(Head().position.z - body[0].position.z, 0.9f, 1.4f);
        Assert.InRange(body[0].position.z - body[1].position.z, 1.9f, 2.1f);
        // The first body ball turns about 45 degrees about z as it follows the head into the next
        // lane.
        Assert.InRange(body[0].eulerAngles.z, 44, 46);
    }

    [Fact]
    public void RowsAheadAreMadeAndRowsBehindCleared()
    {
        Play("click startGame", "tap");
        RunUntil(() => Head().position.z > 60);
        Assert.True(Number(Play("show"), "from z") > 30);
        // Rows are made about 40 ahead of the head at 60 and dropped behind it, so 17 is gone.
        Assert.NotEmpty(Row(101));
        Assert.Empty(Row(17));
    }

    [Fact]
    public void BallAddsItsNumberToTheSnake()
    {
        Play("click startGame", "tap");
        Transform ball = Row(17)[0];
        CountText(ball).text = "3";
        // The snake starts with 4, so eating a 3 makes 7.
        Play("drag " + 162 * Lane(ball), "run 1.2");
        Assert.Equal(7, Snake());
    }

    [Fact]
    public void BlockHitTakesOneFromBlockAndSnakeScoresAndSpeedsUp()
    {
        Play("click startGame", "tap");
        Row(41).ForEach(e => CountText(e).text = "3");
        RunUntil(() => Head().position.z > 38);
        int snake = Snake();
        Transform block = Row(41).First(e => Lane(e) == Lane(Head()));
        // The snake pays one ball per point the block loses, and each point scores.
        RunUntil(() => CountText(block).text == "2");
        Assert.Equal(snake - 1, Snake());
        Assert.Contains("text Score: 1", Play("show"));
        // A destroyed Unity object tests false, so this waits for the block to be removed after
        // three hits.
        RunUntil(() => !block);
        Assert.Equal(snake - 3, Snake());
        Play("run 0.1");
        Assert.True(Head().GetComponent<Rigidbody>().velocity.z > 15);
    }

    [Fact]
    public void OutOfBallsCountsDownFromFiveToGameOverAndATapSkipsIt()
    {
        Play("click startGame");
        Die();
        RunUntil(() => Shown("ContinuePanel"));
        Assert.Contains("text CountDown: 5", Play("show"));
        Assert.Contains("text CountDown: 4", Play("run 1", "show"));
        // Five seconds pass between the first two readings, so the count goes 5, 4, then 1.
        Assert.Contains("text CountDown: 1", Play("run 3", "show"));
        Play("run 1.3");
        Assert.True(Shown("GameOverPanel"));
        Assert.False(Shown("ContinuePanel"));
        Play("click RestartGame");
        Die();
        // A tap and a second are not enough to end the countdown; a second tap then brings game
        // over within 0.3 s.
        Play("tap", "run 1");
        Assert.False(Shown("GameOverPanel"));
        Play("tap", "run 0.3");
        Assert.True(Shown("GameOverPanel"));
    }

    [Fact]
    public void WithoutRewardVideoGameOverComesAtOnceAndKeepsAndPostsTheBest()
    {
        Phone.RewardVideoReady = false;
        Play("click startGame");
        Die();
        string output = Play("run 0.6", "show");
        Assert.Contains("panel GameOverPanel", output);
        Assert.Contains("banner ad shown", output);
        Assert.Contains("full-screen ad", output);
        // The best stays 0 on the first game over and takes the score only in the next round.
        Assert.Contains("text BestScore: 0", output);
        string score = Regex.Match(output, "GameOverScore: ([0-9]+)").Groups[1].Value;
        Assert.Contains("score " + score + " posted", output);
        Assert.Contains("best " + score, Play("click showLeaderborad"));
        Assert.Contains("panel StartPanel", Play("click RestartGame", "show"));
        Die();
        Assert.Contains("text BestScore: " + score, Play("run 0.6", "show"));
        Assert.Contains("scene StartScene", Play("click BackToStartScene", "show"));
    }

    [Fact]
    public void WatchedVideoBringsTheSnakeBackAtTheBlockAndPlayGoesOn()
    {
        Play("click startGame");
        int snake = Die();
        RunUntil(() => Shown("ContinuePanel"));
        // The drag starts play again after the video.
        Assert.Contains("reward video watched", Play("click WatchVideoContinueGame", "run 0.2", "drag 5"));
        Assert.False(Shown("ContinuePanel"));
        Assert.Equal(snake, Snake());
        Assert.Equal(snake, Roots().Count(g => g.CompareTag(Tags.SnakeBall)));
        // The head comes back near the block row at 41 that stopped it.
        Assert.InRange(Head().position.z, 38, 41);
        Play("run 1");
        Assert.True(Head().position.z > 45);
        Assert.Equal(GameState.Playing, TheGame.Instance.CurrentState);
    }

    // Every block row is followed by a ball row, no more than three ball rows come in a row, and numbers stay in range.
    [Fact]
    public void RowsFollowTheirRules()
    {
        Play("click startGame");
        TheGame.Instance.CurrentState = GameState.Playing;
        // Forcing Playing without a tap and moving GameLogic far away makes the game keep
        // producing rows, one letter per frame.
        GameObject.Find("GameLogic").transform.position = new Vector3(0, 0, 100000);
        string kinds = string.Empty;
        for (int i = 0; i < 400; i++)
        {
            Host.Frame();
            List<Transform> row = Row();
            int blocks = row.Count(e => e.name == "block");
            // F is a full row of 8 blocks, M a row with some blocks, b a row with none.
            kinds += blocks == 8 ? "F" : blocks > 0 ? "M" : "b";
            Assert.All(row, e => Assert.InRange(int.Parse(CountText(e).text), 1, e.name == "ball" ? 5 : 60));
        }
        // No two block rows touch, and at most three ball rows follow each other.
        Assert.DoesNotMatch("[FM][FM]|bbbb", kinds);
        // Each kind of row must turn up, in this order at least once.
        Assert.Matches("F.*M.*bbb", kinds);
    }
}
