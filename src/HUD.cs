using UnityEngine;
using TMPro;

/// <summary>
/// Only holds two score text references; nothing here updates them.
/// </summary>
public class HUD : MonoBehaviour
{

    public TMP_Text puntos;
    public TMP_Text puntos2;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        

    }
}
