/*
 * Each frame, sets the Hp and Dp bar widths from targetUnit's percentages; on enable, hides the Dp
 * bar when the unit has no max Dp.
 */
using UnityEngine;
using DG.Tweening;

public class UI_HPBar : MonoBehaviour
{
    public Unit targetUnit;
    public GameObject DpBar;
    public RectTransform Hp;
    public RectTransform Dp;

    void OnEnable(){
        if(targetUnit&&targetUnit.maxDp<=0)
            DpBar.SetActive(false);
    }

    void Update()
    {
        if(targetUnit){
            Vector2 tpl;
            tpl = Hp.sizeDelta;
            // Width is the percent times 100, so 0.5 gives 50.
            tpl.x = targetUnit.GetHpPercent() * 100;
            Hp.sizeDelta = tpl;

            tpl = Dp.sizeDelta;
            tpl.x = targetUnit.GetDpPercent() * 100;
            Dp.sizeDelta = tpl;
        }
    }
}
