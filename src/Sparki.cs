/*
 * Destroys its GameObject once the time summed over frames exceeds scrollLife seconds.
 */
using UnityEngine;

public class Sparki : MonoBehaviour
{
    public float scrollLife = 0.3f;
    private float RespawnTime = 0f;

    void Update()
	{
        RespawnTime += Time.deltaTime;
        if (RespawnTime > scrollLife)
        { 
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
