/*
 * Each frame sets the sprite's sorting order to minus its y position times 100, rounded, so lower
 * sprites draw in front: y 1.23 gives -123 and y -0.5 gives 50.
 */
using UnityEngine;

public class SpriteOrder : MonoBehaviour
{
    private SpriteRenderer m_SpriteRenderer;

    void Start()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        UpdateSpriteOrder();
    }

    void UpdateSpriteOrder()
    {
        if (m_SpriteRenderer != null)
        {
            m_SpriteRenderer.sortingOrder = Mathf.RoundToInt(transform.position.y * 100) * -1;
        }
    }
}
