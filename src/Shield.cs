/*
 * When a PlayerBullet enters this trigger, stuns the parent enemy for AI2's DizzyTime unless
 * already dizzy; the coroutine runs on this shield.
 */
using UnityEngine;



public class Shield : MonoBehaviour

{

    private EnemyBase eb;



    

    void Start()

    {

        eb = transform.parent.GetComponent<EnemyBase>();

    }



    void OnTriggerEnter2D(Collider2D c)

    {

        if (c.tag == "PlayerBullet")

        {

            if (!eb.isDizzy)

            {

                StartCoroutine(eb.OnDizzy(((AI2)eb).DizzyTime));

            }

        }



    }



}
