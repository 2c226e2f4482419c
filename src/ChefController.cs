using UnityEngine;

/// <summary>
/// Remembers where its chef starts, so that RestartPosition puts it back there for a new round.
/// </summary>
public class ChefController : MonoBehaviour
{
    private Vector3 m_StartPosition;

    private void Awake()
    {
        m_StartPosition = transform.position;
    }

    public void RestartPosition()
    {
        transform.position = m_StartPosition;
    }
}
