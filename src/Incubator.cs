/*
 * A spawn point registered in GM_L.incubators that creates enemies for the wave coroutines and, on
 * request, drops batches of reward bullets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Incubator : MonoBehaviour {
    public int enemyId;
    public bool isHave;
    int bulletNum=10;
    void Start(){
        GM_L.incubators.Add(this);
    }
    //产生怪物
    public void CreateEnemy(bool tempIsRandom=false){
        if(tempIsRandom){
            var r=UnityEngine.Random.Range(0,CreateMapManage.Singleton.enemyPres.Length);
            var go=Instantiate(CreateMapManage.Singleton.enemyPres[r],transform.position,Quaternion.identity);
            GM_L.restartAllBreaks.Add(go);
        }
        else{
        // Fixed spawns use the prefab at |enemyId|-1, so an enemyId of 3 or -3 selects
        // enemyPres[2].
        var go=Instantiate(CreateMapManage.Singleton.enemyPres[Mathf.Abs(enemyId)-1],transform.position,Quaternion.identity);
        GM_L.restartAllBreaks.Add(go);
        }
    }
    //产生子弹
    public IEnumerator CreateBullet(){
        // Waits 30 s, drops ten reward bullets 0.1 s apart, and waits until isHave is cleared
        // elsewhere. After 30 s more it asks GM_L to start one batch at a random free incubator.
        yield return new WaitForSeconds(30);
        isHave=true;
        for (var i = 0; i < bulletNum; i++)
        {
            var go=Instantiate(GM_L.rewardBulletPre,transform.position,Quaternion.identity);
            GM_L.restartAllBreaks.Add(go);
            go.GetComponent<RewardBullet>().incu=this;
            yield return new WaitForSeconds(0.1f);
        }
        while (isHave)
        {
            yield return 0;
        }
        yield return new WaitForSeconds(30);
        StartCoroutine(GM_L.SelectWhichIncuCreateBullet(1));
    }
}
