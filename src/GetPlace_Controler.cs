/*
 * Sweeps place_free across a grid as soon as the object wakes. ShowMove, started from Awake, moves
 * it right 1.5 units every 0.15 seconds and, after 17 moves, jumps it back to local x -12 one row
 * lower. A trigger contact with an object named circle stores that object in obj_fade, and a later
 * collision hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetPlace_Controler : MonoBehaviour
{

    public GameObject place_free;
    public List<Vector3> get_place_Free;
    public Collider2D col2d;
    public GameObject obj_fade;
    public float valY = 4;
    private void Awake()
    {
        StartCoroutine(ShowMove());
    }

    IEnumerator ShowMove()
    {
        int x = 0;
        for(int i = 0; i < 101; i++)
        {
            if (x < 17)
            {
                place_free.transform.position += Vector3.right * 1.5f;
                x++;
            }
            else
            {
                valY -= 1.5f;
                place_free.transform.localPosition = new Vector3(-12, valY, 0);
                // The row jump undoes its loop step, so only the 101 rightward moves are counted:
                // five rows of 17, then 16 more, with valY dropping to 2.5, 1, -0.5 and so on.
                i--;
                x = 0;
            }

            yield return new WaitForSeconds(.15f);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject == null)
        {

            get_place_Free.Add(place_free.transform.localPosition);
            print("a");
        }

        if(collision.name == "circle")
        {
            obj_fade = collision.gameObject;
            print("b");
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        print(collision.gameObject.name);
        // Hides whatever obj_fade holds, taken from the last circle trigger or set in the
        // inspector.
        obj_fade.SetActive(false);
    }
}
