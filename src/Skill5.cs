/*
 * Spawns a Skill5Pre object half a unit ahead of this object's facing and hands it the effect
 * time, fire interval and damage; the spawned object then runs the effect itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill5 : Skill
{
    private float rate;
    private float damage;
    public override void Start()
    {
        this.skillTime = 15f + GameInformation.skillLevels[GameInformation.currentCharacter] * 0.2f;
        // At level 2 this gives 15.4 seconds of effect, a 19 second cooldown, one shot every 1.0
        // second and 20 damage per shot.
        this.cdTime = 20 - GameInformation.skillLevels[GameInformation.currentCharacter] * 0.5f;

        this.rate = 1.2f - GameInformation.skillLevels[GameInformation.currentCharacter] * 0.1f;
        this.damage = 10 + GameInformation.skillLevels[GameInformation.currentCharacter] * 5;

        base.Start();
    }

    public override IEnumerator OnSkill(float tempSkillTime, float tempCD)
    {
        skill.interactable = false;
        this.StartCoroutine(Universal.ToCountDown(tempCD, cdSlider, delegate { skill.interactable = true; }));


        yield return 0;
        Vector3 face = this.transform.rotation * Vector3.right;
        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Skill5Pre"), this.transform.position + face * 0.5f, Quaternion.identity);
        GM_L.restartAllBreaks.Add(go);
        Skill5_Supporting s5s = go.GetComponent<Skill5_Supporting>();

        // The coroutine is started on the spawned object, so it belongs to that object and stops
        // if that object is destroyed.
        s5s.StartCoroutine(s5s.OnSkill(tempSkillTime, this.rate, this.damage));
    }
}
