/*
 * Clears GM_L.canAttackPlayer and shows the player translucent for skillTime seconds, then
 * restores both, while the shared button cools down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq.Expressions;

public class Skill1 : Skill
{
    public override void Start()
    {
        // At level 5 this gives a 15 second cooldown and a 3 second effect.
        this.cdTime = 20 - GameInformation.skillLevels[GameInformation.currentCharacter];
        this.skillTime = 2 + GameInformation.skillLevels[GameInformation.currentCharacter] * 0.2f;
        base.Start();
    }
    public override IEnumerator OnSkill(float tempTime, float tempCD)
    {
        skill.interactable = false;
        this.StartCoroutine(Universal.ToCountDown(tempCD, cdSlider, delegate { skill.interactable = true; }));

        GM_L.canAttackPlayer = false;
        SpriteRenderer s = GM_L.player.GetComponent<SpriteRenderer>();
        s.color = Universal.translucence;

        // This is a scaled wait, so a lowered Time.timeScale stretches the effect in real time.
        yield return new WaitForSeconds(tempTime);

        s.color = Color.white;
        GM_L.canAttackPlayer = true;
    }
}
