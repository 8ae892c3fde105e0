/*
 * Base for the active skills. Start binds the shared Skill button under Canvas to this instance,
 * and a click starts the subclass's OnSkill with the skillTime and cdTime that subclasses set
 * before calling base.Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Skill : MonoBehaviour
{
    public static Slider cdSlider;
    public static Button skill;

    public float cdTime;
    public float skillTime;
    public bool isSkillOver = true;

    public virtual void Start()
    {
        skill = GameObject.Find("Canvas").transform.Find("Skill").GetComponent<Button>();
        cdSlider = skill.transform.GetComponentInChildren<Slider>();
        skill.gameObject.SetActive(true);
        // Clearing the listeners first leaves only this skill's OnClick on the shared button.
        skill.onClick.RemoveAllListeners();
        skill.onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        this.StartCoroutine(this.OnSkill(skillTime, cdTime));
    }
    public virtual IEnumerator OnSkill(float tempSkillTime, float tempCD)
    {
        yield return 0;
    }
    public static void InitializedSkill()
    {
        cdSlider.value = 0;
        skill.interactable = true;
    }
}
