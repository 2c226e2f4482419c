/*
 * Runs a timed two-player round. Button handlers wired in Start switch between the menu, game,
 * final and credits panels. While m_IsActive is set, Update drives Cronometer, which counts
 * m_Timer down and then opens the final panel and picks the winner. StartGame and RestartGame
 * reset the same state: timer, boss mouth scale, scores, plate sprites, recipe counts from m_Data
 * and six fresh enemies. RestartGame also returns every ChefController to its start.
 * IncreaseIngredientCount lowers a recipe count, raises a score, flashes a star and widens the
 * boss mouth through ChangeMouth.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSceneController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the first controller that wakes; later copies remove themselves.
    /// </summary>
    public static GameSceneController m_Instance;

    [Header("Panels")]
    public GameObject m_MenuPanel;
    public GameObject m_GamePanel;
    public GameObject m_FinalPanel;
    public GameObject m_CreditsPanel;
    public Button m_StartButton;
    public Button m_RestartButton;
    public Button m_BackButton;
    public Button m_CreditButton;
    public Button m_CreditBackButton;
    /// <summary>
    /// True while a round is running. Update ticks the clock only while it is set, and Cronometer
    /// clears it when time runs out.
    /// </summary>
    public bool m_IsActive;
    [Header("Main Chef")]
    public Image m_MainChef;
    [Header("Players")]
    public Image m_FirstPlayer;
    public Image m_SecondPlayer;
    [Header("Cronometer")]
    public float m_InitialTime = 60f;
    public float m_Timer;
    public TMP_Text m_TimerText;
    [Header("Score")]
    public int m_Player01Score;
    public TMP_Text m_Player01ScoreText;
    public int m_Player02Score;
    public TMP_Text m_Player02ScoreText;
    [Header("Receipts")]
    public TMP_Text m_Player01Ingredient01Text;
    public TMP_Text m_Player01Ingredient01CountText;
    public int m_Player01Ingredient01Count;
    public TMP_Text m_Player01Ingredient02Text;
    public TMP_Text m_Player01Ingredient02CountText;
    public int m_Player01Ingredient02Count;
    public TMP_Text m_Player01Ingredient03Text;
    public TMP_Text m_Player01Ingredient03CountText;
    public int m_Player01Ingredient03Count;

    /// <summary>
    /// Player two's slots mirror player one's but take m_Data entries 3, 4 and 5.
    /// </summary>
    public TMP_Text m_Player02Ingredient01Text;
    public TMP_Text m_Player02Ingredient01CountText;
    public int m_Player02Ingredient01Count;
    public TMP_Text m_Player02Ingredient02Text;
    public TMP_Text m_Player02Ingredient02CountText;
    public int m_Player02Ingredient02Count;
    public TMP_Text m_Player02Ingredient03Text;
    public TMP_Text m_Player02Ingredient03CountText;
    public int m_Player02Ingredient03Count;
    [Header("Data")]
    public Receipt m_Data;
    [Header("Data")]
    public List<GameObject> m_EnemiesPrefab;
    /// <summary>
    /// RespawnEnemies uses the first six positions, so this list needs at least six; SpawnEnemy
    /// picks from all of them.
    /// </summary>
    public List<Transform> m_EnemiesSpawnPosition;
    /// <summary>
    /// Parent of every spawned enemy, so ClearEnemies can find them as its children.
    /// </summary>
    public Transform m_EnemiesReference;
    [Header("Boss")]
    public GameObject m_BossMouth;
    [Header("AUDIO")]
    public Audio_Controller au_Controller;
    [Header("Winnner")]
    public GameObject m_FirstPlayerWin;
    public GameObject m_SecondPlayerWin;
    public GameObject m_Star01;
    public GameObject m_Star02;

    public Image m_Plato01Img;
    public List<Sprite> m_Plato01;
    /// <summary>
    /// Position in m_Plato01; reset to 0 on start and restart, and advanced by NextStep.
    /// </summary>
    private int m_Plato01Index = 0;
    public Image m_Plato02Img;
    public List<Sprite> m_Plato02;
    private int m_Plato02Index = 0;

    private void Awake()
    {
        // A second controller removes only this component, not its GameObject, and leaves
        // m_Instance pointing at the first.
        if (m_Instance != null && m_Instance != this)
        {
            Destroy(this);
            return;
        }

        m_Instance = this;
    }

    private void Start()
    {
        // Listeners are added once, when the component first starts.
        m_StartButton.onClick.AddListener(() => { StartGame(); });
        m_RestartButton.onClick.AddListener(() => { RestartGame(); });
        m_BackButton.onClick.AddListener(() => { BackToMenu(); });
        m_CreditButton.onClick.AddListener(() => { ActiveCredits(); });
        m_CreditBackButton.onClick.AddListener(() => { DeactiveCredits(); });

    }

    void Update()
    {
        if(m_IsActive)
        {
            Cronometer();
        }
    }

    public void StartGame()
    {
        m_MenuPanel.SetActive(false);
        m_GamePanel.SetActive(true);
        m_FinalPanel.SetActive(false);

        //Audio
        au_Controller.Audio_Risa();
        au_Controller.Audio_Game();

        m_IsActive = true;
        m_Timer = m_InitialTime;
        // Starts the boss mouth at y scale 0.05; each ChangeMouth adds 0.05, so after four
        // ingredients it is 0.25.
        m_BossMouth.transform.localScale = new Vector3(1, .05f, 0);

        m_Player01Score = 0;
        m_Player01ScoreText.text = m_Player01Score.ToString();
        m_Player02Score = 0;
        m_Player02ScoreText.text = m_Player02Score.ToString();
        m_Plato01Index = 0;
        m_Plato02Index = 0;
        // Both plate lists need at least one sprite; showing sprite 0 here means the first
        // NextStep moves to sprite 1.
        m_Plato01Img.sprite = m_Plato01[0];
        m_Plato02Img.sprite = m_Plato02[0];

        // Counts are reloaded from m_Data each round; the asset is not changed, because the counts
        // are copied into int fields.
        LoadReceipt();
        // Clears the previous round's enemies before six new ones are spawned.
        ClearEnemies();
        RespawnEnemies();
    }

    public void BackToMenu()
    {
        m_MenuPanel.SetActive(true);
        m_GamePanel.SetActive(false);
        m_FinalPanel.SetActive(false);
    }

    public void Cronometer()
    {
        // Ticks only while the next subtraction stays above zero, so m_Timer never goes negative;
        // the frame that would reach zero ends the round instead.
        if(m_Timer - Time.deltaTime > 0)
        {
            m_Timer = m_Timer - Time.deltaTime;
            // Example: m_Timer 75.4 gives seconds 75, minutes 1 and diff 15, shown as 01:15.
            int seconds = (int)m_Timer;
            int minutes = (int)(m_Timer / 60);

            int diff = seconds - (minutes * 60);
            m_TimerText.text = minutes.ToString("D2") + ":" + diff.ToString("D2");
        }
        else
        {
            m_TimerText.text = "00:00";
            // Clearing the flag stops Update from calling this again, so ShowFinalUI runs once per
            // round.
            m_IsActive = false;
            ShowFinalUI();
        }
    }

    public void ShowFinalUI()
    {
        m_FinalPanel.SetActive(true);
        VerifyWinner();
    }

    public void RestartGame()
    {
        ClearEnemies();
        RespawnEnemies();

        // Unlike StartGame, restart puts every ChefController back at its start and leaves the
        // menu panel and audio as they are.
        ResetPlayers();

        m_FinalPanel.SetActive(false);
        m_GamePanel.SetActive(true);

        m_IsActive = true;
        m_Timer = m_InitialTime;
        m_BossMouth.transform.localScale = new Vector3(1, .05f, 0);

        //Reset var
        m_Player01Score = 0;
        m_Player01ScoreText.text = m_Player01Score.ToString();
        m_Player02Score = 0;
        m_Player02ScoreText.text = m_Player02Score.ToString();
        m_Plato01Index = 0;
        m_Plato02Index = 0;
        m_Plato01Img.sprite = m_Plato01[0];
        m_Plato02Img.sprite = m_Plato02[0];
        LoadReceipt();
    }

    public void ClearEnemies()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same during the
        // loop and every child is reached.
        for (int i = 0; i < m_EnemiesReference.childCount; i++)
        {
            Destroy(m_EnemiesReference.GetChild(i).gameObject);
        }
    }

    public void RespawnEnemies()
    {
        // Fills spawn positions 0 to 5 with one random prefab each. The int form of Random.Range
        // excludes the upper bound, so rnd is always a valid prefab index.
        for(int i = 0; i < 6; i++)
        {
            int rnd = Random.Range(0, m_EnemiesPrefab.Count);
            Instantiate(m_EnemiesPrefab[rnd], m_EnemiesSpawnPosition[i].position, Quaternion.identity, m_EnemiesReference);
        }
    }

    public void SpawnEnemy()
    {
        int rnd = Random.Range(0, m_EnemiesPrefab.Count);
        // Picks any spawn position, so two enemies can appear at the same point.
        int rndPos = Random.Range(0, m_EnemiesSpawnPosition.Count);
        Instantiate(m_EnemiesPrefab[rnd], m_EnemiesSpawnPosition[rndPos].position, Quaternion.identity, m_EnemiesReference);
    }

    public void ResetPlayers()
    {
        // Searches the scene for active ChefController objects on every call.
        ChefController[] players = FindObjectsOfType<ChefController>();

        foreach(ChefController cc in players)
        {
            cc.RestartPosition();
        }
    }

    /// <summary>
    /// Needs at least six entries in m_Data.listIngredient. Entries 0 to 2 fill player one's slots
    /// and 3 to 5 fill player two's, each as a name label, a count label and a working count.
    /// </summary>
    public void LoadReceipt()
    {
        //Info
        m_Player01Ingredient01Text.text = m_Data.listIngredient[0].ingredientName;
        m_Player01Ingredient02Text.text = m_Data.listIngredient[1].ingredientName;
        m_Player01Ingredient03Text.text = m_Data.listIngredient[2].ingredientName;

        //Count
        m_Player01Ingredient01CountText.text = m_Data.listIngredient[0].count.ToString();
        m_Player01Ingredient02CountText.text = m_Data.listIngredient[1].count.ToString();
        m_Player01Ingredient03CountText.text = m_Data.listIngredient[2].count.ToString();
        // The working counts are int copies, so IncreaseIngredientCount lowers them without
        // touching the Receipt asset.
        m_Player01Ingredient01Count = m_Data.listIngredient[0].count;
        m_Player01Ingredient02Count = m_Data.listIngredient[1].count;
        m_Player01Ingredient03Count = m_Data.listIngredient[2].count;

        m_Player02Ingredient01Text.text = m_Data.listIngredient[3].ingredientName;
        m_Player02Ingredient02Text.text = m_Data.listIngredient[4].ingredientName;
        m_Player02Ingredient03Text.text = m_Data.listIngredient[5].ingredientName;

        m_Player02Ingredient01CountText.text = m_Data.listIngredient[3].count.ToString();
        m_Player02Ingredient02CountText.text = m_Data.listIngredient[4].count.ToString();
        m_Player02Ingredient03CountText.text = m_Data.listIngredient[5].count.ToString();
        m_Player02Ingredient01Count = m_Data.listIngredient[3].count;
        m_Player02Ingredient02Count = m_Data.listIngredient[4].count;
        m_Player02Ingredient03Count = m_Data.listIngredient[5].count;

    }

    /// <summary>
    /// playerIndex 0 expects ingredientIndex 0 to 2, and any other playerIndex expects 3 to 5. An
    /// index outside the matching range changes no count or score, but the score label is still
    /// rewritten and ChangeMouth still runs.
    /// </summary>
    public void IncreaseIngredientCount(int playerIndex, int ingredientIndex)
    {
        if (playerIndex == 0)
        {
            switch (ingredientIndex)
            {
                case 0:
                    // The count stops at zero but the score still rises, so a slot showing 0 keeps
                    // adding a point per call.
                    if(m_Player01Ingredient01Count > 0)
                    {
                        m_Player01Ingredient01Count--;
                    }

                    m_Player01Score++;
                    m_Player01Ingredient01CountText.text = m_Player01Ingredient01Count.ToString();
                    ActiveStar(0);
                    break;
                case 1:
                    if(m_Player01Ingredient02Count > 0)
                    {
                        m_Player01Ingredient02Count--;
                    }
                    m_Player01Score++;
                    m_Player01Ingredient02CountText.text = m_Player01Ingredient02Count.ToString();
                    ActiveStar(0);
                    break;
                case 2:
                    if(m_Player01Ingredient03Count > 0)
                    {
                        m_Player01Ingredient03Count--;
                    }
                    m_Player01Score++;
                    m_Player01Ingredient03CountText.text = m_Player01Ingredient03Count.ToString();
                    ActiveStar(0);
                    break;
            }

            // Refreshed after the switch so all cases share one label update.
            m_Player01ScoreText.text = m_Player01Score.ToString();
        }
        else
        {
            switch (ingredientIndex)
            {
                case 3:
                    if(m_Player02Ingredient01Count > 0)
                    {
                        m_Player02Ingredient01Count--;
                    }
                    m_Player02Score++;
                    m_Player02Ingredient01CountText.text = m_Player02Ingredient01Count.ToString();
                    ActiveStar(1);
                    break;
                case 4:
                    if(m_Player02Ingredient02Count > 0)
                    {
                        m_Player02Ingredient02Count--;
                    }
                    m_Player02Score++;
                    m_Player02Ingredient02CountText.text = m_Player02Ingredient02Count.ToString();
                    ActiveStar(1);
                    break;
                case 5:
                    if(m_Player02Ingredient03Count > 0)
                    {
                        m_Player02Ingredient03Count--;
                    }
                    m_Player02Score++;
                    m_Player02Ingredient03CountText.text = m_Player02Ingredient03Count.ToString();
                    ActiveStar(1);
                    break;
            }

            m_Player02ScoreText.text = m_Player02Score.ToString();
        }

        // Runs on every call, whichever player scored.
        ChangeMouth();
    }

    public void ChangeMouth()
    {
        // Adds 0.05 to the current y scale, so the size depends on how many calls came since the
        // last reset to 0.05.
        m_BossMouth.transform.localScale += new Vector3(0f, .05f, 0f);
        au_Controller.Audio_Risa();
    }

    public void VerifyWinner()
    {
        // Player one wins only with a strictly higher score; a tie, 0 to 0 included, shows player
        // two's win object.
        if(m_Player01Score > m_Player02Score)
        {
            m_FirstPlayerWin.SetActive(true);
            m_SecondPlayerWin.SetActive(false);
        }
        else
        {
            m_FirstPlayerWin.SetActive(false);
            m_SecondPlayerWin.SetActive(true);
        }
    }

    /// <summary>
    /// playerIndex 0 is player one's star, and any other value shows player two's. Each star stays
    /// visible for one second.
    /// </summary>
    public void ActiveStar(int playerIndex)
    {
        if(playerIndex == 0)
        {
            // Each call starts its own one-second coroutine; when calls overlap, the earliest one
            // hides the star first.
            StartCoroutine(ActiveStar01());
        }
        else
        {
            StartCoroutine(ActiveStar02());
        }
    }

    IEnumerator ActiveStar01()
    {
        m_Star01.SetActive(true);
        yield return new WaitForSeconds(1f);
        m_Star01.SetActive(false);
    }

    IEnumerator ActiveStar02()
    {
        m_Star02.SetActive(true);
        yield return new WaitForSeconds(1f);
        m_Star02.SetActive(false);
    }

    public void ActiveCredits()
    {
        m_CreditsPanel.SetActive(true);
    }

    public void DeactiveCredits()
    {
        m_CreditsPanel.SetActive(false);
    }

    /// <summary>
    /// plateIndex 0 advances plate one and other values advance plate two. The index keeps growing
    /// past the list, but the sprite changes only while the index is in range, so the last sprite
    /// stays.
    /// </summary>
    public void NextStep(int plateIndex)
    {
        if(plateIndex == 0)
        {
            // Increments before the bounds check, so after a reset the first call shows sprite 1.
            m_Plato01Index++;
            if (m_Plato01Index < m_Plato01.Count)
            {
                m_Plato01Img.sprite = m_Plato01[m_Plato01Index];
            }
        }
        else
        {
            m_Plato02Index++;
            if (m_Plato02Index < m_Plato02.Count)
            {
                m_Plato02Img.sprite = m_Plato02[m_Plato02Index];
            }
        }
    }
}
