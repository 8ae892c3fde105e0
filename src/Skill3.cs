/*
 * Slows the whole game to a fifth of normal speed for skillTime, timed by
 * Universal.ToCountDownUnaccodingTimeScaled, then sets Time.timeScale back to 1 while the shared
 * button cools down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill3 : Skill
{
    public override void Start()
    {
        // At level 5 this gives a 5 second effect and a 15 second cooldown.
        this.skillTime = 4 + GameInformation.skillLevels[GameInformation.currentCharacter] * 0.2f;
        this.cdTime = 20 - GameInformation.skillLevels[GameInformation.currentCharacter];
        base.Start();
    }

    public override IEnumerator OnSkill(float tempSkillTime, float tempCD)
    {
        skill.interactable = false;
        this.StartCoroutine(Universal.ToCountDown(tempCD, cdSlider, delegate { skill.interactable = true; }));

        this.isSkillOver = false;
        this.StartCoroutine(Universal.ToCountDownUnaccodingTimeScaled(tempSkillTime, delegate { this.isSkillOver = true; }));

        Time.timeScale = 0.2f;
        while (!isSkillOver)
        {
            yield return 0;
        }
        Time.timeScale = 1;
    }
}
