using UnityEngine;

/// <summary>
/// Plays the boss's laugh and the game music for GameSceneController, each from its own source.
/// </summary>
public class Audio_Controller : MonoBehaviour
{
    public AudioSource au_Risa;
    public AudioSource au_Game;

    public void Audio_Risa()
    {
        au_Risa.Play();
    }

    public void Audio_Game()
    {
        au_Game.Play();
    }
}
