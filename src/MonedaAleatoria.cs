/*
 * Shows pairs of pooled objects in a loop once activar_spawn is set; Update sees the flag, starts
 * Spawn and clears the flag. Each Spawn activates entry wave of both lists and places one at a
 * random x from -8 to -1 and the other from 1 to 8, at spawnPoint's height. It then advances wave,
 * waits spawnInterval and starts the next Spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonedaAleatoria : MonoBehaviour
{

    public GameObject coinPrefab;
    public Transform spawnPoint;
    public float spawnInterval = 0.1f;
    public bool activar_spawn;
    Coroutine coroutine_Spawn;
    public List<GameObject> spawnList1, spawnList2;

    public int wave;

    // Start is called before the first frame update
    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        if(activar_spawn)
        {
            ActivarSpawn();
        }
    }

    void ActivarSpawn()
    {
        
        coroutine_Spawn = StartCoroutine(Spawn());
        activar_spawn = false;
    }

    public void DetenerSpawn()
    {
        StopCoroutine(coroutine_Spawn);
    }


    IEnumerator Spawn()
    {
        print("a");
        spawnList1[wave].SetActive(true);
        spawnList2[wave].SetActive(true);

        spawnList1[wave].transform.position = new Vector3(Random.Range(-8f, -1f), spawnPoint.position.y, 0);
        spawnList2[wave].transform.position = new Vector3(Random.Range(1f, 8f), spawnPoint.position.y, 0);

        wave++;
        // wave wraps on spawnList1's length, so spawnList2 needs at least as many entries.
        if(spawnList1.Count == wave)
        {
            wave = 0;
        }

        yield return new WaitForSeconds(spawnInterval);
        // Each round stores its new coroutine, so DetenerSpawn stops the latest one and ends the
        // loop.
        coroutine_Spawn = StartCoroutine(Spawn());
    }

    void SpawnCoin()
    {
        // Instanciar una moneda en una posición aleatoria del eje X
        Instantiate(coinPrefab, new Vector3(Random.Range(-5f, 5f), spawnPoint.position.y, 0), Quaternion.identity);
    }

}
