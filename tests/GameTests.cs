// One test for each thing the game does, through the start's scene and commands, then the rules and
// branches that those rest on. The scripts share static state, so nothing runs in parallel.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit creates a new instance for each test, so the constructor builds a fresh scene every time.
/// </summary>
public class GameTests
{
    private readonly StringWriter m_Output = new StringWriter();
    private readonly Escena m_Escena;
    private readonly GameSceneController m_Game;

    public GameTests()
    {
        // The engine lists and m_Instance are static and outlive the previous test's scene.
        // Clearing both gives each test an empty engine and no leftover controller.
        EngineLoop.Clear();
        GameSceneController.m_Instance = null;
        // Output is captured before Build, so lines printed during Awake and the first frame, such
        // as the two pad names, land in m_Output.
        Console.SetOut(m_Output);
        m_Escena = Escena.Build(Path.Combine(AppContext.BaseDirectory, "Data.json"));
        m_Game = m_Escena.m_Game;
        // One frame, as in Main, so the tests begin from the same state the program shows first.
        EngineLoop.Frame(Escena.m_FrameTime);
    }

    private void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            m_Escena.Run(line);
        }
    }

    private string[] Printed()
    {
        return m_Output.ToString().Split(Environment.NewLine);
    }

    [Fact]
    public void StartButtonStartsRound()
    {
        Run("start");
        m_Escena.Show();

        Assert.False(m_Game.m_MenuPanel.activeSelf);
        Assert.True(m_Game.m_GamePanel.activeSelf);
        Assert.False(m_Game.m_FinalPanel.activeSelf);
        // The laugh plays first and the music right after it, on adjacent lines.
        Assert.Contains("sound: risa" + Environment.NewLine + "sound: musica", m_Output.ToString());
        Assert.Equal(m_Game.m_InitialTime, m_Game.m_Timer);
        // A round starts with the mouth at y 0.05.
        Assert.Equal(new Vector3(1, .05f, 0), m_Game.m_BossMouth.transform.localScale);
        // These names and counts come from the shipped Data.json.
        Assert.Contains("recipe 1: Tomate 3, Queso 2, Pan 1 | recipe 2: Lechuga 2, Carne 3, Cebolla 1", Printed());
        // Six enemies, child i at spawn point i, so the seventh point stays empty.
        Assert.Equal(6, m_Game.m_EnemiesReference.childCount);
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(m_Game.m_EnemiesSpawnPosition[i].position, m_Game.m_EnemiesReference.GetChild(i).position);
        }

        // Started again from the menu, the round starts over.
        Run("pick 0 0", "pick 1 3", "step 1", "spawn", "menu", "start");
        Assert.Equal(6, m_Game.m_EnemiesReference.childCount);
        Assert.Equal("0 0", m_Game.m_Player01ScoreText.text + " " + m_Game.m_Player02ScoreText.text);
        Assert.Equal(0, m_Game.m_Player01Score + m_Game.m_Player02Score);
        // Starting again from the menu resets the plate to its first sprite, and the next step
        // moves it to the second.
        Assert.Same(m_Game.m_Plato02[0], m_Game.m_Plato02Img.sprite);
        Run("step 1");
        Assert.Same(m_Game.m_Plato02[1], m_Game.m_Plato02Img.sprite);
    }

    [Fact]
    public void CountdownShowsTimeThenWinnerOnce()
    {
        Run("start");
        // One frame's time above 75.4, so after the frame's countdown 75.4 s remain, which the
        // test expects shown as 01:15.
        m_Game.m_Timer = 75.4f + Escena.m_FrameTime;
        EngineLoop.Frame(Escena.m_FrameTime);
        Assert.Equal("01:15", m_Game.m_TimerText.text);

        // 76 s is 4560 frames, more than the 75.4 s left, so the round must end inside this wait.
        Run("wait 76");
        Assert.Equal("00:00", m_Game.m_TimerText.text);
        Assert.False(m_Game.m_IsActive);
        Assert.True(m_Game.m_FinalPanel.activeSelf);
        // A tie shows the second player.
        Assert.False(m_Game.m_FirstPlayerWin.activeSelf);
        Assert.True(m_Game.m_SecondPlayerWin.activeSelf);

        m_Game.m_FinalPanel.SetActive(false);
        // The panel is hidden by hand, and a further second must not show it again, so the end of
        // the round is handled once.
        Run("wait 1");
        Assert.False(m_Game.m_FinalPanel.activeSelf);
    }

    [Fact]
    public void FirstPlayerAheadWins()
    {
        Run("start", "pick 0 0");
        // Timer at zero with player 1 ahead 1 to 0, so the next frames end the round and player 1
        // wins.
        m_Game.m_Timer = 0;
        Run("wait 0.1");

        Assert.True(m_Game.m_FirstPlayerWin.activeSelf);
        Assert.False(m_Game.m_SecondPlayerWin.activeSelf);
    }

    [Fact]
    public void PickupCountsScoresAndShowsStar()
    {
        // Ingredient indexes 0 to 2 belong to player 1 and 3 to 5 to player 2, so index 1 is
        // player 1's second ingredient and index 5 is player 2's third.
        Run("start", "pick 0 1", "pick 1 5");

        Assert.Equal(m_Game.m_Data.listIngredient[1].count - 1, m_Game.m_Player01Ingredient02Count);
        Assert.Equal(m_Game.m_Player01Ingredient02Count.ToString(), m_Game.m_Player01Ingredient02CountText.text);
        Assert.Equal(m_Game.m_Data.listIngredient[5].count - 1, m_Game.m_Player02Ingredient03Count);
        Assert.Equal(m_Game.m_Player02Ingredient03Count.ToString(), m_Game.m_Player02Ingredient03CountText.text);
        Assert.Equal("1", m_Game.m_Player01ScoreText.text);
        Assert.Equal("1", m_Game.m_Player02ScoreText.text);
        Assert.True(m_Game.m_Star01.activeSelf && m_Game.m_Star02.activeSelf);
        // Each pick adds 0.05 to the mouth: 0.05 at start plus two picks gives 0.15.
        Assert.Equal(.15f, m_Game.m_BossMouth.transform.localScale.y, 4);
        // Three laughs: one from start and one for each pick.
        Assert.Equal(3, Printed().Count(line => line == "sound: risa"));

        // The stars are expected to hide again within about a second.
        Run("wait 1.1");
        Assert.False(m_Game.m_Star01.activeSelf || m_Game.m_Star02.activeSelf);
    }

    [Fact]
    public void PickupRules()
    {
        Run("start");
        int count = m_Game.m_Player02Ingredient01Count;
        // count + 1 picks, one more than the recipe asks for.
        for (int i = 0; i <= count; i++)
        {
            Run("pick 1 3");
        }

        // The count stops at zero; the score still rises.
        Assert.Equal(0, m_Game.m_Player02Ingredient01Count);
        Assert.Equal("0", m_Game.m_Player02Ingredient01CountText.text);
        Assert.Equal(count + 1, m_Game.m_Player02Score);

        // Another player's ingredient changes no count or score, but the mouth still grows.
        Run("pick 0 4", "pick 1 0");
        Assert.Equal(0, m_Game.m_Player01Score);
        Assert.Equal(count + 1, m_Game.m_Player02Score);
        Assert.Equal(m_Game.m_Data.listIngredient[0].count, m_Game.m_Player01Ingredient01Count);
        Assert.Equal(m_Game.m_Data.listIngredient[4].count, m_Game.m_Player02Ingredient02Count);
        // The mouth grows 0.05 per pick: 1 unit at start, count + 1 picks and 2 others give 0.05 *
        // (count + 4). With a count of 2 that is 0.30.
        Assert.Equal(.05f * (count + 4), m_Game.m_BossMouth.transform.localScale.y, 4);
    }

    [Fact]
    public void PlateStepsAdvanceEachPlate()
    {
        Run("step 0");
        Assert.Same(m_Game.m_Plato01[1], m_Game.m_Plato01Img.sprite);
        Assert.Same(m_Game.m_Plato02[0], m_Game.m_Plato02Img.sprite);

        Run("step 1");
        Assert.Same(m_Game.m_Plato02[1], m_Game.m_Plato02Img.sprite);
    }

    [Fact]
    public void PlateStepPastLastSpriteKeepsLast()
    {
        // Count + 1 steps, four on three sprites, so the last step goes past the end.
        for (int i = 0; i <= m_Game.m_Plato01.Count; i++)
        {
            Run("step 0");
        }

        Assert.Same(m_Game.m_Plato01.Last(), m_Game.m_Plato01Img.sprite);
    }

    [Fact]
    public void SpawnEnemyAddsOneAtSpawnPosition()
    {
        Run("spawn");

        // Before start there are no enemies, so Assert.Single checks that exactly one child was
        // made.
        Transform enemy = Assert.Single(Enumerable.Range(0, m_Game.m_EnemiesReference.childCount).Select(m_Game.m_EnemiesReference.GetChild));
        Assert.Contains(enemy.position, m_Game.m_EnemiesSpawnPosition.Select(p => p.position));
    }

    [Fact]
    public void RestartStartsOver()
    {
        // The round is changed every way a restart must undo: chef moved, extra enemy, scores,
        // counts and plate.
        Run("start", "move 2 3", "spawn", "pick 0 0", "pick 1 3", "step 0");
        m_Game.m_Timer = 0;
        Run("wait 0.1", "restart");

        Assert.Equal(6, m_Game.m_EnemiesReference.childCount);
        // The first chef is back where Build placed it, the position its Awake recorded.
        Assert.Equal(new Vector3(-3, -2, 0), m_Escena.m_Chefs[0].transform.position);
        Assert.False(m_Game.m_FinalPanel.activeSelf);
        Assert.True(m_Game.m_GamePanel.activeSelf);
        Assert.True(m_Game.m_IsActive);
        Assert.Equal(m_Game.m_InitialTime, m_Game.m_Timer);
        Assert.Equal(new Vector3(1, .05f, 0), m_Game.m_BossMouth.transform.localScale);
        Assert.Equal("0", m_Game.m_Player01ScoreText.text);
        Assert.Equal("0", m_Game.m_Player02ScoreText.text);
        // listIngredient[3] is player 2's first ingredient.
        Assert.Equal(m_Game.m_Data.listIngredient[3].count.ToString(), m_Game.m_Player02Ingredient01CountText.text);
        Assert.Equal(m_Game.m_Data.listIngredient[0].count, m_Game.m_Player01Ingredient01Count);
        Assert.Same(m_Game.m_Plato01[0], m_Game.m_Plato01Img.sprite);
        Run("step 0");
        Assert.Same(m_Game.m_Plato01[1], m_Game.m_Plato01Img.sprite);
    }

    [Fact]
    public void BackButtonShowsMenu()
    {
        Run("start");
        m_Game.m_FinalPanel.SetActive(true);
        Run("menu");

        Assert.True(m_Game.m_MenuPanel.activeSelf);
        Assert.False(m_Game.m_GamePanel.activeSelf);
        Assert.False(m_Game.m_FinalPanel.activeSelf);
    }

    [Fact]
    public void CreditsOpenAndClose()
    {
        Run("credits");
        Assert.True(m_Game.m_CreditsPanel.activeSelf);

        Run("close");
        Assert.False(m_Game.m_CreditsPanel.activeSelf);
    }

    [Fact]
    public void SecondControllerRemovesOnlyItself()
    {
        GameObject other = new GameObject("Otro");
        // A second controller on its own object, while the first still holds m_Instance.
        other.AddComponent<GameSceneController>();
        EngineLoop.Frame(Escena.m_FrameTime);

        Assert.Same(m_Game, GameSceneController.m_Instance);
        Assert.Null(other.GetComponent<GameSceneController>());
        // Only the component goes; its GameObject and transform stay in the scene.
        Assert.Contains(other.transform, UnityEngine.Object.FindObjectsOfType<Transform>());
        Assert.DoesNotContain("Exception", m_Output.ToString());
    }

    [Fact]
    public void FreePlaceSweepEndsAndCircleFades()
    {
        // 16.2 s is 972 frames. The sweep has ended at (12, -3.5), and a further second must not
        // move it.
        Run("wait 16.2");
        Assert.Equal(new Vector3(12, -3.5f, 0), m_Escena.m_Place.place_free.transform.position);
        Run("wait 1");
        Assert.Equal(new Vector3(12, -3.5f, 0), m_Escena.m_Place.place_free.transform.position);

        Run("touch circle");
        Assert.Same(m_Escena.m_Circle, m_Escena.m_Place.obj_fade);
        Run("hit");
        // The hit prints a line with the circle's name and hides the circle.
        Assert.Contains("circle", Printed());
        Assert.False(m_Escena.m_Circle.activeSelf);
    }

    [Fact]
    public void SweepReturnsOneRowLowerAndIgnoresOtherTriggers()
    {
        // 2.5 s is 150 frames, with the sweep at the row's end, x 13.5. Six frames later it is
        // back at x -12, one row lower: y 4 becomes 2.5.
        Run("wait 2.5");
        Assert.Equal(new Vector3(13.5f, 4, 0), m_Escena.m_Place.place_free.transform.position);
        Run("wait 0.1");
        // place_free has no parent, so localPosition equals position.
        Assert.Equal(new Vector3(-12, 2.5f, 0), m_Escena.m_Place.place_free.transform.localPosition);

        // A trigger from an object not named circle leaves obj_fade unset.
        Run("touch box");
        Assert.Null(m_Escena.m_Place.obj_fade);
    }

    [Fact]
    public void CoinWaveShowsPooledPair()
    {
        MonedaAleatoria monedas = m_Escena.m_Monedas;
        Run("coins");

        Assert.True(monedas.spawnList1[0].activeSelf && monedas.spawnList2[0].activeSelf);
        // Left coins are expected in x -8 to -1 and right coins in 1 to 8, both at the spawn
        // point's height.
        Assert.InRange(monedas.spawnList1[0].transform.position.x, -8f, -1f);
        Assert.InRange(monedas.spawnList2[0].transform.position.x, 1f, 8f);
        Assert.Equal(monedas.spawnPoint.position.y, monedas.spawnList2[0].transform.position.y);

        // 0.15 s is 9 frames, enough for the second pair of the pools to show.
        Run("wait 0.15");
        Assert.True(monedas.spawnList1[1].activeSelf && monedas.spawnList2[1].activeSelf);
    }

    [Fact]
    public void CoinWaveWrapsAndStops()
    {
        Run("coins", "wait 0.25");
        // After 15 frames the wave counter has wrapped back to 0.
        Assert.Equal(0, m_Escena.m_Monedas.wave);

        Run("coins stop");
        // The count of these lines must not grow during a second after the stop.
        int shown = Printed().Count(line => line == "a");
        Run("wait 1");
        Assert.Equal(shown, Printed().Count(line => line == "a"));
    }

    [Fact]
    public void PadsLogNamesAndStick()
    {
        // Build plugs in two pads with the same name, and both names are logged once at startup.
        Assert.Equal(2, Printed().Count(line => line == Gamepad.all[0].name));

        Run("pad 1 right", "pad 0 left");
        Assert.Contains("btn der 1", Printed());
        Assert.Contains("btn izq 0", Printed());
    }

    [Fact]
    public void PadLogWithFewerPads()
    {
        // One pad for the first command, then none, so only one stick line can appear and a
        // missing pad must not throw.
        Gamepad.all.RemoveAt(1);
        Run("pad 0 right");
        Gamepad.all.Clear();
        Run("wait 0.1");

        Assert.Single(Printed(), line => line.StartsWith("btn"));
        Assert.DoesNotContain("Exception", m_Output.ToString());
    }

    [Fact]
    public void SpriteOrderFollowsHeight()
    {
        Run("move 2 1.234");

        // Height 1.234 becomes sorting order -123, that is -1.234 * 100 rounded.
        Assert.Equal(-123, m_Escena.m_Chefs[0].GetComponent<SpriteRenderer>().sortingOrder);
    }

    [Fact]
    public void SpriteOrderWithoutRendererDoesNothing()
    {
        // An object with a SpriteOrder but no SpriteRenderer must run its frames without an
        // exception.
        new GameObject("Sin sprite").AddComponent<SpriteOrder>();
        Run("wait 0.1");

        Assert.DoesNotContain("Exception", m_Output.ToString());
    }
}
