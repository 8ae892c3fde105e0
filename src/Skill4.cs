/*
 * While active, plays the Skill animation on this object, tints the player green and sets
 * GM_L.isRebound, then undoes all three after skillTime scaled seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill4 : Skill
{
    public override void Start()
    {
        this.skillTime = 0.5f + GameInformation.skillLevels[GameInformation.currentCharacter] * 0.1f;
        // At level 2 this gives a 0.7 second effect and a 4 second cooldown.
        this.cdTime = 5 - GameInformation.skillLevels[GameInformation.currentCharacter] * 0.5f;
        base.Start();
    }

    public override IEnumerator OnSkill(float tempSkillTime, float tempCD)
    {
        skill.interactable = false;
        this.StartCoroutine(Universal.ToCountDown(tempCD, cdSlider, delegate { skill.interactable = true; }));

        this.transform.GetComponent<Animator>().SetBool("Skill", true);

        SpriteRenderer s = GM_L.player.GetComponent<SpriteRenderer>();
        s.color = Color.green;
        GM_L.isRebound = true;

        // WaitForSeconds follows Time.timeScale, so under a slowed game this lasts longer in real
        // time.
        yield return new WaitForSeconds(tempSkillTime);

        this.transform.GetComponent<Animator>().SetBool("Skill", false);
        GM_L.isRebound = false;
        s.color = Color.white;
    }
}
