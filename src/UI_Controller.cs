using UnityEngine;

/// <summary>
/// HUD root of a level scene: holds the HUD panels so level scripts, units and the player reach them
/// through the one instance.
/// </summary>
public class UI_Controller : MonoBehaviour
{
    public static UI_Controller instance;

    public UI_Menu uiMenu;
    public UI_SpellEffect uiSpellEffect;
    public UI_Point uiPoint;
    public UI_MiniMap uiMiniMap;
    public UI_Mission uiMission;
    public UI_PickUpNotice uiPickUpNotice;
    public UI_PlayerBars uiPlayerBars;
    public UI_MagicPieces uiMagicPieces;
    public UI_Bomb uiBomb;
    public UI_Char uiChar;
    public UI_Report uiReport;
    public UI_BlackMask uiBlackMask;

    // Overhead marks and HP bars of UI_MiniMapMark are placed here.
    public RectTransform uiMissionMark;
    public RectTransform uiCanvasRectTransform;

    void Awake()
    {
        instance = this;
    }
}
