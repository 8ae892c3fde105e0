/*
 * Static helpers: a nearest-transform search, coroutine timers that call an Action after a delay
 * in scaled or unscaled time, and a 2D facing angle. The rest are a public-field copy, a random
 * unit direction and a probability roll. The timers only run when started with StartCoroutine on a
 * MonoBehaviour.
 */
using System.Collections;
using System.Collections.Generic;

using System;

using UnityEngine;
using UnityEngine.UI;

public class Universal : MonoBehaviour
{
    // 寻找离调用对象最近的物体，返回Transform
    public static Transform GetTheNearest(Transform[] tempTargetTrans, Transform tempFinder)
    {

        // Seeded from element 0, so an empty array throws. Because the comparison is "<=", the
        // last of several equally near targets wins.
        float tempDistance = Vector3.Distance(tempFinder.position, tempTargetTrans[0].position);
        Transform tempTrans = tempTargetTrans[0];

        foreach (var i in tempTargetTrans)
        {
            float tempDis = Vector3.Distance(i.position, tempFinder.position);
            if (tempDis <= tempDistance)
            {
                tempDistance = tempDis;
                tempTrans = i;
            }
        }

        return tempTrans;
    }

    //倒计时执行某方法
    public static IEnumerator ToCountDown(float tempTime, Action a1)
    {
        float curTime = 0;
        // Checked before adding, so a1 runs after at least one frame even with a time of zero or
        // less; it follows Time.timeScale and stalls while timeScale is 0.
        while (curTime < tempTime)
        {
            curTime += Time.deltaTime;
            yield return 0;
        }
        a1();
    }

    public static IEnumerator ToCountDownUnaccodingTimeScaled(float tempTime, Action a1)
    {
        float curTime = 0;
        // Same loop in unscaled time, so it keeps counting while Time.timeScale is 0.
        while (curTime < tempTime)
        {
            curTime += Time.unscaledDeltaTime;
            yield return 0;
        }
        a1();
    }

    //倒计时执行某方法，带有Slider用于UI
    public static IEnumerator ToCountDown(float tempTime, Slider s, Action a1)
    {
        float curTime = 0;
        // The slider counts down; with tempTime 3, after 1 second its value is 2.
        s.maxValue = tempTime;
        while (curTime < tempTime)
        {
            curTime += Time.deltaTime;
            s.value = tempTime - curTime;
            yield return 0;
        }
        a1();
    }

    //倒计时执行某方法,不受时间控制
    public static IEnumerator ToCountDown(float tempTime, Action a1, Action a2)
    {
        // a1 runs once every frame in unscaled time; a2 runs once at the end.
        float curTime = 0;
        while (curTime < tempTime)
        {
            curTime += Time.unscaledDeltaTime;
            a1();
            yield return 0;
        }
        a2();
    }

    public static Vector3 LookAt2D(Vector2 tempV, float tempOffsetAngle)
    {
        // Atan2(x, y) gives the angle from +Y turning toward +X: (0,1) gives 0 and (1,0) gives 90,
        // so the result there is the offset minus 90 about z.
        float tempAngle = (Mathf.Atan2(tempV.x, tempV.y) * 180) / Mathf.PI;
        return new Vector3(0, 0, tempOffsetAngle - (tempAngle));
    }

    public static object DeepClone(object tempObj)
    {
        Type tempType = tempObj.GetType();
        // Needs a public parameterless constructor. Only public fields are copied, properties are
        // not, and reference-typed fields end up pointing at the same objects.
        object tempObj2 = Activator.CreateInstance(tempType);
        var tempFieldInfos = tempType.GetFields();
        foreach (var i in tempFieldInfos)
        {
            i.SetValue(tempObj2, i.GetValue(tempObj));
        }
        return tempObj2;
    }

    //半透明颜色
    public static Color translucence = new Color(1, 1, 1, .5f);

    public static Vector3 RandomVector()
    {
        // A random point in the square is scaled to length 1; the rare zero vector stays zero.
        return new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
    }
    //随机数
    public static bool IsPossible(float tempPro)
    {
        // For example 0.25 returns true about a quarter of the time; 0 or less never returns true.
        return tempPro > UnityEngine.Random.value;
    }
}
