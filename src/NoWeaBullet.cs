/*
 * A player bullet that flies in a fixed direction and leaves a trail object at intervals. On its
 * first trigger contact with anything but the player, another player bullet or an item, it deals
 * damage where it can and removes itself. Initialize must be called before it moves, since it
 * loads the prefabs, stores damage and direction, and starts the flight coroutine.
 */
using UnityEngine;
using System.Collections;

public class NoWeaBullet : MonoBehaviour
{
    Transform bulletTrailerTrans;
    GameObject bulletTrailerPre;
    public GameObject boomPre;

    float speed = 2;
    float damage;
    Vector3 lastV;

    bool canCreateTrailer = true;
    float createTrailerTime = 0.3f;
    /// <summary>
    /// 获取初始化数据
    /// </summary>
    /// <param name="tempDamage"></param>
    /// <param name="tempLastV"></param>
    public void Initialize(float tempDamage, Vector3 tempLastV)
    {
        // Requires a child named BulletTrailerPos.
        bulletTrailerTrans = transform.Find("BulletTrailerPos").transform;
        bulletTrailerPre = Resources.Load<GameObject>("Bullets/BulletTrailerPre");
        // Replaces whatever boomPre was set in the inspector.
        boomPre = Resources.Load<GameObject>("Bullets/手枪");

        damage = tempDamage;
        lastV = tempLastV;

        StartCoroutine(Fly());
    }
    /// <summary>
    /// 飞行
    /// </summary>
    IEnumerator Fly()
    {
        while (true)
        {
            yield return 0;

            transform.eulerAngles = Universal.LookAt2D(lastV,0);//让子弹的角度朝向它飞行的方向

            // lastV is used as given, so its length scales the flight speed.
            transform.position += speed * lastV * Time.deltaTime;//飞行

            // A trail is spawned on the first frame, then again each time the 0.3 s countdown runs
            // out.
            if (!canCreateTrailer)
            {
                createTrailerTime -= Time.deltaTime;

                if (createTrailerTime < 0)
                {
                    canCreateTrailer = true;
                    createTrailerTime = 0.3f;
                }
            }
            //创建拖尾
            if (canCreateTrailer)
            {
                canCreateTrailer = false;
                Instantiate(bulletTrailerPre, bulletTrailerTrans.position, Quaternion.identity);
            }
        }
    }
    /// <summary>
    /// 碰撞检测
    /// </summary>
    /// <param name="c"></param>
    public void OnTriggerEnter2D(Collider2D c)
    {
        // Any tag not listed here falls through to removal without damage.
        if ((c.tag == "Player") || (c.tag == "PlayerBullet") || (c.tag == "Item"))//碰到不该碰的
        {
            return;
        }
        else if (c.tag == "Enemy")//敌人
        {
            c.GetComponent<EnemyBase>().OnDamage(damage);
        }
        else if (c.tag == "CanBreak")//到碰撞物体
        {
            c.GetComponent<CanBreak>().OnDamage(damage);
        }
        // The bullet leaves both shared lists before it is destroyed; AI2 reads the first entry of
        // playerBullets each frame.
        GM_L.restartAllBreaks.Remove(gameObject);//重置移除
        GM_L.playerBullets.Remove(gameObject);//玩家子弹队列移除

        Destroy(gameObject);
        // The impact effect still spawns at this position because Destroy takes effect at the end
        // of the frame.
        Instantiate(boomPre, transform.position, Quaternion.identity);
    }
}
