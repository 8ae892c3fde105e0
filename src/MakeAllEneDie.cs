/*
 * While Space is held, calls Die on the first entry of GM_L.enemys every frame.
 */
using UnityEngine;

public class MakeAllEneDie : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            if (GM_L.enemys.Count > 0)
            {
                GM_L.enemys[0].Die();
            }
        }
    }
}
